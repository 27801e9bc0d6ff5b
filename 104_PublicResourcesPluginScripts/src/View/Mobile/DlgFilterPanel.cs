/*
 * Filter dialog whose three init overrides only call the BaseDlg versions, so it adds no view,
 * data or listener setup of its own. DlgBookStorePanel closes it when the store exits.
 */
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View.Base;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    /// <summary>
    /// 移动端-删选界面
    /// </summary>
    public class DlgFilterPanel : BaseDlg
    {
        private Button mBtnSure;
        private Button mBtnReset;
        
        protected override void InitView(FrameworkUIBind uiBind)
        {
            base.InitView(uiBind);
        }

        protected override void InitData()
        {
            base.InitData();
        }

        protected override void InitListener()
        {
            base.InitListener();
        }
    }
}
