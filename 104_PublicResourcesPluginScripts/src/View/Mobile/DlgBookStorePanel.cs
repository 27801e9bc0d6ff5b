/*
 * Mobile book store window acting as the IBookStoreShow view for BookStorePresenter. The
 * presenter, started in InitData, asks this view to spawn classify items under
 * ClassificationContent and book groups under BodyGroup, to clear old content and to rebuild the
 * layout. Search clicks go back to the presenter. Bag clicks leave through OnOpenBookBag, and
 * OnBookItemClick is also invoked by DlgBookDetail's try-read button on mobile. On exit it closes
 * the search, classification, main theme and filter windows.
 */
using System;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.Presenter.Mobile;
using PublicResourcesPlugin.Scripts.View.Base;
using UnityEngine;
using UnityEngine.UI;
using static utils.EBookUtils;

namespace PublicResourcesPlugin.Scripts.View.Mobile
{
    /// <summary>
    /// 移动端-图书商店
    /// </summary>
    [UIResource("Mobile/PublicResourcesPlugin/DlgBookStoreWindow")]
    public class DlgBookStorePanel : BaseDlg, IBookStoreShow
    {
        private BookStorePresenter bookStorePresenter;
        
        /// <summary>
        /// 打开书包回调
        /// </summary>
        public Action OnOpenBookBag;

        /// <summary>
        /// 点击图书回调
        /// </summary>
        public Action<BookItemInfo> OnBookItemClick;

        private GameObject mGoClassificationGroup;
        private GameObject mGoBodyGroup;
        private RectTransform mRtfMainContent;
        private Button mBtnSearch;
        private Button mBtnBookBag;


        protected override void InitPresenter()
        {
            bookStorePresenter = new BookStorePresenter(this, gameObject);
        }

        protected override void InitView(FrameworkUIBind uiBind)
        {
            mGoBodyGroup = uiBind.GetGameObject("BodyGroup");
            mGoClassificationGroup = uiBind.GetGameObject("ClassificationContent");
            mRtfMainContent = uiBind.GetComponent<RectTransform>("MainContent");
            mBtnSearch = uiBind.GetComponent<Button>("SearchBookBtn");
            mBtnBookBag = uiBind.GetComponent<Button>("MyBookBtn");
        }
        
        
        protected override void InitListener()
        {
            if (mBtnSearch)
            {
                mBtnSearch.onClick.AddListener(OnBtnSearch);
            }
            
            if (mBtnBookBag)
            {
                mBtnBookBag.onClick.AddListener(OnBtnBookBag);
            }
        }

        protected override void InitData()
        {
            bookStorePresenter.Init();
        }

        /// <summary>
        /// Loading hooks required by IBookStoreShow; here they do nothing.
        /// </summary>
        public void BeforeLoading()
        {
            
        }
        
        public void AfterLoading()
        {
            
        }
        
        public GameObject SpawnClassifyItem()
        {
            return SingleTon<SpawnItem>.Instance.SpawnClassifyItem(mGoClassificationGroup);
        }

        /// <summary>
        /// Returns null because this view supplies no filter label object to the presenter.
        /// </summary>
        public GameObject SpawnFilterLabel()
        {
            return null;
        }


        private void OnBtnSearch()
        {
            bookStorePresenter.OpenDetailSearch();
        }
        
        private void OnBtnBookBag()
        {
            // Null-conditional, so a click with no subscriber does nothing.
            OnOpenBookBag?.Invoke();
        }
        
        public GameObject SpawnBookGroup(BookGroupType bookGroupType)
        {
            return SingleTon<SpawnItem>.Instance.SpawnBookGroup(bookGroupType, mGoBodyGroup);
        }

        public void ClearContent()
        {
            if (mGoBodyGroup)
            {
                // Unity's Destroy is deferred to the end of the frame, so childCount stays fixed
                // during the loop and every old child is visited. The objects still count as
                // children until then.
                for (int i = 0; i < mGoBodyGroup.transform.childCount; i++)
                {
                    Destroy(mGoBodyGroup.transform.GetChild(i).gameObject);
                }
            }
        }


        public void RefreshShow()
        {
            if (mRtfMainContent)
            {
                // Recomputes the layout right away after items are added, instead of waiting for
                // the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(mRtfMainContent);
            }
        }
        
        
        public override void OnExit()
        {
            base.OnExit();
            FrameworkUIManager.GetInstance().CloseWnd<DlgDetailSearch>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgClassification>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgMainThemePanel>();
            FrameworkUIManager.GetInstance().CloseWnd<DlgFilterPanel>();
        }
    }
}
