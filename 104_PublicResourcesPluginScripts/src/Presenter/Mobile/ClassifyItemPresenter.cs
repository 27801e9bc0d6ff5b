/*
 * Drives one category tile. SetData stores the category, shows its name and, when an icon path is
 * present, loads the icon. The icon arrives asynchronously and is applied in the loader's
 * callback. A click opens DlgClassification with the stored category.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.View.Mobile;
using NDPluginsKit.UISystem;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
    public class ClassifyItemPresenter
    {
        private IClassifyItem iClassifyItem;
        private GameObject mGoClassifyItem;
        private ClassifyInfo classifyInfo;

        public ClassifyItemPresenter(IClassifyItem iClassifyItem, GameObject mGoClassifyItem)
        {
            this.iClassifyItem = iClassifyItem;
            this.mGoClassifyItem = mGoClassifyItem;
        }

        public void SetData(ClassifyInfo classifyInfo)
        {
            this.classifyInfo = classifyInfo;
            iClassifyItem.SetName(this.classifyInfo.name);
            SetClassifyIcon(classifyInfo.iconPath);
        }

        private void SetClassifyIcon(string iconPath)
        {
            // A null or empty path skips loading, so the view keeps whatever icon it already had.
            if (iconPath == null || iconPath.Length == 0)
            {
                return;
            }
            SingleTon<ImageLoader>.Instance.LoadImageByPath(iconPath, (texture2D) =>
            {
                iClassifyItem.SetIcon(texture2D);
            });
        }

        public void OnClassifyClick()
        {
            DlgClassification win = FrameworkUIManager.GetInstance().OpenWnd<DlgClassification>() as DlgClassification;
            if (win)
            {
                // Hands over the category stored by SetData; it is null if SetData never ran.
                win.SetPresenterData(classifyInfo);
            }
        }
    }
}
