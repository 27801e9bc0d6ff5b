namespace SqlPlugin.Scripts.Table
{
    /// <summary>
    /// 同步表数据记录
    /// </summary>
    [EbookTable("SyncDataInfo")]
    public class SyncDataInfo
    {
        /// <summary>
        /// 主键 ID
        /// </summary>
        [PrimaryKey("Id")]
        public string Id { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [Column("userId")]
        public string userId { set; get; }

        /// <summary>
        /// 绘本ID
        /// </summary>
        [Column("bookId")]
        public string bookId { set; get; }

        /// <summary>
        /// 同步类型 0添加，1删除
        /// </summary>
        [Column("syncType")]
        public int syncType { set; get; }
    }
}

namespace SqlPlugin.Scripts
{
    /// <summary>
    /// The order gives ADDBOOK the value 0 and DELBOOK the value 1, matching the syncType column,
    /// so reordering would flip stored records.
    /// </summary>
    public enum SyncType
    {
        ADDBOOK,//添加绘本
        DELBOOK//删除绘本
    }
}
