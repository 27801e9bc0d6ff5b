/*
 * Implements IBookRequest as a SingleTon and forwards collected-book requests to EbookServiceMgr.
 * Results reach the caller only through the callback passed in. Collected books pass through
 * DataConvert twice, from CollectBookInfo to Book and then from Book to BookItemInfo. The second
 * GetCollectedBook overload differs from the first only in its callback type.
 */
using System;
using System.Collections.Generic;
using PersonResourcesPlugin.Scripts.Common;
using PersonResourcesPlugin.Scripts.Interface;
using SqlPlugin.Scripts.Service;
using SqlPlugin.Scripts.Table;
using UnityEngine;

namespace PersonResourcesPlugin.Scripts.Model
{
    public class BookRequestApi : SingleTon<BookRequestApi>, IBookRequest
    {
        /// <summary>
        ///     用于创建自定义分类
        /// </summary>
        /// <param name="classifyName"></param>
        /// <param name="OnCreateFinish"></param>
        public void CreatePersonClassify(string classifyName, Action<string> OnCreateFinish)
        {
        }

        /// <summary>
        ///     用于修改自定分类
        /// </summary>
        /// <param name="newName"></param>
        /// <param name="OnModifyFinish"></param>
        public void ModifyPersonClassify(string newName, Action<string> OnModifyFinish)
        {
        }

        /// <summary>
        ///     获取分类
        /// </summary>
        /// <param name="OnRequestFinish"></param>
        public void GetPersonClassify(Action<List<BookShopClassify>> OnRequestFinish)
        {
        }

        /// <summary>
        ///     移动绘本到
        /// </summary>
        /// <param name="bookID"></param>
        /// <param name="classifyID"></param>
        /// <param name="OnRequestFinish"></param>
        public void MoveBookToClassify(string bookID, string classifyID, Action<bool> OnRequestFinish)
        {
        }

        /// <summary>
        ///     删除收藏的书籍
        /// </summary>
        /// <param name="bookIDList"></param>
        /// <param name="OnRequestFinish"></param>
        public void CancelCollectBook(List<string> bookIDList, Action<bool> OnRequestFinish)
        {
            // The service's success flag is passed through unchanged.
            EbookServiceMgr.Instance.DelCollectBookList(bookIDList, delegate(bool info)
            {
                // A null callback makes the request fire and forget.
                if (OnRequestFinish != null)
                {
                    OnRequestFinish(info);
                }
            });
        }


        /// <summary>
        ///     新版收藏接口
        /// </summary>
        /// <param name="classifyID"></param>
        /// <param name="OnRequestFinish"></param>
        public void GetCollectedBook(string classifyID, string searchWork, Action<List<BookItemInfo>> OnRequestFinish)
        {
            // searchWork is handed to the service together with the classification id. Any
            // filtering is done there.
            EbookServiceMgr.Instance.GetCollectBookList(classifyID, searchWork, delegate(List<CollectBookInfo> info)
            {
                if (OnRequestFinish != null)
                {
                    // Conversion runs only when a callback is present. A null info list turns into
                    // null books, and ConvertBooks turns that into null, so the caller receives
                    // null rather than an empty list.
                    var books = SingleTon<DataConvert>.Instance.ConvertCBISToBooks(info);
                    OnRequestFinish(SingleTon<DataConvert>.Instance.ConvertBooks(books));
                }
            });
        }


        /// <summary>
        ///     获取收藏的书     兼容：屏蔽
        /// </summary>
        /// <param name="OnRequestFinish"></param>
        public void GetCollectedBook(string classifyID, string searchWord, Action<List<Book>> OnRequestFinish)
        {
        }
    }
}
