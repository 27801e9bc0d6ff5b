/*
 * Same four-step Awake as the dialog base, here for MonoBehaviour sub-views: presenters, widget
 * binding from this transform, listeners, then data. Empty hooks let subclasses override only what
 * they need.
 */
using NDPluginsKit.UISystem;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.View.Base
{
    /// <summary>
    /// 子界面基类
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        #region Mono spawn/awake/start/update functions
        /// <summary>
        /// A subclass that overrides Awake must call base.Awake(), or none of the hooks run.
        /// </summary>
        protected virtual void Awake()
        {
            InitPresenter();
            InitView(new FrameworkUIBind(this.transform));
            InitListener();
            InitData();
        }
        #endregion

        /// <summary>
        /// presenter的构建
        /// </summary>
        protected virtual void InitPresenter() { }

        /// <summary>
        /// 控件布局获取
        /// </summary>
        /// <param name="uiBind"></param>
        protected virtual void InitView(FrameworkUIBind uiBind) { }
        /// <summary>
        /// 界面按钮的事件绑定
        /// </summary>
        protected virtual void InitListener() { }

        /// <summary>
        /// 数据初始化接口
        /// </summary>
        protected virtual void InitData() { }
    }
}
