/*
 * Fills one on-screen group of books for a single category. SetData(ClassifyInfo) stores the
 * category, shows its name and asks the BookRequestApi singleton for the category's items. The
 * callback clears the view and then, through the list overload, spawns at most itemLimit item
 * objects. Each spawned object gets the component that matches bookItemType and is handed its
 * BookItemInfo. OnClickMore opens the main theme panel for the stored category.
 */
using UnityEngine;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.View.Mobile;
using PublicResourcesPlugin.Scripts.View.Mobile.BookItem;
using PublicResourcesPlugin.Scripts.Model;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
	public class BookGroupPresenter
	{
        private IBookGroup iBookGroup;
        private GameObject mGoBookGroup;
        private BookItemType bookItemType;
        /// <summary>
        /// Caps how many items the list overload spawns; a limit of zero or below spawns none,
        /// because the loop count becomes that limit.
        /// </summary>
        private int itemLimit;
        private ClassifyInfo classifyInfo;

        public BookGroupPresenter(IBookGroup iBookGroup, GameObject mGoBookGroup, BookItemType bookItemType, int itemLimit)
        {
            this.iBookGroup = iBookGroup;
            this.mGoBookGroup = mGoBookGroup;
            this.bookItemType = bookItemType;
            this.itemLimit = itemLimit;
        }

        public void SetData(ClassifyInfo moduleClassifyInfo)
        {
            if (moduleClassifyInfo == null)
            {
                return;
            }
            this.classifyInfo = moduleClassifyInfo;
            this.iBookGroup.SetGroupName(moduleClassifyInfo.name);
            // The result arrives later through AfterGetItemList, so the group stays empty until
            // the request answers.
            SingleTon<BookRequestApi>.Instance.GetItemListById(moduleClassifyInfo.ID, AfterGetItemList, 0);
        }

        private void AfterGetItemList(List<BookItemInfo> bmiList)
        {
            // Clearing first means a repeated SetData(ClassifyInfo) replaces the group's items
            // rather than adding to them; the public list overload does not clear on its own.
            iBookGroup.ClearContent();
            SetData(bmiList);
        }

        public void SetData(List<BookItemInfo> bmiList)
        {
            if (bmiList == null || bmiList.Count <= 0)
            {
                return;
            }
            // Takes the smaller of the list size and itemLimit: 12 books with a limit of 6 give 6
            // items, and 4 books with a limit of 6 give 4.
            var count = bmiList.Count > itemLimit ? itemLimit : bmiList.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject bookItemGo = iBookGroup.SpawnBookItem(bookItemType);
                // A bookItemType outside these three cases still spawns an object, but no item
                // component is attached and no data is set.
                switch (bookItemType)
                {
                    case BookItemType.Simple:
                        SimpleBookItem sbi = bookItemGo.AddComponent<SimpleBookItem>();
                        if (sbi)
                        {
                            sbi.SetPresenterData(bmiList[i]);
                        }
                        break;
                    case BookItemType.Detail:
                        DetailBookItem dbi = bookItemGo.AddComponent<DetailBookItem>();
                        if (dbi)
                        {
                            dbi.SetPresenterData(bmiList[i]);
                        }
                        break;
                    case BookItemType.Grid:
                        GridBookItem gbi = bookItemGo.AddComponent<GridBookItem>();
                        if (gbi)
                        {
                            gbi.SetPresenterData(bmiList[i]);
                        }
                        break;
                }
            }
        }

        public void OnClickMore()
        {
            DlgMainThemePanel win = NDPluginsKit.UISystem.FrameworkUIManager.GetInstance().OpenWnd<DlgMainThemePanel>() as DlgMainThemePanel;
            // Passes the category stored by SetData(ClassifyInfo); it stays null until that method
            // has run with a non-null argument.
            win.SetPresenterData(classifyInfo);
        }
    }
}
