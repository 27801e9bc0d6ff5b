using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ResClassify;
using SQLite;
using SqlPlugin.Scripts.Table;

namespace SqlPlugin.Scripts.Service
{
    /// <summary>
    /// The shop without network: answers from the SQLite tables the online service filled, at once. Favourites
    /// changed here are also written to SyncDataInfo (ADDBOOK / DELBOOK) for EbookOnlineService.SyncData to send.
    /// </summary>
    public class EbookLocalService : IEbookMarket
    {
        private static readonly EbookLocalService s_Instance = new EbookLocalService();
        public static EbookLocalService Instance { get { return s_Instance; } }

        private static SqliteMgr Db
        {
            get
            {
                EbookDbMgr.Instance.Open();
                return SqliteMgr.Intance;
            }
        }

        /// <summary>The project's dimensions kept by the last online load become the current tags.</summary>
        public void GetTagDimensionByProject(Action<bool> isSuccess)
        {
            var rows = Db.Select<ProjectInfo>("projectId = @p0", ResInfoConfig.Instance.GetProjectId());
            ResInfoConfig.Instance.SetCurrentTag(rows.Select(r => new FrontCategoryTagItem { tagId = r.dimensionId, businessKey = r.dimensionKey, dimensionTitle = r.dimensionName }).ToList());
            isSuccess(rows.Count > 0);
        }

        /// <summary>The categories under the filter's tag, or the first level of its dimension when it names none.</summary>
        public void GetFrontCategory(FrontCategoryFliter fliter, Action<List<BookShopClassify>> tagList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId);
            string parent = string.IsNullOrEmpty(fliter.tagId) ? dimension : fliter.tagId;
            tagList(Db.Select<BookShopClassify>("dimensionId = @p0 AND parentId = @p1", dimension, parent));
        }

        /// <summary>The second level of the dimension: categories whose parent is a first-level one.</summary>
        public void GetFrontCategoryByDimensionId(FrontCategoryFliter fliter, Action<List<BookShopClassify>> tagList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId);
            tagList(Db.Select<BookShopClassify>("dimensionId = @p0 AND parentId IN (SELECT classifyId FROM BookShopClassify WHERE dimensionId = @p0 AND parentId = @p0)", dimension));
        }

        /// <summary>The books of the dimension (and tag) whose name holds the words, one page (pages count from 1).</summary>
        public void GetFrontCategoryList(FrontCategoryResFliter request, Action<List<Book>> resList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId);
            var books = Db.Select<Book>("dimensionId = @p0 AND (@p1 = '' OR classifyId = @p1) AND name LIKE '%' || @p2 || '%' ORDER BY name",
                dimension, request.tagId ?? "", request.words ?? "");
            int size = request.size > 0 ? request.size : books.Count;
            resList(books.Skip((Math.Max(1, request.page) - 1) * size).Take(size).ToList());
        }

        public void GetFrontCategoryResInfo(string resId, Action<FrontCategoryResItem> resItem)
        {
            var book = Db.Select<Book>("resId = @p0", resId).FirstOrDefault();
            resItem(book == null ? null : new FrontCategoryResItem
            {
                id = book.resId,
                name = book.name,
                author = book.author,
                description = book.description,
                version = book.version,
                cover = book.iconUrl,
                custom = string.IsNullOrEmpty(book.custom) ? null : JsonConvert.DeserializeObject(book.custom),
            });
        }

        public void GetCollectBookList(string cId, string searchWord, Action<List<CollectBookInfo>> resItem)
        {
            resItem(Db.Select<CollectBookInfo>("userId = @p0 AND (@p1 = '' OR categoryId = @p1) AND name LIKE '%' || @p2 || '%' ORDER BY colletTime DESC",
                SqlUtils.Instance.GetUserId(), cId ?? "", searchWord ?? ""));
        }

        public void DelCollectBookList(List<string> bookIDList, Action<bool> isSuccess)
        {
            foreach (var id in bookIDList) Uncollect(id);
            isSuccess(true);
        }

        public void CheckBookCollectedStatus(string bookId, Action<bool> isExist)
        {
            isExist(Db.Select<CollectBookInfo>("userId = @p0 AND collectBookId = @p1", SqlUtils.Instance.GetUserId(), bookId).Count > 0);
        }

        /// <summary>Collects each book with what the Book table knows of it.</summary>
        public void BatchCollectBook(List<string> bookIDList, Action<bool> isSuccess)
        {
            foreach (var id in bookIDList)
            {
                var book = Db.Select<Book>("resId = @p0", id).FirstOrDefault();
                Collect(new CollectBookInfo
                {
                    collectBookId = id,
                    name = book != null ? book.name : null,
                    author = book != null ? book.author : null,
                    description = book != null ? book.description : null,
                    version = book != null ? book.version : null,
                    custom = book != null ? book.custom : null,
                });
            }
            isSuccess(true);
        }

        public void CollectBook(CollectBookInfo bookInfo, Action<bool> isSuccess)
        {
            Collect(bookInfo);
            isSuccess(true);
        }

        public void DelCollectBook(CollectBookInfo bookInfo, Action<bool> isSuccess)
        {
            Uncollect(bookInfo.collectBookId);
            isSuccess(true);
        }

        /// <summary>Nothing to send without network: EbookOnlineService.SyncData sends the changes.</summary>
        public void SyncData()
        {
        }

        private static void Collect(CollectBookInfo info)
        {
            string user = SqlUtils.Instance.GetUserId();
            info.userId = user;
            info.Id = user + "/" + info.collectBookId;
            info.colletTime = info.updateTime = info.createTime = DateTime.Now;
            Db.Save(info);
            Record(user, info.collectBookId, SyncType.ADDBOOK);
        }

        private static void Uncollect(string bookId)
        {
            string user = SqlUtils.Instance.GetUserId();
            Db.Remove<CollectBookInfo>("userId = @p0 AND collectBookId = @p1", user, bookId);
            Record(user, bookId, SyncType.DELBOOK);
        }

        /// <summary>One pending change a book: the last one made offline is what is sent.</summary>
        private static void Record(string user, string bookId, SyncType type)
        {
            Db.Save(new SyncDataInfo { Id = user + "/" + bookId, userId = user, bookId = bookId, syncType = (int)type });
        }
    }
}
