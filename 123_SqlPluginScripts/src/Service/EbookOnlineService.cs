/*
 * Fetches the shop's tags, categories, books and the user's favourites from the remote services.
 * Each answer is mirrored into the SQLite tables before it is handed to the caller's callback.
 * Every request goes through BindLifecycle and Subscribe, with an error branch that answers false,
 * an empty list or null. Row Ids join keys with '/', so a later Save of the same item replaces its
 * earlier row. SyncData sends the favourites changed offline and removes each pending record once
 * its request has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ResClassify;
using ResClassify.Adapter;
using SQLite;
using SqlPlugin.Scripts.Table;
using UniRx;

namespace SqlPlugin.Scripts.Service
{
    /// <summary>
    /// The shop with network: asks the classification services (ResClassifyServiceData, CollectApiService; the host
    /// has run ResClassifyComponent.Init) and answers on the frame loop. What it gets is also written to the SQLite
    /// tables, so that EbookLocalService can answer the same questions offline. A failed request answers false,
    /// or an empty list (null for one book).
    /// </summary>
    public class EbookOnlineService : IEbookMarket
    {
        private static readonly EbookOnlineService s_Instance = new EbookOnlineService();
        public static EbookOnlineService Instance { get { return s_Instance; } }

        /// <summary>Favourites are listed a page of this many at a time.</summary>
        private const int CollectPageSize = 100;

        /// <summary>
        /// Every access calls EbookDbMgr.Instance.Open before handing back the shared SqliteMgr, so
        /// no method below opens the database itself.
        /// </summary>
        private static SqliteMgr Db
        {
            get
            {
                EbookDbMgr.Instance.Open();
                return SqliteMgr.Intance;
            }
        }

        public void GetTagDimensionByProject(Action<bool> isSuccess)
        {
            ResClassifyServiceData.Instance.GetTagDimensionByProject().BindLifecycle().Subscribe(list =>
            {
                ResInfoConfig.Instance.SetCurrentTag(list);
                string project = ResInfoConfig.Instance.GetProjectId();
                // The project's old tag rows are removed first, so tags the server no longer
                // returns disappear locally. For example, project P with tags a and b ends up with
                // exactly the rows P/a and P/b.
                Db.Remove<ProjectInfo>("projectId = @p0", project);
                foreach (var tag in list ?? new List<FrontCategoryTagItem>())
                {
                    Db.Save(new ProjectInfo { Id = project + "/" + tag.tagId, projectId = project, dimensionId = tag.tagId, dimensionKey = tag.businessKey, dimensionName = tag.dimensionTitle });
                }
                // A null list still clears the project's rows and then reports false.
                isSuccess(list != null);
            }, error => isSuccess(false));
        }

        public void GetFrontCategory(FrontCategoryFliter fliter, Action<List<BookShopClassify>> tagList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId);
            // Saved categories get the requested tagId as their parent. When no tag was given, the
            // dimension itself becomes the parent, which marks the top level.
            ResClassifyServiceData.Instance.GetFrontCategory(fliter).BindLifecycle().Subscribe(
                items => tagList(SaveCategories(items, dimension, string.IsNullOrEmpty(fliter.tagId) ? dimension : fliter.tagId)),
                error => tagList(new List<BookShopClassify>()));
        }

        /// <summary>The second level of the dimension: of its whole tree, the categories under a first-level one.</summary>
        public void GetFrontCategoryByDimensionId(FrontCategoryFliter fliter, Action<List<BookShopClassify>> tagList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId);
            ISingleton<ResClassifyData>.Instance.GetFrontCategoryEntire(fliter).BindLifecycle().Subscribe(items =>
            {
                var all = items ?? new List<FrontCategoryItem>();
                // First level means no parent, or the dimension as parent. For dimension D with
                // items A (parent D), B (no parent) and C (parent A), the first level is {A, B}
                // and the second level is [C].
                var firstLevel = new HashSet<string>(all.Where(i => string.IsNullOrEmpty(i.parentId) || i.parentId == dimension).Select(i => i.id));
                // First-level categories are stored with the dimension as parent but are not
                // passed to the caller.
                SaveCategories(all.Where(i => firstLevel.Contains(i.id)).ToList(), dimension, dimension);
                var second = all.Where(i => i.parentId != null && firstLevel.Contains(i.parentId)).ToList();
                // Second-level items are saved group by group, so each row records its own
                // first-level parent. Only these rows reach the caller.
                tagList(second.GroupBy(i => i.parentId).SelectMany(g => SaveCategories(g.ToList(), dimension, g.Key)).ToList());
            }, error => tagList(new List<BookShopClassify>()));
        }

        public void GetFrontCategoryList(FrontCategoryResFliter request, Action<List<Book>> resList)
        {
            string dimension = ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId);
            ResClassifyServiceData.Instance.GetFrontCategoryList(request).BindLifecycle().Subscribe(entry =>
            {
                var books = new List<Book>();
                foreach (var item in entry != null && entry.items != null ? entry.items : new List<FrontCategoryResItem>())
                {
                    // Id joins the resource id and the tag, so the same book under two tags
                    // becomes two rows. A null tagId gives "resId/".
                    var book = new Book
                    {
                        Id = item.id + "/" + (request.tagId ?? ""),
                        resId = item.id,
                        name = item.name,
                        author = item.author,
                        version = item.version,
                        description = item.description,
                        classifyId = request.tagId ?? "",
                        dimensionId = dimension,
                        iconUrl = item.cover,
                        custom = item.custom == null ? null : JsonConvert.SerializeObject(item.custom),
                    };
                    // Each book is saved as soon as it is built, so the local table holds every
                    // book that was passed to the caller.
                    Db.Save(book);
                    books.Add(book);
                }
                resList(books);
            }, error => resList(new List<Book>()));
        }

        public void GetFrontCategoryResInfo(string resId, Action<FrontCategoryResItem> resItem)
        {
            // Nothing is stored for a single book, and a failure answers null.
            ResClassifyServiceData.Instance.GetFrontCategoryResInfo(resId).BindLifecycle().Subscribe(resItem, error => resItem(null));
        }

        /// <summary>The user's favourites (first page) in the folder, named like searchWord; they replace the local copy.</summary>
        public void GetCollectBookList(string cId, string searchWord, Action<List<CollectBookInfo>> resItem)
        {
            // Only the first page of CollectPageSize (100) items is requested, so favourites
            // beyond it are neither returned nor stored.
            CollectApiService.Instance.GetCollectBookList(cId, searchWord, 1, CollectPageSize).BindLifecycle().Subscribe(entry =>
            {
                string user = SqlUtils.Instance.GetUserId();
                var list = (entry != null && entry.items != null ? entry.items : new List<CollectBookItem>()).Select(item => new CollectBookInfo
                {
                    Id = user + "/" + item.resId,
                    userId = user,
                    categoryId = item.categoryId,
                    collectBookId = item.resId,
                    name = item.name,
                    author = item.author,
                    description = item.description,
                    version = item.version,
                    custom = item.custom == null ? null : JsonConvert.SerializeObject(item.custom),
                    colletTime = item.collectTime,
                    updateTime = item.updateTime,
                    createTime = item.createTime,
                    type = item.type,
                    bookNum = item.bookNum,
                }).ToList();
                // Local favourites are replaced only for an unfiltered request. A folder or search
                // result is only a part of the list, so it is merged in through Save.
                if (string.IsNullOrEmpty(cId) && string.IsNullOrEmpty(searchWord)) Db.Remove<CollectBookInfo>("userId = @p0", user);
                foreach (var info in list) Db.Save(info);
                resItem(list);
            }, error => resItem(new List<CollectBookInfo>()));
        }

        public void DelCollectBookList(List<string> bookIDList, Action<bool> isSuccess)
        {
            // The removal is sent with an empty category id. Local rows go only after the server
            // has accepted it.
            var body = new DelCollectBody().SetBookIds(bookIDList.Select(id => new CollectBookId().SetBookId(id)).ToArray()).SetCategoryId(string.Empty);
            CollectApiService.Instance.DeleteCollectBook(body).BindLifecycle().Subscribe(_ =>
            {
                string user = SqlUtils.Instance.GetUserId();
                // Rows are removed by user and collectBookId, which matches how rows are keyed as
                // user/resId when they are saved.
                foreach (var id in bookIDList) Db.Remove<CollectBookInfo>("userId = @p0 AND collectBookId = @p1", user, id);
                isSuccess(true);
            }, error => isSuccess(false));
        }

        public void CheckBookCollectedStatus(string bookId, Action<bool> isExist)
        {
            // Any non-zero isExist counts as collected. A null answer or an error counts as not
            // collected.
            CollectApiService.Instance.CheckBookCollectStatus(string.Empty, bookId).BindLifecycle()
                .Subscribe(item => isExist(item != null && item.isExist != 0), error => isExist(false));
        }

        public void BatchCollectBook(List<string> bookIDList, Action<bool> isSuccess)
        {
            var body = new CollectBookBody().SetBookIds(bookIDList.Select(id => new CollectBookId().SetBookId(id)).ToList()).SetCategoryId(string.Empty);
            // Unlike CollectBook, this writes no local rows.
            CollectApiService.Instance.BatchCollectBook(body).BindLifecycle().Subscribe(_ => isSuccess(true), error => isSuccess(false));
        }

        public void CollectBook(CollectBookInfo bookInfo, Action<bool> isSuccess)
        {
            // A null categoryId is sent as an empty string.
            var body = new CollectBookBody().SetBookId(new CollectBookId().SetBookId(bookInfo.collectBookId)).SetCategoryId(bookInfo.categoryId ?? string.Empty);
            CollectApiService.Instance.CollectBook(body).BindLifecycle().Subscribe(_ =>
            {
                string user = SqlUtils.Instance.GetUserId();
                bookInfo.userId = user;
                bookInfo.Id = user + "/" + bookInfo.collectBookId;
                // The collect time is the local clock at the moment of success.
                bookInfo.colletTime = DateTime.Now;
                Db.Save(bookInfo);
                isSuccess(true);
            }, error => isSuccess(false));
        }

        public void DelCollectBook(CollectBookInfo bookInfo, Action<bool> isSuccess)
        {
            // Goes through the batch removal with a one-element list, so the same local clean-up
            // applies.
            DelCollectBookList(new List<string> { bookInfo.collectBookId }, isSuccess);
        }

        /// <summary>
        /// Sends the favourites changed offline (SyncDataInfo): the books collected in one batch, those removed in
        /// another; each record goes once its request has succeeded.
        /// </summary>
        public void SyncData()
        {
            string user = SqlUtils.Instance.GetUserId();
            // Pending changes are read for the current user only. Records with any other syncType
            // are left in place.
            var pending = Db.Select<SyncDataInfo>("userId = @p0", user);
            var added = pending.Where(p => p.syncType == (int)SyncType.ADDBOOK).ToList();
            var removed = pending.Where(p => p.syncType == (int)SyncType.DELBOOK).ToList();
            // Records are forgotten only when BatchCollectBook reports true, so a failed send
            // keeps them for the next SyncData.
            if (added.Count > 0) BatchCollectBook(added.Select(p => p.bookId).ToList(), ok => { if (ok) Forget(added); });
            if (removed.Count > 0)
            {
                var body = new DelCollectBody().SetBookIds(removed.Select(p => new CollectBookId().SetBookId(p.bookId)).ToArray()).SetCategoryId(string.Empty);
                // A failed removal is ignored, and its records stay pending for the next SyncData.
                CollectApiService.Instance.DeleteCollectBook(body).BindLifecycle().Subscribe(_ => Forget(removed), error => { });
            }
        }

        private static void Forget(List<SyncDataInfo> sent)
        {
            // Records are matched by both Id and syncType, so a pending record of the other kind
            // with the same Id stays.
            foreach (var record in sent) Db.Remove<SyncDataInfo>("Id = @p0 AND syncType = @p1", record.Id, record.syncType);
        }

        private static List<BookShopClassify> SaveCategories(List<FrontCategoryItem> items, string dimension, string parent)
        {
            // Id joins the dimension and the category id, so saving a category again under the
            // same dimension replaces its row, parentId included.
            var rows = (items ?? new List<FrontCategoryItem>()).Select(i => new BookShopClassify
            {
                Id = dimension + "/" + i.id,
                classifyId = i.id,
                dimensionId = dimension,
                parentId = parent,
                name = i.name,
                iconUrl = i.iconUrl,
                layout = i.layout,
            }).ToList();
            foreach (var row in rows) Db.Save(row);
            return rows;
        }
    }
}
