/*
 * Base for framework dialogs. Awake runs the four virtual hooks in a fixed order: build
 * presenters, bind child widgets from this transform, attach listeners, then load data. Each step
 * can therefore rely on the ones before it, and subclasses override only the hooks they need.
 */
using NDPluginsKit.UISystem;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.View.Base
{
    /// <summary>
    /// Dlg窗体基类
    /// </summary>
    public class BaseDlg : FrameworkBaseDlg
    {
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

        /// <summary>
        /// presenter的构建
        /// </summary>
        protected virtual void InitPresenter()
        {
        }

        /// <summary>
        /// 控件布局获取
        /// </summary>
        /// <param name="uiBind"></param>
        protected virtual void InitView(FrameworkUIBind uiBind)
        {
        }

        /// <summary>
        /// 界面按钮的事件绑定
        /// </summary>
        protected virtual void InitListener()
        {
        }

        /// <summary>
        /// 数据初始化接口
        /// </summary>
        protected virtual void InitData()
        {
        }
    }
}
