using PublicResourcesPlugin.Scripts.Enum;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface.Mobile
{
    /// <summary>
    /// Mobile store page; bracket data loads with BeforeLoading and AfterLoading, and call
    /// RefreshShow after spawning parts.
    /// </summary>
    public interface IBookStoreShow
    {
        /// <summary>
        /// 读取数据之前的展示处理
        /// </summary>
        void BeforeLoading();

        /// <summary>
        /// 读取数据之后的展示处理
        /// </summary>
        void AfterLoading();

        /// <summary>
        /// 生成一个类别类
        /// </summary>
        GameObject SpawnClassifyItem();

        /// <summary>
        /// 生成一个图书分组
        /// </summary>
        GameObject SpawnBookGroup(BookGroupType bookGroupType);

        /// <summary>
        /// 生成一个过滤选择器
        /// </summary>
        GameObject SpawnFilterLabel();

        /// <summary>
        /// 清除相关的内容信息
        /// </summary>
        void ClearContent();

        /// <summary>
        /// 刷新界面展示
        /// </summary>
        void RefreshShow();
    }
}
