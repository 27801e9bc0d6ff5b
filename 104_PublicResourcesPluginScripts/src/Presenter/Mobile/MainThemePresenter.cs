/*
 * Lists every book of one category. SetData shows the category name and requests its items.
 * AfterGetItemList clears the view and spawns a Detail item for each returned book. Unlike
 * BookGroupPresenter, this list has no item cap.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using PublicResourcesPlugin.Scripts.Common;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.View.Mobile.BookItem;
using PublicResourcesPlugin.Scripts.Model;


namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
    public class MainThemePresenter
    {
        private IMainTheme iMainTheme;
        private GameObject mGoMainThemePanel;

        public MainThemePresenter(IMainTheme iMainTheme, GameObject mGoMainThemePanel)
        {
            this.iMainTheme = iMainTheme;
            this.mGoMainThemePanel = mGoMainThemePanel;
        }

        public void SetData(ClassifyInfo classifyInfo)
        {
            if (classifyInfo == null)
            {
                return;
            }
            this.iMainTheme.SetName(classifyInfo.name);
            // The books appear only once AfterGetItemList is called back.
            SingleTon<BookRequestApi>.Instance.GetItemListById(classifyInfo.ID, AfterGetItemList, 0);
        }

        void AfterGetItemList(List<BookItemInfo> bmInfos)
        {
            this.iMainTheme.ClearContent();
            // bmInfos is used without a null check, and every entry gets an item.
            for (int i = 0; i < bmInfos.Count; i++)
            {
                GameObject bookItemGo = this.iMainTheme.SpawnBookItem(BookItemType.Detail);
                DetailBookItem dbi = bookItemGo.AddComponent<DetailBookItem>();
                dbi.SetPresenterData(bmInfos[i]);
            }
        }
    }
}
