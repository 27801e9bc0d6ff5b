/*
 * Mobile classification detail window acting as the IClassification view of
 * ClassificationPresenter. The opener passes a ClassifyInfo through SetPresenterData. The
 * presenter then sets the title through SetName and fills CFBodyContent with book groups through
 * SpawnBookGroup after ClearContent. The back button closes this window, and the search button
 * asks the presenter to open the detail search.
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
    /// 移动端-分类详情界面
    /// </summary>
    [UIResource("Mobile/PublicResourcesPlugin/DlgClassification")]
    public class DlgClassification : BaseDlg, IClassification
    {
        private Button mBtnBack;
        private Button mBtnSearch;
        private Text mTxtName;
        private GameObject mGoContent;
        private ClassificationPresenter classificationPresenter;


        protected override void InitPresenter()
        {
            classificationPresenter = new ClassificationPresenter(this, gameObject);
        }

        /// <summary>
        /// Has no null check, unlike ClassifyItem; the presenter created in InitPresenter must
        /// already exist.
        /// </summary>
        public void SetPresenterData(ClassifyInfo classifyInfo)
        {
            classificationPresenter.SetData(classifyInfo);
        }

        
        protected override void InitView(FrameworkUIBind uiBind)
        {
            mGoContent = uiBind.GetGameObject("CFBodyContent");
            mBtnBack = uiBind.GetComponent<Button>("CFBackBtn");
            mBtnSearch = uiBind.GetComponent<Button>("CFSearchBtn");
            mTxtName = uiBind.GetComponent<Text>("CFTopName");
        }
        
        
        protected override void InitListener()
        {
            if (mBtnBack)
            {
                mBtnBack.onClick.AddListener(OnClickBack);
            }

            if (mBtnSearch)
            {
                mBtnSearch.onClick.AddListener(OnClickSearch);
            }
        }


        private void OnClickBack()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgClassification>();
        }


        public void SetName(string name)
        {
            if (mTxtName)
            {
                mTxtName.text = name;
            }
        }
        
        
        /// <summary>
        /// Each call spawns one group of the requested type under the content object and returns it
        /// for the presenter to fill.
        /// </summary>
        public GameObject SpawnBookGroup(BookGroupType bookGroupType)
        {
            return SingleTon<SpawnItem>.Instance.SpawnBookGroup(bookGroupType, mGoContent);
        }
        
        
        public void ClearContent()
        {
            if (mGoContent)
            {
                // Destroy runs at frame end, so the loop sees a stable childCount and reaches
                // every old group.
                for (int i = 0; i < mGoContent.transform.childCount; i++)
                {
                    Destroy(mGoContent.transform.GetChild(i).gameObject);
                }
            }
        }
        
        
        private void OnClickSearch()
        {
            this.classificationPresenter.OpenDetailSearch();
        }
    }
}
