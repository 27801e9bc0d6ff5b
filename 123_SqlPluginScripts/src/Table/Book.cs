namespace SqlPlugin.Scripts.Table
{
    /// <summary>
    /// Maps to the "Book" table; each property is stored under the column name given in its
    /// attribute.
    /// </summary>
    [EbookTable("Book")]
    public class Book
    {  
        /// <summary>
        /// 主键 ID
        /// </summary>
        [PrimaryKey("Id")]
        public string Id { set; get; }

        /// <summary>
        /// 资源Id
        /// </summary>
        [Column("resId")]
        public string resId { set; get; }

        /// <summary>
        /// 绘本名称
        /// </summary>
        [Column("name")]
        public string name { set; get; }

        /// <summary>
        /// 作者
        /// </summary>
        [Column("author")]
        public string author { set; get; }

        /// <summary>
        /// 版本
        /// </summary>
        [Column("version")]
        public string version { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        [Column("description")]
        public string description { set; get; }
        /// <summary>
        /// 绘本大小
        /// </summary>
        [Column("bookSize")]
        public int bookSize { set; get; }
        /// <summary>
        /// 分类编号:如绘本正版等
        /// </summary>
        [Column("classifyId")]
        public string classifyId { set; get; }
        /// <summary>
        /// 资源所在维度
        /// </summary>
        [Column("dimensionId")]
        public string dimensionId { set; get; }
        /// <summary>
        /// 图标Url
        /// </summary>
        [Column("iconUrl")]
        public string iconUrl { set; get; }
        /// <summary>
        /// 是否收藏bool~INT
        /// </summary>
        [Column("isCollect")]
        public bool isCollect { set; get; }

        /// <summary>
        /// Stored as free text; nothing in this table gives it structure.
        /// </summary>
        [Column("custom")]
        public string custom { set; get; }
    }
}
