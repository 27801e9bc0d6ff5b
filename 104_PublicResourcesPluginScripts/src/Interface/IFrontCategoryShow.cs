using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 展示预制体
    /// </summary>
    public interface IFrontCategoryShow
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
        /// Removes the spawned category nodes, leaving listed resource items alone.
        /// </summary>
        void ClearCategoryNode();

        /// <summary>
        /// Removes the spawned resource items; call before filling a new page.
        /// </summary>
        void ClearContent();
        GameObject SpawnResItem();

        /// <summary>
        /// 设置是否可以切换下一页
        /// </summary>
        /// <param name="isEnable"></param>
        void SetPageDownEnable(bool isEnable);

        /// <summary>
        /// 设置是否可以切换上一页
        /// </summary>
        /// <param name="isEnable"></param>
        void SetPageUpEnable(bool isEnable);

        /// <summary>
        /// 设置页码信息
        /// </summary>
        /// <param name="strPageInfo"></param>
        void SetPageInfo(string strPageInfo);

        /// <summary>
        /// Returns a new category section instance, driven through ICategroyRootNode.
        /// </summary>
        GameObject SpawnCategoryNodeRoot();

        /// <summary>
        /// Parent transform that category nodes sit under.
        /// </summary>
        Transform GetTfCategroyNodePanel();

        /// <summary>
        /// Shows or hides the tip for a page with no books.
        /// </summary>
        void SetEmptyTip(bool active);
    }
}
