/*
 * Declares the HTTP GET calls for browsing front-end category trees, searching and paging
 * resources, looking up tag dimensions, and fetching resource details and download information.
 * Each method is only a signature: its Get attribute gives the relative route, its Query
 * attributes name the query-string keys, and its Path attributes fill the {resource_id}
 * placeholder, so the Retrofit library supplies the request code. Results come back asynchronously
 * through UniRx IObservable. Paged searches take page and size and return a BaseEntry wrapper
 * around FrontCategoryResItem, while unpaged lookups return a plain List or a single object.
 */
using System.Collections.Generic;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Api
{

	/// <summary>
	/// Some methods share a route and differ only in the keys they send, so the method chosen
	/// decides the request. GetCategoryCopyList, GetCategoryList and GetCategoryCopyListNew all
	/// call the front_end_categories resources route; the last two add custom_tag_name, taken from
	/// the parameter named style, or projectid. GetTagDimensionByArea filters by group_code plus
	/// area, and GetTagDimensionByProjectId by project_guid. The children query sends
	/// parent_tag_id, while the full tree sends tag_id. Editing a Query string changes the request,
	/// but renaming a C# parameter does not. GetPersonalCategoryList is marked Obsolete, so its
	/// callers get compiler warnings.
	/// </summary>
	public interface IFrontCategoryApi
	{
		/// <summary>
		/// 获取前台类目（第一层）
		/// </summary>
		[Get("/v1.0/front_end_categories/children")]
		IObservable<List<FrontCategoryItem>> GetFrontCategory([Query("tag_dimension_id")]string dimensionId, [Query("parent_tag_id")]string tagId);

		/// <summary>
		/// 获取前台类目（全量）
		/// </summary>
		[Get("/v1.0/front_end_categories")]
		IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")]string tagId);

		/// <summary>
		/// 获取资源列表（文案）
		/// </summary>
		[Get("/v1.0/front_end_categories/resources")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyList([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")]string tagId, [Query("words")]string words, [Query("page")]int page, [Query("size")]int size, [Query("sorts")]string sorts);

		/// <summary>
		/// 获取%s资源列表
		/// </summary>
		[Get("/v1.0/front_end_categories/tag_dimension/resources")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetCustomResList([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")] string tagId, [Query("words")] string words, [Query("page")] int page, [Query("size")] int size);

		/// <summary>
		/// 获取资源列表
		/// </summary>
		[Get("/v1.0/front_end_categories/resources")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryList([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")]string tagId, [Query("words")]string words, [Query("page")]int page, [Query("size")]int size, [Query("sorts")]string sorts, [Query("custom_tag_name")] string style);

		/// <summary>
		/// 获取资源列表(文案)
		/// </summary>
		[Get("/v1.0/front_end_categories/resources")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyListNew([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")]string tagId, [Query("words")]string words, [Query("page")]int page, [Query("size")]int size, [Query("sorts")]string sorts, [Query("projectid")] int id);

		/// <summary>
		/// 查询项目使用tag标签
		/// </summary>
		[Get("/v1.0/tag_dimension_id/dynamic/list")]
		IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea([Query("group_code")]string groupCode, [Query("area")]string area);

		/// <summary>
		/// 查询项目使用tag标签
		/// </summary>
		[Get("/v1.0/tag_dimension_id/dynamic/list")]
		IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId([Query("project_guid")]string projectId);

		/// <summary>
		/// 获取资源下载URL
		/// </summary>
		[Get("/v1.0/online_opuses/{resource_id}/download_info")]
		IObservable<FrontCategoryResUrl> GetResDownLoadUrl([Path("resource_id")]string resId, [Query("spec_category")]string category, [Query("spec_platform")]string platform);


		/// <summary>
		/// 获取前台资源下载URL
		/// </summary>
		[Get("/v1.0/front_end_categories/resources/{resource_id}/download_info")]
		IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform);

		/// <summary>
		/// 获取前台资源详情
		/// </summary>
		[Get("/v1.0/front_end_categories/resources/{resource_id}")]
		IObservable<FrontCategoryResItem> GetFrontCategoryResInfo([Path("resource_id")]string resId);

		/// <summary>
		/// 获取云端资源详情
		/// </summary>
		[Get("/v1.0/online_opuses/{resource_id}")]
		IObservable<FrontCategoryResItem> GetResDetail([Path("resource_id")] string resId);

		/// <summary>
		/// 获取关联资源列表
		/// </summary>
		[Get("/v1.0/front_end_categories/resources/{resource_id}/relation_resources")]
		IObservable<List<FrontCategoryResItem>> GetRelationList([Path("resource_id")]string resId, [Query("format_type")]string formatType);

		/// <summary>
		/// 查询云端资源详情
		/// </summary>
		[Get("/v1.0/online_opuses/actions/query")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId, [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);

		/// <summary>
		/// 获取个人资源列表
		/// </summary>
		[System.Obsolete]
		[Get("/v1.0/front_end_categories/user_resources")]
		IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalCategoryList([Query("creator_id")] string creatorId, [Query("project_id")] string projectId, [Query("page")] int page, [Query("size")] int size);
	}
}
