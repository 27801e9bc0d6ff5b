/*
 * Maps one row of WorkInfoTable to a property-based entity through VLSqlClient Table and Column
 * attributes, so each property name can differ from its column name, as File_Path does from
 * file_path.
 */
using VLSqlClient;

namespace PersonResourcesPlugin.Scripts.Bean
{
    [Table("WorkInfoTable")]
    public class WorkInfoBean
    {
        [Column("id")]
        public string Id { set; get; }

        [Column("p_id")]
        public string PId { set; get; }

        [Column("file_path")]
        public string File_Path { set; get; }

        [Column("name")]
        public string Name { set; get; }


        [Column("version")]
        public string Version { set; get; }


        /// <summary>
        /// Both timestamps are stored as strings, so sorting by them compares text rather than
        /// numbers.
        /// </summary>
        [Column("createTime")]
        public string CreateTime { set; get; }


        [Column("updateTime")]
        public string UpdateTime { set; get; }


        [Column("description")]
        public string Description { set; get; }
    }
}
