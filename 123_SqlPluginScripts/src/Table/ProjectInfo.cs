namespace SqlPlugin.Scripts.Table
{
    /// <summary>
    /// 项目信息
    /// </summary>
    [EbookTable("ProjectInfo")]
    public class ProjectInfo
    {
        /// <summary>
        /// 主键 ID
        /// </summary>
        [PrimaryKey("Id")]
        public string Id { set; get; }

        /// <summary>
        /// 所在项目ID
        /// </summary>
        [Column("projectId")]
        public string projectId { set; get; }

        /// <summary>
        /// 维度ID
        /// </summary>
        [Column("dimensionId")]
        public string dimensionId { set; get; }

        /// <summary>
        /// 维度key
        /// </summary>
        [Column("dimensionKey")]
        public string dimensionKey { set; get; }

        /// <summary>
        /// 维度名称
        /// </summary>
        [Column("dimensionName")]
        public string dimensionName { set; get; }
    }
}
