/*
 * Declares REST calls for copymaps and their catalogs. The calls cover catalog create, rename,
 * delete and naming, and copymap upload and download info, creation and new versions. They also
 * edit title, description, cover and author, move copymaps between catalogs and delete them.
 * Further calls cover hot-word search and share ids. Route placeholders are filled from parameters
 * marked Path, and other values travel as query strings or JSON bodies.
 */
using System;
using System.Collections.Generic;
using HTTPClient.Entity;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Api
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public interface ICopyMapApi
    {
        [Post("/v1.0/user_copymap_catalogs")]
        IObservable<CopyMapCategoryItem> CreateCopyMapCatalog(
            [Body] CopyMapCatalogBody copyMapCatalogBody);

        /// <summary>
        /// Returns the raw response string rather than parsed catalog items.
        /// </summary>
        [Get("/v1.0/user_copymap_catalogs")]
        IObservable<string> GetCopyMapCatalogList();

        [Put("/v1.0/user_copymap_catalogs/{catalog_id}/name")]
        IObservable<BaseEntry<CopyMapCategoryItem>> ModifyCopyMapCatalog([Path("catalog_id")] string catalogId,
            [Body] CopyMapCatalogBody copyMapCatalogBody);

        /// <summary>
        /// Sends the proposed name as a query parameter and gets back a NewCopyMapCatalogItem for
        /// that catalog.
        /// </summary>
        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/new_name")]
        IObservable<NewCopyMapCatalogItem> GetNewCopyMapCatalogName([Path("catalog_id")] string catalogId,
            [Query("name")] string copyMapCatalogName);

        [Delete("/v1.0/user_copymap_catalogs/{catalog_id}")]
        IObservable<BaseEntry<CopyMapCategoryItem>> DelCopyMapCatalog([Path("catalog_id")] string catalogId);

        [Get("/v1.0/user_copymaps/upload_info")]
        IObservable<UpLoadInfoItem> GetCopyMapUpLoadInfo([Query("copymap_id")] string copyMapId);

        /// <summary>
        /// The argument named copyMapId fills the {catalog_id} placeholder, so a catalog id must be
        /// passed here.
        /// </summary>
        [Post("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<CreateCopyMapItem> CreateCopyMapByCatalogId([Path("catalog_id")] string copyMapId,
            [Body] CreateCopyMapBody createCopyMapBody);

        [Post("/v1.0/user_copymaps")]
        IObservable<CreateCopyMapItem> CreateCopyMap([Body] CreateCopyMapBody createCopyMapBody);

        /// <summary>
        /// Paging and sort values are passed as strings and sent as they are in the query.
        /// </summary>
        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<BaseEntry<CopyMapItemInfo>> GetCopyMapListByCatalog([Path("catalog_id")] string catalogId,
            [Query("words")] string words,
            [Query("page")] string page, [Query("size")] string size, [Query("sorts")] string sorts);

        [Get("/v1.0/user_copymaps/{copymap_id}")]
        IObservable<CopyMapItemInfo> GetCopyMapInfo([Path("copymap_id")] string copyMapId);

        [Put("/v1.0/user_copymaps/{copymap_id}/title")]
        IObservable<string> ModifyCopyMapName([Path("copymap_id")] string copyMapId,
            [Body] CopyMapTitleBody copyMapTitleBody);

        [Put("/v1.0/user_copymaps/{copymap_id}/description")]
        IObservable<string> ModifyCopyMapDes([Path("copymap_id")] string copyMapId,
            [Body] CopymapDesBody copyMapDesBody);

        [Put("/v1.0/user_copymaps/{copymap_id}/cover")]
        IObservable<string> ModifyCopyMapCover([Path("copymap_id")] string copyMapId,
            [Body] CopyMapCoverBody copyMapCoverBody);

        /// <summary>
        /// The copymaps to move are named in the copymap_ids query; the destination catalog goes in
        /// the body.
        /// </summary>
        [Put("/v1.0/user_copymaps/change_catalog")]
        IObservable<string> MoveCopyMapTNewCatalog([Query("copymap_ids")] string copyMapIds,
            [Body] TargetCatalogBody targetCatalogBody);

        [Post("/v1.0/user_copymaps/{copymap_id}/new_version")]
        IObservable<CreateCopyMapItem> CreateCopyMapNewVersion([Path("copymap_id")] string copyMapId,
            [Body] CreateCopyMapBody createCopyMapBody);

        /// <summary>
        /// The route template already holds a query, and uid is filled as a path placeholder inside
        /// it.
        /// </summary>
        [Get("/v1.0/user_copymaps/{copymap_id}/download_info?uid={uid}")]
        IObservable<UrlResponseItem> GetCopyMapDownLoadUrl([Path("copymap_id")] string copyMapId,
            [Path("uid")] string userId);
        
        /// <summary>
        /// Deletes in bulk; the ids travel in the copymap_ids query rather than in the path.
        /// </summary>
        [Delete("/v1.0/user_copymaps")]
        IObservable<string> DelCopyMapIds([Query("copymap_ids")] string copyMapIds);

        [Put("/v1.0/user_copymaps/{copymap_id}/author")]
        IObservable<string> ModifyCopyMapAuthor([Path("copymap_id")] string copyMapId,
            [Body] CopyMapAuthorItem author);
        
        /// <summary>
        /// The three hot-word calls share the days_before window, and each takes its limits as
        /// strings.
        /// </summary>
        [Get("/v1.0/online_opuses/hot_word/default")]
        IObservable<KeywordResponse> GetDefaultKeyWord([Query("days_before")] string daysBefore,
            [Query("min_cnt")] string minCnt);

        [Get("/v1.0/online_opuses/hot_word/list")]
        IObservable<List<string>> GetHotSearchList([Query("days_before")] string daysBefore,
            [Query("max_return_number")] string maxReturnNum);

        /// <summary>
        /// Returns up to max_return_number suggestions that match the typed keyword.
        /// </summary>
        [Get("/v1.0/online_opuses/hot_word/match")]
        IObservable<List<string>> GetAssociateContent([Query("keyword")] string keyword,
            [Query("max_return_number")] string maxReturnNum);

        /// <summary>
        /// Posts the share settings for one resource and returns a CopyMapShareItem.
        /// </summary>
        [Post("/v1.0/resource_sharing/{resource_id}")]
        IObservable<CopyMapShareItem> GetCopyMapShareId([Path("resource_id")] string resourceId,
            [Body] CopyMapShareBody copyMapShareBody);
    }
}
