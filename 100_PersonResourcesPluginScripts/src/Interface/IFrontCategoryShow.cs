using System.Collections.Generic;

namespace PersonResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// List view contract; BeforeLoading and AfterLoading bracket a request, and NotifyDataChanged
    /// supplies the new items.
    /// </summary>
    public interface IFrontCategoryShow<T>
    {
        /// <summary>
        ///     展示请求前的动作
        /// </summary>
        void BeforeLoading();

        /// <summary>
        ///     展示请求后的动作
        /// </summary>
        void AfterLoading();

        /// <summary>
        ///     更新数据
        /// </summary>
        /// <param name="lstGo"></param>
        void NotifyDataChanged(List<T> lstGo);

        /// <summary>
        ///     是否进入管理模式
        /// </summary>
        /// <param name="active"></param>
        void ChangeManageStatus(bool active);
    }
}
