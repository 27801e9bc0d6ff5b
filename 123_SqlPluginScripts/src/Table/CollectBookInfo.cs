using SqlPlugin.Scripts.Table;
using System;

namespace SqlPlugin.Scripts.Table
{
    /// <summary>
    /// 绘本收藏信息表
    /// </summary>
    [EbookTable("CollectBookInfo")]
    public class CollectBookInfo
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
        /// 收藏绘本分类ID
        /// </summary>
        [Column("categoryId")]
        public string categoryId { set; get; }

        /// <summary>
        /// 收藏绘本ID
        /// </summary>
        [Column("collectBookId")]
        public string collectBookId { set; get; }

        /// <summary>
        /// c绘本名字
        /// </summary>
        [Column("name")]
        public string name { set; get; }
        /// <summary>
        /// 绘本配置信息
        /// </summary>
        [Column("custom")]
        public string custom { set; get; }
        /// <summary>
        /// 作者
        /// </summary>
        [Column("author")]
        public string author { set; get; }
        /// <summary>
        /// 描述
        /// </summary>
        [Column("description")]
        public string description { set; get; }
        /// <summary>
        /// 绘本版本
        /// </summary>
        [Column("version")]
        public string version { set; get; }
        /// <summary>
        /// 绘本大小
        /// </summary>
        [Column("bookSize")]
        public string bookSize { set; get; }
        /// <summary>
        /// 出版社资源ID
        /// </summary>
        [Column("publish")]
        public string publish { set; get; }
        /// <summary>
        ///绘本编号
        /// </summary>
        [Column("bookNumber")]
        public string bookNumber { set; get; }
        /// <summary>
        ///类型 为绘本类型、悬浮点读、书法2.0、书法3.0、拓一卡书法等类型绑定关系
        /// </summary>
        [Column("bookType")]
        public string bookType { set; get; }
        /// <summary>
        /// 扩展空间1
        /// </summary>
        [Column("studySpace1")]
        public string studySpace1 { set; get; }
        /// <summary>
        /// 扩展空间2
        /// </summary>
        [Column("studySpace2")]
        public string studySpace2 { set; get; }
        /// <summary>
        /// 扩展空间3
        /// </summary>
        [Column("studySpace3")]
        public string studySpace3 { set; get; }
        /// <summary>
        /// 扩展空间4
        /// </summary>
        [Column("studySpace4")]
        public string studySpace4 { set; get; }
        /// <summary>
        /// 扩展空间5  
        /// </summary>
        [Column("studySpace5")]
        public string studySpace5 { set; get; }
        /// <summary>
        /// 收藏日期
        /// </summary>
        [Column("colletTime")]
        public DateTime colletTime { set; get; }
        /// <summary>
        /// 更新时间
        /// </summary>
        [Column("updateTime")]
        public DateTime updateTime { set; get; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Column("createTime")]
        public DateTime createTime { set; get; }
        /// <summary>
        /// 类型 为绘本类型、悬浮点读、书法2.0、书法3.0、拓一卡书法等类型绑定关系
        /// </summary>
        [Column("type")]
        public string type { set; get; }
        /// <summary>
        /// 绘本数量，整个资源所有的书的总数量
        /// </summary>
        [Column("bookNum")]
        public string bookNum { set; get; }


    }
}
