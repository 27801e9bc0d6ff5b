/*
 * Builds the book store front page through a chain of callbacks. Init sets up ClassifyValueMgr,
 * then syncs data, and the sync callback requests the top-level classifications. Each top-level
 * entry whose ID equals the manager's NormalValue or SystemValue triggers a request for its
 * children. Normal children become ClassifyItem tiles. From the system children, only the
 * recommended-for-you and guess-you-like categories are picked and shown as book groups.
 * OpenDetailSearch opens a search that is not tied to a category.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Common;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.View.Mobile.BookGroup;
using PublicResourcesPlugin.Scripts.View.Mobile;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Model;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
	public class BookStorePresenter
	{
        private IBookStoreShow iBookStoreShow;
        private GameObject dlgBookStore;
        private ClassifyInfo allClassifyInfo;

        public BookStorePresenter(IBookStoreShow iBookStoreShow, GameObject dlgBookStore)
        {
            this.iBookStoreShow = iBookStoreShow;
            this.dlgBookStore = dlgBookStore;
        }

        public void Init()
        {
            // The manager is initialised before any request goes out, because the later callbacks
            // compare IDs against its values.
            SingleTon<ClassifyValueMgr>.Instance.Init();
            SingleTon<BookRequestApi>.Instance.SyncData(InitClassify);
        }

        public void InitClassify()
        {
            // string.Empty is passed as the dimension id for the first-level request.
            SingleTon<BookRequestApi>.Instance.GetClassifyListByDimensionId(string.Empty, AfterGetFirstClassifyList);
        }

        private void AfterGetFirstClassifyList(List<ClassifyInfo> classifyInfos)
        {
            if (classifyInfos == null || classifyInfos.Count <= 0)
            {
                return;
            }
            // The two checks are independent, so an entry matching both values starts both
            // requests, and several matching entries each start their own request.
            for (int i = 0; i < classifyInfos.Count; i++)
            {
                if (classifyInfos[i].ID == SingleTon<ClassifyValueMgr>.Instance.NormalValue)
                {
                    SingleTon<BookRequestApi>.Instance.GetClassifyListById(classifyInfos[i].ID, AfterGetNormalClassifyList);
                }
                if (classifyInfos[i].ID == SingleTon<ClassifyValueMgr>.Instance.SystemValue)
                {
                    SingleTon<BookRequestApi>.Instance.GetClassifyListById(classifyInfos[i].ID, AfterGetSystemClassifyList);
                }
            }
        }

        private void AfterGetNormalClassifyList(List<ClassifyInfo> classifyList)
        {
            if (classifyList == null || classifyList.Count <= 0)
            {
                return;
            }

            // One ClassifyItem tile is made per child, in list order; a null spawn is skipped and
            // the loop goes on.
            for (int i = 0; i < classifyList.Count; i++)
            {
                GameObject classifyGo = iBookStoreShow.SpawnClassifyItem();
                if (classifyGo)
                {
                    ClassifyItem classifyItem = classifyGo.AddComponent<ClassifyItem>();
                    classifyItem.SetPresenterData(classifyList[i]);
                }
            }
        }

        private void AfterGetSystemClassifyList(List<ClassifyInfo> classifyList)
        {
            if (classifyList == null || classifyList.Count <= 0)
            {
                return;
            }
            // Find returns null when no child has the ID, and ShowClassifyBooks then returns, so a
            // missing category is simply not shown. The recommended group is always added before
            // the guess-you-like group.
            ClassifyInfo rfyInfo = classifyList.Find(o => o.ID == SingleTon<ClassifyValueMgr>.Instance.RecommendedForYouValue);
            ShowClassifyBooks(rfyInfo);

            ClassifyInfo gylInfo = classifyList.Find(o => o.ID == SingleTon<ClassifyValueMgr>.Instance.GuessYouLikeValue);
            ShowClassifyBooks(gylInfo);
        }

        public void OpenDetailSearch()
        {
            DlgDetailSearch dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgDetailSearch>() as DlgDetailSearch;
            // The empty ID makes DetailSearchPresenter use the search overload without a category.
            dlg.SetPresenterData(string.Empty);
        }

        private void ShowClassifyBooks(ClassifyInfo classifyInfo)
        {
            if (classifyInfo == null)
            {
                return;
            }
            // The category's layout number selects the group type; a value matching no case below
            // spawns a group but attaches no component.
            BookGroupType type = (BookGroupType)classifyInfo.layout;
            GameObject bgGo = iBookStoreShow.SpawnBookGroup(type);
            if (bgGo == null)
            {
                return;
            }
            switch (type)
            {
                case BookGroupType.Horizontal:
                    HorizontalBookGroup hbg = bgGo.AddComponent<HorizontalBookGroup>();
                    if (hbg)
                    {
                        // The group's presenter then loads and shows the category's books on its
                        // own.
                        hbg.BookGroupPresenter.SetData(classifyInfo);
                    }
                    break;
                case BookGroupType.Vertical:
                    VerticalBookGroup vbg = bgGo.AddComponent<VerticalBookGroup>();
                    if (vbg)
                    {
                        vbg.BookGroupPresenter.SetData(classifyInfo);
                    }
                    break;
                case BookGroupType.Grid:
                    GridBookGroup gbg = bgGo.AddComponent<GridBookGroup>();
                    if (gbg)
                    {
                        gbg.BookGroupPresenter.SetData(classifyInfo);
                    }
                    break;
            }
            // Runs once per shown group, so twice when both system categories are found; it is not
            // reached when spawning returns null.
            iBookStoreShow.RefreshShow();
        }

    }
}
