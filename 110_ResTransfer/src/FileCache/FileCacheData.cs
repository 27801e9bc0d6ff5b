/*
 * Describes one cached file as a row of FileCacheTable, with each property bound to a column by
 * its Column attribute; size, md5 and CreateTime are held as strings.
 */
using ResTransfer.SQL;

namespace ResTransfer.FileCache
{
    [Table("FileCacheTable")]
    public class FileCacheData
    {
        /// <summary>
        /// Carries no Column attribute, unlike the properties below, and starts as false.
        /// </summary>
        public bool invalid = false;

        /// <summary>
        /// 唯一id，主键.
        /// </summary>
        [Column("id")]
        public string Id { get; set; }

        /// <summary>
        /// 图片id.
        /// </summary>
        [Column("resource_id")]
        public string ResourceId { get; set; }

        /// <summary>
        /// 文件标识，是文件的url或路径.
        /// </summary>
        [Column("filetag")]
        public string FileTag { get; set; }

        /// <summary>
        /// 文件长度.
        /// </summary>
        [Column("size")]
        public string size { get; set; }

        /// <summary>
        /// 图片存储路径.
        /// </summary>
        [Column("file_path")]
        public string FilePath { get; set; }

        /// <summary>
        /// 文件md5.
        /// </summary>
        [Column("md5")]
        public string md5 { get; set; }
        /// <summary>
        /// 创建文件的时间.
        /// </summary>
        [Column("create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// Bound to column islogo and held as a bool, while the other columns are strings.
        /// </summary>
        [Column("islogo")]
        public bool IsLogo { get; set; }
    }
}
