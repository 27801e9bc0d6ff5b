/*
 * Declares GET endpoints for browsing: front-end category trees, special recommendations, online
 * works search, a sand-table word lookup and tag dimensions by area. Front-end categories and
 * special recommendations mirror each other. Each has a child-tag lookup, a paged resource list,
 * detail and download info, and they share the FrontCategoryItem, FrontCategoryResItem and
 * FrontCategoryResUrl reply types.
 */
using BestHTTP.Cookies;
using Retrofit.Parameters;
using UniRx;
using Retrofit.Methods;
using PririNia;
using PririNia.QUANONEXHttpClient;
using System.Collections.Generic;
using PririNia.QUANONEXHttpClient.Catagory;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.RestClient.RxApi
{
    public interface IFrontCategoryApi
    {
        /// <summary>
        /// A level is picked by tag_dimension_id plus parent_tag_id, and the reply is the list of
        /// items under that tag.
        /// </summary>
        [Get("/v1.0/front_end_categories/children")]
        IObservable<List<FrontCategoryItem>> GetFrontCategory([Query("tag_dimension_id")] string dimensionId, [Query("parent_tag_id")] string tagId);

        [Get("/v1.0/front_end_categories/resources")]
        IObservable<BusinessEntry<FrontCategoryResItem>> GetCategoryCopyList([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId, [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);

        /// <summary>
        /// categoryId and categorySubId fill the same tag_dimension_id and parent_tag_id pairs as
        /// GetFrontCategory does.
        /// </summary>
        [Get("/v1.0/special_recommendations/children")]
        IObservable<List<FrontCategoryItem>> GetSpecialRecommendations([Query("tag_dimension_id")] string categoryId, [Query("parent_tag_id")] string categorySubId);

        [Get("/v1.0/special_recommendations/resources")]
        IObservable<BusinessEntry<FrontCategoryResItem>> GetSpecialRecommendationsList([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId, [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);

        /// <summary>
        /// Download info in every family here takes spec_category and spec_platform query pairs
        /// next to the resource id in the route.
        /// </summary>
        [Get("/v1.0/special_recommendations/resources/{resource_id}/download_info")]
        IObservable<FrontCategoryResUrl> GetSpecialRecommendationsResourcesUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform);

        [Get("/v1.0/front_end_categories/resources/{resource_id}/download_info")]
        IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform);

        [Get("/v1.0/front_end_categories/resources/{resource_id}")]
        IObservable<FrontCategoryResItem> GetFrontCategoryResInfo([Path("resource_id")] string resId);

        [Get("/v1.0/special_recommendations/resources/{resource_id}")]
        IObservable<FrontCategoryResItem> GetSpecialRecommendationsResInfo([Path("resource_id")] string resId);

        [Get("/v1.0/sand_table")]
        IObservable<SandboxWordItem> GetSandboxWord([Query("words")] string words);

        [Get("/v1.0/tag_dimension_id/dynamic/list")]
        IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea([Query("group_code")] string groupCode, [Query("area")] string area);

        /// <summary>
        /// Searching online works uses the same query set and BusinessEntry reply as the two
        /// category list calls, with page and size as int.
        /// </summary>
        [Get("/v1.0/online_opuses/actions/query")]
        IObservable<BusinessEntry<FrontCategoryResItem>> GetResSearchDetail([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId, [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);

        [Get("/v1.0/online_opuses/{resource_id}/download_info")]
        IObservable<FrontCategoryResUrl> GetResDownLoadUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform);

        [Get("/v1.0/online_opuses/{resource_id}")]
        IObservable<FrontCategoryResItem> GetResDetail([Path("resource_id")] string resId);

        /// <summary>
        /// Related resources are filtered by format_type and come back as a plain List, not a paged
        /// BusinessEntry.
        /// </summary>
        [Get("/v1.0/front_end_categories/resources/{resource_id}/relation_resources")]
        IObservable<List<FrontCategoryResItem>> GetRelationList([Path("resource_id")] string resId, [Query("format_type")] string formatType);
    }
}
