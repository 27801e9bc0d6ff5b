/*
 * Mobile "see more" window acting as the IMainTheme view of MainThemePresenter. A ClassifyInfo
 * passed to SetPresenterData lets the presenter set the title through SetName and fill
 * MoreBodyContent with single book items through SpawnBookItem, after ClearContent removes the
 * previous ones. The back button closes the window, and DlgBookStorePanel also closes it when the
 * store exits.
 */
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using UnityEngine;
using UnityEngine.UI;

namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    /// <summary>
    /// 移动端-查看更多界面
    /// </summary>
    [UIResource("Mobile/PublicResourcesPlugin/DlgMainThemePanel")]
    public class DlgMainThemePanel : BaseDlg, IMainTheme
    {
        private Button mBtnBack;
        private Text txtName;
        private GameObject mGoContent;
        private MainThemePresenter mainThemePresenter;

        protected override void InitPresenter()
        {
            mainThemePresenter = new MainThemePresenter(this, gameObject);
        }

        protected override void InitView(FrameworkUIBind uiBind)
        {
            mBtnBack = uiBind.GetComponent<Button>("MoreBackBtn");
            mGoContent = uiBind.GetGameObject("MoreBodyContent");
            txtName = uiBind.GetComponent<Text>("MoreTopName");
        }

        protected override void InitListener()
        {
            if (mBtnBack)
            {
                mBtnBack.onClick.AddListener(OnClickBack);
            }
        }
        
        /// <summary>
        /// Has no null check; the presenter created in InitPresenter must exist before this is
        /// called.
        /// </summary>
        public void SetPresenterData(ClassifyInfo classifyInfo)
        {
            mainThemePresenter.SetData(classifyInfo);
        }
        
        
        public void ClearContent()
        {
            if (mGoContent)
            {
                // Destroy takes effect at the end of the frame, so the fixed childCount lets the
                // loop reach every old item.
                for (int i = 0; i < mGoContent.transform.childCount; i++)
                {
                    Destroy(mGoContent.transform.GetChild(i).gameObject);
                }
            }
        }
        

        public void SetName(string name)
        {
            if (txtName)
            {
                txtName.text = name;
            }
        }
        
        
        /// <summary>
        /// The item type selects the prefab. The new item is parented under the content object and
        /// returned to the presenter.
        /// </summary>
        public GameObject SpawnBookItem(BookItemType bookItemType)
        {
            return SingleTon<SpawnItem>.Instance.SpawnBookItem(bookItemType, mGoContent);
        }

        
        public void OnClickBack()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgMainThemePanel>();
        }
    }
}
