using System.Collections.Generic;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using static ResClassify.ThemePackBean;

namespace ResClassify.Api
{
    /// <summary>
    /// Nodes are addressed under theme_packages/{theme_package_id}. Creating and renaming share
    /// ThemePackCreateRequest. Pinning and unpinning use one PUT, with the direction in the body,
    /// as do adding and cancelling resources. Removing a resource puts both ids in the path.
    /// ThemeResCheckAdded queries with POST so the resource list travels in the body.
    /// ThemeResGetAllResInfo returns bare id strings, not resource records. In GetThemePackResList,
    /// words comes before page and size, unlike the personal list, so positional callers must
    /// follow this order.
    /// </summary>
    public interface IThemeApi
    {
        /// <summary>
        /// 新建资源包节点
        /// </summary>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/theme_packages")]
        IObservable<ThemePackNodeInfo> CreateThemePackNode([Body] ThemePackCreateRequest request);

        /// <summary>
        /// 重命名资源包节点
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Put("/v1.0/theme_packages/{theme_package_id}/name")]
        IObservable<string> RenameThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackCreateRequest request);

        /// <summary>
        /// 删除资源包节点
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <returns></returns>
        [Delete("/v1.0/theme_packages/{theme_package_id}")]
        IObservable<string> DelThemePackNode([Path("theme_package_id")] string themePackNodeId);

        /// <summary>
        /// 获取目录树
        /// </summary>
        [Get("/v1.0/theme_packages")]
        IObservable<List<ThemePackNodeInfo>> GetThemePackNodeList();

        /// <summary>
        /// 资源包节点置顶/置顶取消
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Put("/v1.0/theme_packages/{theme_package_id}/sticky")]
        IObservable<string> StickThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackStickRequest request);

        /// <summary>
        /// 资源包节点添加资源/取消添加
        /// </summary>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/theme_packages/add/resources")]
        IObservable<string> AddThemePackResources([Body] ThemePackAddResRequest request);

        /// <summary>
        /// 资源包添加个人资源包 
        /// </summary>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/theme_packages/collect/resources")]
        IObservable<string> CollectThemePackResources([Body] ThemePackCollectResRequest request);

        /// <summary>
        /// 资源从资源包中移除
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <param name="resId">资源id</param>
        /// <returns></returns>
        [Delete("/v1.0/theme_packages/{theme_package_id}/resources/{resource_id}")]
        IObservable<string> DelThemePackResources([Path("theme_package_id")] string themePackNodeId, [Path("resource_id")] string resId);

        /// <summary>
        /// 获取资源包节点包含的资源列表
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <param name="page">页码</param>
        /// <param name="size">每页条数（0为不分页）</param>
        /// <param name="words">搜索关键词</param>
        /// <param name="sort">排序方式：format_type,create_time:desc,title:asc</param>
        /// <returns></returns>
        [Get("/v1.0/theme_packages/{theme_package_id}/resources")]
        IObservable<BaseEntry<ThemePackResListResponse>> GetThemePackResList([Path("theme_package_id")] string themePackNodeId, [Query("words")] string words, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort);

        /// <summary>
        /// 修改资源包各节点的封面预览图
        /// </summary>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Put("/v1.0/theme_packages/preview")]
        IObservable<string> ChangeThemePackIcon([Body] ThemePackChangeIconRequest request);

        /// <summary>
        /// 查询资源是否在资源包中
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/theme_packages/{theme_package_id}/check/resources")]
        IObservable<List<ThemePackCheckResResponse>> ThemeResCheckAdded([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackCheckResRequest request);

        /// <summary> 
        /// 获取资源包节点包含的资源id列表
        /// </summary>
        /// <param name="themePackNodeId">资源包节点id</param>
        /// <returns></returns>
        [Get("/v1.0/theme_packages/{theme_package_id}/resource_ids")]
        IObservable<List<string>> ThemeResGetAllResInfo([Path("theme_package_id")] string themePackNodeId);
    }
}
