namespace SqlPlugin.Scripts.Table
{
    /// <summary>
    /// 书城分类数据
    /// </summary>
    [EbookTable("BookShopClassify")]
    public class BookShopClassify
    {
        /// <summary>
        /// 主键 ID
        /// </summary>
        [PrimaryKey("Id")]
        public string Id { set; get; }

        /// <summary>
        /// 分类ID
        /// </summary>
        [Column("classifyId")]
        public string classifyId { set; get; }

        /// <summary>
        /// 维度Id
        /// </summary>
        [Column("dimensionId")]
        public string dimensionId { set; get; }

        /// <summary>
        /// 所属父分类级父维度【如果是1级分类，parent=dimension】
        /// </summary>
        [Column("parentId")]
        public string parentId { set; get; }

        /// <summary>
        /// 分类名称
        /// </summary>
        [Column("name")]
        public string name { set; get; }

        /// <summary>
        /// 分类图标URL
        /// </summary>
        [Column("iconUrl")]
        public string iconUrl { set; get; }

        /// <summary>
        /// Integer column; the values it takes are not defined here.
        /// </summary>
        [Column("layout")]
        public int layout { set; get; }
    }
}
