using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using SqlPlugin.Scripts.Table;
using System;
using System.Collections.Generic;

namespace PublicResourcesPlugin.Scripts.Interface
{
    /// <summary>
    /// 电子图书请求接口
    /// </summary>
    public interface IBookRequest
    {
        /// <summary>
        /// 同步书库
        /// </summary>
        /// <param name="OnInitFinish"></param>
        void SyncData(Action OnInitFinish);

        #region 获取图书类别

        /// <summary>
        /// 从库中加载图书类别列表
        /// </summary>
        void GetClassifyListByKey(string key, Action<List<BookShopClassify>> OnRequestFinish);

        /// <summary>
        /// 根据类别的父ID加载图书类别列表
        /// </summary>
        /// <param name="id">父id</param>
        void GetClassifyListById(string id, Action<List<BookShopClassify>> OnRequestFinish);

        /// <summary>
        /// 根据维度加载图书类别列表
        /// </summary>
        void GetClassifyListByDimensionId(string id, Action<List<BookShopClassify>> OnRequestFinish);

        #endregion

        #region 获取图书列表

        /// <summary>
        /// 根据关键词获取图书列表
        /// </summary>
        void GetItemListByKey(string key, Action<List<Book>> OnRequestFinish, int depth, SortType sortType);

        /// <summary>
        /// 获取某类别下的图书列表
        /// </summary>
        /// <param name="classifyID">类别ID</param>
        void GetItemListById(string classifyID, Action<List<Book>> OnRequestFinish, int depth, SortType sortType);

        /// <summary>
        /// 搜索图书
        /// </summary>
        /// <param name="searchWord">搜索词</param>
        void Search(string searchWord, Action<List<Book>> OnRequestFinish, SortType sortType);

        /// <summary>
        /// 在某个类别下搜索图书
        /// </summary>
        /// <param name="classifyID">类别ID</param>
        /// <param name="searchWord">搜索词</param>
        void Search(string classifyID, string searchWord, Action<List<Book>> OnRequestFinish, SortType sortType);

        #endregion

        #region 图书类别信息

        /// <summary>
        /// 获取图书类别信息
        /// </summary>
        /// <param name="classifyID">类别ID</param>
        void GetClassifyInfoByID(string classifyID, Action<BookShopClassify> OnRequestFinish);

        #endregion

        #region 收藏图书

        /// <summary>
        /// 收藏电子图书
        /// </summary>
        void CollectBook(List<string> bookIDList, string classifyID, Action<bool> OnRequestFinish);

        /// <summary>
        /// 收藏电子图书
        /// </summary>
        /// <param name="bookInfo"></param>
        void CollectBook(BookItemInfo bookInfo, Action<bool> OnRequestFinish);

        /// <summary>
        /// 获取图书是否被收藏
        /// </summary>
        void IsCollected(string bookID, Action<bool> OnRequestFinish);

        #endregion
    }
}
