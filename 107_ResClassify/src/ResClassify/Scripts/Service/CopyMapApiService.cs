/*
 * Wraps the copy-map endpoints as observables: catalogs, maps, versions, search words and sharing.
 * Unlike the sibling services, it derives from ApiRestAdapter directly. It therefore names its
 * interface type itself and sets its own base URL and converter in Awake. Each endpoint method
 * passes its arguments, in declaration order, to SendRequest and casts the returned object to the
 * declared observable type. The attribute on each parameter marks it as a path, query or body
 * value. ResInfoConfig.Instance must exist before this component wakes.
 */
using LitJson;
using ResClassify.Adapter;
using ResClassify.Api;
using Retrofit.HttpRestService;
using Retrofit.Parameters;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Retrofit.Converter;

namespace ResClassify.Scripts.Service
{
    public class CopyMapApiService : ApiRestAdapter, ICopyMapApi
    {
        public static CopyMapApiService Instance;
        public Converter convert;

        void Awake()
        {
            Instance = this;
            base.Awake();
            // This runs after base.Awake, so the server host from ResInfoConfig is what baseUrl
            // holds when Awake ends. If ResInfoConfig.Instance is null, this throws a
            // NullReferenceException.
            SetBaseUrl();
        }

        protected override System.Type GetInterfaceType()
        {
            // Gives the adapter base ICopyMapApi, the same interface this class implements.
            return typeof(ICopyMapApi);
        }

        protected override void SetBaseUrl()
        {
            this.baseUrl = ResInfoConfig.Instance.GetServerHost();
            this.convert = new DefalutConvert();
        }


        /// <summary>
        /// 新建目录
        /// </summary>
        public IObservable<CopyMapCategoryItem> CreateCopyMapCatalog([Body]CopyMapCatalogBody copyMapCatalogBody)
        {
            // The as cast returns null rather than throwing when the observable built by
            // SendRequest has another element type, so a caller would get null here.
            return SendRequest(copyMapCatalogBody) as IObservable<CopyMapCategoryItem>;
        }

        /// <summary>
        /// 获取目录列表
        /// </summary>
        public IObservable<string> GetCopyMapCatalogList()
        {
            // The catalog list comes back as a raw string; the caller has to parse it.
            return SendRequest() as IObservable<string>;
        }

        /// <summary>
        /// 修改目录
        /// </summary>
        public IObservable<BaseEntry<CopyMapCategoryItem>> ModifyCopyMapCatalog([Path("catalog_id")] string catalogId, [Body]CopyMapCatalogBody copyMapCatalogBody)
        {
            return SendRequest(catalogId, copyMapCatalogBody) as IObservable<BaseEntry<CopyMapCategoryItem>>;
        }

        /// <summary>
        /// 获取目录名称
        /// </summary>
        public IObservable<NewCopyMapCatalogItem> GetNewCopyMapCatalogName([Path("catalog_id")] string catalogId, [Query("name")] string copyMapCatalogName)
        {
            // The catalog id fills the path and the name goes into the query string, in that
            // argument order.
            return SendRequest(catalogId, copyMapCatalogName) as IObservable<NewCopyMapCatalogItem>;
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        public IObservable<BaseEntry<CopyMapCategoryItem>> DelCopyMapCatalog([Path("catalog_id")] string catalogId)
        {
            return SendRequest(catalogId) as IObservable<BaseEntry<CopyMapCategoryItem>>;
        }

        /// <summary>
        /// 获取资源上传信息
        /// </summary>
        public IObservable<UpLoadInfoItem> GetCopyMapUpLoadInfo([Query("copymap_id")] string copyMapId)
        {
            return SendRequest(copyMapId) as IObservable<UpLoadInfoItem>;
        }

        /// <summary>
        /// 在指定目录，创建手绘地图
        /// </summary>
        public IObservable<CreateCopyMapItem> CreateCopyMapByCatalogId([Path("catalog_id")] string copyMapId, [Body] CreateCopyMapBody createCopyMapBody)
        {
            // The argument named copyMapId is bound under the catalog_id path name, which selects
            // the catalog that receives the new map.
            return SendRequest(copyMapId, createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }

        /// <summary>
        /// 创建手绘地图
        /// </summary>
        public IObservable<CreateCopyMapItem> CreateCopyMap([Body] CreateCopyMapBody createCopyMapBody)
        {
            // Same body type and result as CreateCopyMapByCatalogId, but with no catalog path
            // value.
            return SendRequest( createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }

        /// <summary>
        /// 获取手绘地图列表
        /// </summary>
        public IObservable<BaseEntry<CopyMapItemInfo>> GetCopyMapListByCatalog([Path("catalog_id")] string catalogId,[Query("words")] string words, [Query("page")] string page, [Query("size")] string size,[Query("sorts")] string sorts)
        {
            // Paging values travel as strings and are passed on as given; nothing here checks that
            // page or size are numeric.
            return SendRequest(catalogId, words, page, size,sorts) as IObservable<BaseEntry<CopyMapItemInfo>>;
        }

        /// <summary>
        /// 获取手绘地图详情
        /// </summary>
        public IObservable<CopyMapItemInfo> GetCopyMapInfo([Path("catalog_id")] string copyMapId)
        {
            // The map id fills the catalog_id path slot, as in the modify and new-version methods
            // below.
            return SendRequest(copyMapId) as IObservable<CopyMapItemInfo>;
        }

        /// <summary>
        /// 修改手绘地图名称
        /// </summary>
        public IObservable<string> ModifyCopyMapName([Path("catalog_id")] string copyMapId, [Body] CopyMapTitleBody copyMapTitleBody)
        {
            return SendRequest(copyMapId, copyMapTitleBody) as IObservable<string>;
        }

        /// <summary>
        /// 修改手绘地图简介
        /// </summary>
        public IObservable<string> ModifyCopyMapDes([Path("catalog_id")] string copyMapId, [Body] CopymapDesBody copyMapDesBody)
        {
            return SendRequest(copyMapId, copyMapDesBody) as IObservable<string>;
        }

        /// <summary>
        /// 修改手绘地图封面
        /// </summary>
        public IObservable<string> ModifyCopyMapCover([Path("catalog_id")] string copyMapId, [Body] CopyMapCoverBody copyMapCoverBody)
        {
            return SendRequest(copyMapId, copyMapCoverBody) as IObservable<string>;
        }

        /// <summary>
        /// 批量移动手绘地图至新的目录
        /// </summary>
        public IObservable<string> MoveCopyMapTNewCatalog([Query("copymap_ids")] string copyMapIds, [Body] TargetCatalogBody targetCatalogBody)
        {
            // copyMapIds is a single string that carries several ids; the caller decides how they
            // are joined.
            return SendRequest(copyMapIds, targetCatalogBody) as IObservable<string>;
        }

        /// <summary>
        /// 创建手绘地图新版本
        /// </summary>
        public IObservable<CreateCopyMapItem> CreateCopyMapNewVersion([Path("catalog_id")] string copyMapId, [Body]CreateCopyMapBody createCopyMapBody)
        {
            return SendRequest(copyMapId, createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }

        /// <summary>
        /// 获取内容下载链接
        /// </summary>
        public IObservable<UrlResponseItem> GetCopyMapDownLoadUrl([Path("catalog_id")] string copyMapId, [Path("uid")] string userId)
        {
            // Both arguments are path values: the map id and the user id.
            return SendRequest(copyMapId, userId) as IObservable<UrlResponseItem>;
        }

        /// <summary>
        /// 批量删除手绘地图
        /// </summary>
        public IObservable<string> DelCopyMapIds([Query("copymap_ids")] string copyMapIds)
        {
            // Like the move call, this takes the whole batch of ids as one query string.
            return SendRequest(copyMapIds) as IObservable<string>;
        }

        /// <summary>
        ///修改手绘地图版权属性
        /// </summary>
        public IObservable<string> ModifyCopyMapAuthor([Path("copymap_id")]string copyMapId, [Body]CopyMapAuthorItem author)
        {
            // Unlike its neighbours, this method binds the id under copymap_id.
            return SendRequest(copyMapId, author) as IObservable<string>;
        }

        /// <summary>
        /// 获取手绘地图热搜词
        /// </summary>
        public IObservable<List<string>> GetHotSearchList([Query("days_before")] string daysBefore, [Query("max_return_number")] string maxReturnNum)
        {
            // Both limits are passed as strings, and the result is a list of search words.
            return SendRequest(daysBefore, maxReturnNum) as IObservable<List<string>>;
        }

        /// <summary>
        /// 获取手绘地图的联想词
        /// </summary>
        public IObservable<List<string>> GetAssociateContent([Query("keyword")] string keyword, [Query("max_return_number")] string maxReturnNum)
        {
            return SendRequest(keyword, maxReturnNum) as IObservable<List<string>>;
        }

        /// <summary>
        /// 获取手绘地图的分享id
        /// </summary>
        public IObservable<CopyMapShareItem> GetCopyMapShareId([Path("resource_id")] string resourceId, [Body] CopyMapShareBody copyMapShareBody)
        {
            // The resource id goes in the path and the share settings go in the body.
            return SendRequest(resourceId, copyMapShareBody) as IObservable<CopyMapShareItem>;
        }

        /// <summary>
        /// 获取默认关键词设置
        /// </summary>
        public IObservable<KeywordResponse> GetDefaultKeyWord([Query("days_before")] string daysBefore, [Query("min_cnt")] string minCnt)
        {
            // Returns a KeywordResponse rather than a plain list, unlike the two word lookups
            // above.
            return SendRequest(daysBefore, minCnt) as IObservable<KeywordResponse>;
        }

    }
}
