/*
 * Implements IBookRequest as a singleton that turns catalogue, search and collection requests into
 * filter or body objects, sends them through EbookServiceMgr or CollectApiService, and returns
 * results through callbacks. Most operations come as overload pairs: one delivers the service's
 * raw Book or BookShopClassify list, and the other calls it and maps the result through
 * DataConvert into BookItemInfo or ClassifyInfo. Item and search queries request the first page of
 * 100 books in the ONLINE_OPUS dimension, and only search results are deduplicated by resource id.
 * Every callback invocation is guarded by a null check, so callers may pass null.
 */
using System;
using UnityEngine;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Interface;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

using ResClassify;
using ResClassify.Adapter;
using SqlPlugin.Scripts;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.Table;

using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.Common.Mobile;

namespace PublicResourcesPlugin.Scripts.Model{
    public class BookRequestApi : SingleTon<BookRequestApi>, IBookRequest{

        /// <summary>
        /// 得到书籍
        /// </summary>
        public void GetItemListById(string classifyID, Action<List<Book>> OnRequestFinish, int depth = 0, SortType sortType = SortType.None)
        {
            int page = 1;
            int size = 100;
            // Only page 1 with up to 100 entries is requested, so a category's entries past the
            // first 100 are not fetched.
            FrontCategoryResFliter filter = new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SetPage(page).SetSize(size).SettagId(classifyID);

            EbookServiceMgr.Instance.GetFrontCategoryList(filter,  (List<Book> result) =>
            {
                if (OnRequestFinish != null) OnRequestFinish(result);
            });
        }
        /// <summary>
        /// This overload is chosen when the caller's callback takes BookItemInfo; depth and
        /// sortType are forwarded unchanged to the raw overload.
        /// </summary>
        public void GetItemListById(string classifyID, Action<List<BookItemInfo>> OnRequestFinish = null, int depth = 0, SortType sortType = SortType.None)
        {
            // The explicit List<Book> parameter type on the lambda selects the raw overload; an
            // untyped lambda would match both overloads and fail to compile.
            GetItemListById(classifyID, (List<Book> list) =>
            {
                // DataConvert returns null for a null service list, and that null reaches the
                // caller.
                List<BookItemInfo> bookItemInfos = DataConvert.Instance.ConvertBooks(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(bookItemInfos);
                }
            }, depth, sortType);

        }

        /// <summary>
        /// 得到书籍
        /// </summary>
        public void GetItemListByKey(string key, Action<List<Book>> OnRequestFinish, int depth =0, SortType sortType = SortType.None)
        {

        }


        public void GetItemListByKey(string classifyID, Action<List<BookItemInfo>> OnRequestFinish, int depth = 0, SortType sortType = SortType.None)
        {
            GetItemListByKey(classifyID, (List<Book> list) =>
            {
                List<BookItemInfo> bookItemInfos = DataConvert.Instance.ConvertBooks(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(bookItemInfos);
                }
            }, depth, sortType);

        }

        /// <summary>
        /// 得到分类
        /// </summary>
        public void GetClassifyListById(string guid, Action<List<BookShopClassify>> OnRequestFinish)
        {
            string dimensionId = "ONLINE_OPUS";

            // Requests the categories under the given tag id within the ONLINE_OPUS dimension.
            FrontCategoryFliter filter = new FrontCategoryFliter().SetDimensionId(dimensionId).SetTagId(guid);

            EbookServiceMgr.Instance.GetFrontCategory(filter, (List<BookShopClassify> info) =>
            {
                if (OnRequestFinish != null) OnRequestFinish(info);
            });

        }

        public void GetClassifyListById(string guid, Action<List<ClassifyInfo>> OnRequestFinish)
        {
            GetClassifyListById(guid, (List<BookShopClassify> list) =>
            {
                // A null entry in the service list becomes a null ClassifyInfo at the same
                // position.
                List<ClassifyInfo> classifyInfos = DataConvert.Instance.ConvertClassifyInfos(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(classifyInfos);
                }
            });
        }

        public void GetClassifyListByDimensionId(string guid, Action<List<BookShopClassify>> OnRequestFinish)
        {
            // A null or empty id falls back to ONLINE_OPUS, so passing null lists that dimension's
            // categories.
            if (string.IsNullOrEmpty(guid)) guid = "ONLINE_OPUS";

            FrontCategoryFliter filter = new FrontCategoryFliter().SetDimensionId(guid);

            EbookServiceMgr.Instance.GetFrontCategoryByDimensionId(filter, (List<BookShopClassify> info) =>
            {
                if (OnRequestFinish != null) OnRequestFinish(info);
            });

        }

        public void GetClassifyListByDimensionId(string guid, Action<List<ClassifyInfo>> OnRequestFinish)
        {
            GetClassifyListByDimensionId(guid, (List<BookShopClassify> list) =>
            {
                List<ClassifyInfo> classifyInfos = DataConvert.Instance.ConvertClassifyInfos(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(classifyInfos);
                }
            });
        }

        /// <summary>
        /// 得到分类
        /// </summary>
        public void GetClassifyListByKey(string key, Action<List<BookShopClassify>> OnRequestFinish)
        {
            //搜索有专门的接口,这里无需实现
            List<BookShopClassify> bs = new List<BookShopClassify>();
            // The callback runs synchronously, before this method returns, with an empty list; the
            // ClassifyInfo overload therefore yields an empty list rather than null.
            if (OnRequestFinish != null) OnRequestFinish(bs);
        }

        public void GetClassifyListByKey(string key, Action<List<ClassifyInfo>> OnRequestFinish)
        {
            GetClassifyListByKey(key, (List<BookShopClassify> list) =>
            {
                List<ClassifyInfo> classifyInfos = DataConvert.Instance.ConvertClassifyInfos(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(classifyInfos);
                }
            });
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search(string searchWord, Action<List<Book>> OnRequestFinish, SortType sortType = SortType.None)
        {
            int page = 1;
            int size = 100;
            // Unlike the category queries, no tag id is set, so the words are matched across the
            // whole dimension.
            FrontCategoryResFliter filter = new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SetPage(page).SetSize(size).SetWords(searchWord);

            EbookServiceMgr.Instance.GetFrontCategoryList(filter, (List<Book> itemLists) =>
            {
                // Deduplicating here means both overloads see each resId once, in first-seen
                // order.
                itemLists = DataFilter(itemLists);
                if (OnRequestFinish != null) OnRequestFinish(itemLists);
            });

        }
        public void Search(string searchWord, Action<List<BookItemInfo>> OnRequestFinish, SortType sortType = SortType.None)
        {
            Search(searchWord, (List<Book> list) =>
            {
                List<BookItemInfo> bookItemInfos = DataConvert.Instance.ConvertBooks(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(bookItemInfos);
                }

            }, sortType);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void Search(string classifyID, string searchWord, Action<List<Book>> OnRequestFinish, SortType sortType = SortType.None)
        {
            int page = 1;
            int size = 100;
            // Setting both the tag id and the words narrows the search to one category.
            FrontCategoryResFliter filter = new FrontCategoryResFliter().SetDimensionId("ONLINE_OPUS").SetPage(page).SetSize(size).SettagId(classifyID).SetWords(searchWord);

            EbookServiceMgr.Instance.GetFrontCategoryList(filter, (List<Book> itemLists) =>
            {
                itemLists = DataFilter(itemLists);
                if (OnRequestFinish != null) OnRequestFinish(itemLists);
            });

        }

        public void Search(string classifyID, string searchWord, Action<List<BookItemInfo>> OnRequestFinish, SortType sortType = SortType.None)
        {
            Search(classifyID, searchWord, (List<Book> list) =>
            {
                List<BookItemInfo> bookItemInfos = DataConvert.Instance.ConvertBooks(list);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(bookItemInfos);
                }

            }, sortType);
        }

        public void SyncData(Action OnInitFinish)
        {
            // The callback goes straight to the database manager, which decides when it runs.
            SqlPlugin.Scripts.EbookDbMgr.Instance.Init(OnInitFinish);
        }

        public void GetClassifyInfoByID(string classifyID, Action<BookShopClassify> OnRequestFinish)
        {
            EbookServiceMgr.Instance.GetFrontCategoryResInfo(classifyID, (FrontCategoryResItem info) =>
            {
            });
        }

        public void GetClassifyInfoByID(string classifyID, Action<ClassifyInfo> OnRequestFinish)
        {
            GetClassifyInfoByID(classifyID, (BookShopClassify classify)=> {
                ClassifyInfo classifyInfo = DataConvert.Instance.ConvertClassifyInfo(classify);

                if (OnRequestFinish != null)
                {
                    OnRequestFinish(classifyInfo);
                }
            });
        }

        /// <summary>
        /// 收藏
        /// </summary>
        public void CollectBook(List<string> bookIDList, string classifyID, Action<bool> OnRequestFinish)
        {
            //先创建需要的数据
            List<CollectBookId> collectBookBodyIds = new List<CollectBookId>();
            // An empty id list still sends a request, carrying no books and only the category id.
            for (int i = 0; i < bookIDList.Count; i++)
            {
                CollectBookId collectBookId = new CollectBookId().SetBookId(bookIDList[i]);
                collectBookBodyIds.Add(collectBookId);
            }

            //再创建请求数据
            CollectBookBody collectBookBody = new CollectBookBody().SetBookIds(collectBookBodyIds).SetCategoryId(classifyID);

            // Any successful response counts as collected without the returned string being
            // inspected; only an error from the observable reports false.
            CollectApiService.Instance.BatchCollectBook(collectBookBody).BindLifecycle().Subscribe((string info)=> {
                if (OnRequestFinish != null) OnRequestFinish(true);
            }, (Exception error)=> {
                if (OnRequestFinish != null) OnRequestFinish(false);
            }); ;
        }


        /// <summary>
        /// 是否已收藏
        /// </summary>
        public void IsCollected(string bookID, Action<bool> OnRequestFinish)
        {
            EbookServiceMgr.Instance.CheckBookCollectedStatus(bookID, (bool info)=> {
                if (OnRequestFinish != null) OnRequestFinish(info);
            });
        }

        /// <summary>
        /// Keeps the first Book for each resId and drops later ones, preserving order. Example:
        /// resIds a, b, a, c give a, b, c; entries with a null resId compare equal, so only the
        /// first is kept. The nested scan is quadratic, which stays small at the 100-item page size
        /// used here.
        /// </summary>
        private List<Book> DataFilter(List<Book> lists)
        {
            List<Book> filterLists = new List<Book>();
            for (int i =0; i < lists.Count; i++)
            {
                string resId = lists[i].resId;
                bool isHaveAdd = false;
                for (int j = 0; j < filterLists.Count; j++)
                {
                    if(filterLists[j].resId == resId)
                    {
                        isHaveAdd = true;
                    }
                }
                if(isHaveAdd == false)
                {
                    filterLists.Add(lists[i]);
                }
            }

            return filterLists;
        }


        public void CancelCollectBook(List<string> bookIDList, Action<bool> OnRequestFinish)
        {
            EbookServiceMgr.Instance.DelCollectBookList(bookIDList, (bool info) => {
                if (OnRequestFinish != null) OnRequestFinish(info);
            });
        }

        public void CollectBook(BookItemInfo bookInfo, Action<bool> OnRequestFinish)
        {
            // Only the id, name and author reach the service; the other BookItemInfo fields are
            // not sent.
            CollectBookInfo collectBookInfo = new CollectBookInfo();
            collectBookInfo.author = bookInfo.author;
            collectBookInfo.collectBookId = bookInfo.bookId;
            collectBookInfo.name = bookInfo.name;
            EbookServiceMgr.Instance.CollectBook(collectBookInfo, (bool info) => {
                if (OnRequestFinish != null) OnRequestFinish(info);
            });
        }
    }
}
