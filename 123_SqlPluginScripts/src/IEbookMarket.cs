/*
 * Declares the operations for browsing the ebook market and for managing a user's book collection.
 * They cover dimensions, first- and second-level categories, book lists, single resources, and
 * listing, checking, adding and removing collected books. Every method returns void. Results reach
 * the caller through the Action delegate passed in, not through a return value. SyncData is the
 * only member without a callback.
 */
using ResClassify;
using System;
using System.Collections.Generic;

namespace SqlPlugin.Scripts
{
    /// <summary>
    /// EbookServiceMgr.Instance hands out implementations of this interface, so callers work only
    /// through these members.
    /// </summary>
    public interface IEbookMarket
    {
        /// <summary>
        /// 获取维度
        /// </summary>
        void GetTagDimensionByProject(Action<bool> isSuccess);

        /// <summary>
        ///  一级分类
        /// </summary>
        void GetFrontCategory(FrontCategoryFliter fliter, Action<List<Table.BookShopClassify>> tagList);


        /// <summary>
        /// 根据维度来筛选2级分类
        /// </summary>
        void GetFrontCategoryByDimensionId(FrontCategoryFliter fliter, Action<List<Table.BookShopClassify>> tagList);

        /// <summary>
        /// 绘本列表
        /// </summary>
        void GetFrontCategoryList(FrontCategoryResFliter request, Action<List<Table.Book>> resList);

        /// <summary>
        /// 获取单个
        /// </summary>
        void GetFrontCategoryResInfo(string resId, Action<FrontCategoryResItem> resItem);

        /// <summary>
        /// 获取收藏列表
        /// </summary>
        void GetCollectBookList(string cId,string searchWord, Action<List<Table.CollectBookInfo>> resItem);

        /// <summary>
        ///删除收藏列表
        /// </summary>
        void DelCollectBookList(List<string> bookIDList, Action<bool> isSuccess);

        //检查收藏状态
        void CheckBookCollectedStatus(string bookId, Action<bool> isExist);

        /// <summary>
        /// 批量收藏
        /// </summary>
        void BatchCollectBook(List<string> bookIDList, Action<bool> isSuccess);

        /// <summary>
        /// 收藏
        /// </summary>
        void CollectBook(Table.CollectBookInfo bookInfo, Action<bool> isSuccess);

        /// <summary>
        /// 删除收藏
        /// </summary>
        void DelCollectBook(Table.CollectBookInfo bookInfo, Action<bool> isSuccess);

        //离线数据与服务器数据统一化
        void SyncData();
    }
}
