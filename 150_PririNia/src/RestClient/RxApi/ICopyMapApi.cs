/*
 * Declares the copy-map endpoints: user catalogs, the copy maps they hold, metadata and version
 * updates, download and share info, plus hot-word search helpers. A single catalog or copy map is
 * named by an id in the route, while bulk moves and deletes pass their ids in one copymap_ids
 * query value. Replies come back as UniRx observables. Several are raw strings the caller must
 * interpret itself.
 */
using BestHTTP.Cookies;
using Retrofit.Parameters;
using UniRx;
using Retrofit.Methods;
using PririNia;
using PririNia.QUANONEXHttpClient;
using System.Collections.Generic;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.RestClient.RxApi
{
    public interface ICopyMapApi
    {
        [Post("/v1.0/user_copymap_catalogs")]
        IObservable<CopyMapCategoryBean> CreateCopyMapCatalog([Body] CopyMapCatalogBody copyMapCatalogBody);

        /// <summary>
        /// Unlike the other list calls, the catalog list comes back as a raw string, leaving
        /// parsing to the caller.
        /// </summary>
        [Get("/v1.0/user_copymap_catalogs")]
        IObservable<string> GetCopyMapCatalogList();

        /// <summary>
        /// Renaming reuses CopyMapCatalogBody and, like DelCopyMapCatalog, wraps its reply in
        /// BusinessEntry even though no paging is involved.
        /// </summary>
        [Put("/v1.0/user_copymap_catalogs/{catalog_id}/name")]
        IObservable<BusinessEntry<CopyMapCategoryBean>> ModifyCopyMapCatalog([Path("catalog_id")] string catalogId, [Body] CopyMapCatalogBody copyMapCatalogBody);

        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/new_name")]
        IObservable<NewCopyMapCatalog> GetNewCopyMapCatalogName([Path("catalog_id")] string catalogId, [Query("name")] string copyMapCatalogName);

        [Delete("/v1.0/user_copymap_catalogs/{catalog_id}")]
        IObservable<BusinessEntry<CopyMapCategoryBean>> DelCopyMapCatalog([Path("catalog_id")] string catalogId);

        [Get("/v1.0/user_copymaps/upload_info")]
        IObservable<UpLoadInfo> GetCopyMapUpLoadInfo([Query("copymap_id")] string copyMapId);

        /// <summary>
        /// The argument named copyMapId fills the catalog_id segment, so it must hold the target
        /// catalog's id. CreateCopyMap below posts the same body with no catalog in the route.
        /// </summary>
        [Post("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<CreateCopyMapResponse> CreateCopyMapByCatalogId([Path("catalog_id")] string copyMapId, [Body] CreateCopyMapBody createCopyMapBody);

        [Post("/v1.0/user_copymaps")]
        IObservable<CreateCopyMapResponse> CreateCopyMap([Body] CreateCopyMapBody createCopyMapBody);

        /// <summary>
        /// page and size are strings on this call, so the caller formats the numbers itself. The
        /// other paged lists in these interfaces take int or long.
        /// </summary>
        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<BusinessEntry<CopyMapItemInfo>> GetCopyMapListByCatalog([Path("catalog_id")] string catalogId, [Query("words")] string words, [Query("page")] string page, [Query("size")] string size, [Query("sorts")] string sorts);

        [Get("/v1.0/user_copymaps/{copymap_id}")]
        IObservable<CopyMapItemInfo> GetCopyMapInfo([Path("copymap_id")] string copyMapId);

        [Put("/v1.0/user_copymaps/{copymap_id}/title")]
        IObservable<string> ModifyCopyMapName([Path("copymap_id")] string copyMapId, [Body] CopyMapTitleBody copyMapTitleBody);

        [Put("/v1.0/user_copymaps/{copymap_id}/description")]
        IObservable<string> ModifyCopyMapDes([Path("copymap_id")] string copyMapId, [Body] CopymapDesBody copyMapDesBody);

        [Put("/v1.0/user_copymaps/{copymap_id}/cover")]
        IObservable<string> ModifyCopyMapCover([Path("copymap_id")] string copyMapId, [Body] CopyMapCoverBody copyMapCoverBody);

        /// <summary>
        /// Several copy maps move in one request. Their ids share the single copymap_ids query
        /// value, and the destination catalog goes in the body.
        /// </summary>
        [Put("/v1.0/user_copymaps/change_catalog")]
        IObservable<string> MoveCopyMapTNewCatalog([Query("copymap_ids")] string copyMapIds, [Body] TargetCatalogBody targetCatalogBody);

        [Delete("/v1.0/user_copymaps")]
        IObservable<string> DelCopyMap([Query("copymap_ids")] string copyMapIdList);

        [Post("/v1.0/user_copymaps/{copymap_id}/new_version")]
        IObservable<CreateCopyMapResponse> CreateCopyMapNewVersion([Path("copymap_id")] string copyMapId, [Body] CreateCopyMapBody createCopyMapBody);

        /// <summary>
        /// The uid placeholder sits in the route template's own query part and is filled through
        /// Path rather than Query, so the value is substituted into the template text.
        /// </summary>
        [Get("/v1.0/user_copymaps/{copymap_id}/download_info?uid={uid}")]
        IObservable<UrlResponse> GetCopyMapDownLoadUrl([Path("copymap_id")] string copyMapId, [Path("uid")] string userId);

        [Put("/v1.0/user_copymaps/{copymap_id}/author")]
        IObservable<string> ModifyCopyMapAuthor([Path("copymap_id")] string copyMapId, [Body] CopyMapAuthorBean author);

        /// <summary>
        /// The three hot-word calls take their day spans and counts as strings, passed as query
        /// pairs.
        /// </summary>
        [Get("/v1.0/online_opuses/hot_word/default")]
        IObservable<KeywordResponse> GetDefaultKeyWord([Query("days_before")] string daysBefore, [Query("min_cnt")] string minCnt);

        [Get("/v1.0/online_opuses/hot_word/list")]
        IObservable<List<string>> GetHotSearchList([Query("days_before")] string daysBefore, [Query("max_return_number")] string maxReturnNum);

        [Get("/v1.0/online_opuses/hot_word/match")]
        IObservable<List<string>> GetAssociateContent([Query("keyword")] string keyword, [Query("max_return_number")] string maxReturnNum);

        /// <summary>
        /// Share ids come from the generic resource_sharing route keyed by a resource id, not from
        /// a user_copymaps route.
        /// </summary>
        [Post("/v1.0/resource_sharing/{resource_id}")]
        IObservable<CopyMapShareItem> GetCopyMapShareId([Path("resource_id")] string resourceId, [Body] CopyMapShareBody copyMapShareBody);
    }
}
