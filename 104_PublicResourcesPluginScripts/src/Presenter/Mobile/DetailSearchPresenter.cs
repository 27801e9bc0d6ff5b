/*
 * Runs a book search and lists the hits. SetData stores an optional category ID. SearchBook uses
 * the category-scoped Search overload when that ID is non-empty and the global overload otherwise.
 * AfterSearch clears the previous results and spawns one Detail item per returned book.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.View.Mobile.BookItem;
using PublicResourcesPlugin.Scripts.Model;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
    public class DetailSearchPresenter
    {
        private IDetailSearch iDetailSearch;
        private GameObject mGoDetailSearch;
        private string classifyID;

        public DetailSearchPresenter(IDetailSearch iDetailSearch, GameObject mGoDetailSearch)
        {
            this.iDetailSearch = iDetailSearch;
            this.mGoDetailSearch = mGoDetailSearch;
        }

        public void SetData(string classifyID)
        {
            // The ID only takes effect on the next SearchBook call; null or empty means no
            // category filter.
            this.classifyID = classifyID;
        }

        public void SearchBook(string searchWord)
        {
            // Both null and string.Empty fall through to the global search, for example when
            // BookStorePresenter opens the search with string.Empty.
            if (!string.IsNullOrEmpty(classifyID))
            {
                SingleTon<BookRequestApi>.Instance.Search(classifyID, searchWord, AfterSearch);
            }
            else
            {
                SingleTon<BookRequestApi>.Instance.Search(searchWord, AfterSearch);
            }
        }

        private void AfterSearch(List<BookItemInfo> bookItemList)
        {
            // The view is cleared before the empty check, so a search with no hits leaves an empty
            // list instead of the previous results.
            iDetailSearch.ClearContent();
            if (bookItemList == null || bookItemList.Count <= 0)
            {
                return;
            }
            for (int i=0; i < bookItemList.Count; i++)
            {
                GameObject bookItemGo = iDetailSearch.SpawnBookItem(BookItemType.Detail);
                // A null spawn skips that book and the loop continues with the next one.
                if (bookItemGo)
                {
                    DetailBookItem dbi = bookItemGo.AddComponent<DetailBookItem>();
                    dbi.SetPresenterData(bookItemList[i]);
                }
            }
        }
    }
}
