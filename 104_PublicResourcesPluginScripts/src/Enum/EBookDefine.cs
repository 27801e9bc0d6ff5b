using System;

namespace PublicResourcesPlugin.Scripts.Enum
{
    /// <summary>
    /// 书本节点类型
    /// </summary>
    public enum BookItemType
    {
        /// <summary>
        /// Values are stored or compared by ordinal, so the order must not change.
        /// </summary>
        Simple,//使用icon等图标
        Detail,//书本简介
        Grid//网格布局
    }

    /// <summary>
    /// 书本分组类型
    /// </summary>
    public enum BookGroupType
    {
        None,
        Horizontal, //横向
        Vertical, //纵向
        Grid//网格
    }

    /// <summary>
    /// 书本排序类型
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// None means server default order; the request methods shown ignore this value.
        /// </summary>
        None,
        CreateTime,//创建时间排序
        UpdateTime,//修改时间排序
        Name//名称排序
    }

    /// <summary>
    /// Identifies which panel is showing.
    /// </summary>
    public enum PanelType
    {
        Main,
        Search,
        Classify
    }
}
