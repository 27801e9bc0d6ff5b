/*
 * Contract for a category section view whose title can be set, shown or hidden, and which creates
 * category node objects.
 */
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 前台电子图书管理界面 类别（标签）部分预制体
    /// </summary>
    public interface ICategroyRootNode
    {
        /// <summary>
        /// 设置标题文本
        /// </summary>
        void SetTvTitle(string strContent);

        GameObject SpawnCategoryNodeItem();

        void SetTitleVisible(bool isVisible);
    }
}
