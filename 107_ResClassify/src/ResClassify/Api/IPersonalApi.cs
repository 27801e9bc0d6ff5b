using System.Collections.Generic;
using Retrofit;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using static ResClassify.PersonalRepBean;

namespace ResClassify.Api
{
    public interface IPersonalApi
    {
        /// <summary>
        /// 新建个人资源库节点
        /// </summary>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_catalogs")]
        IObservable<PersonalRepNodeInfo> CreatePersonalRepNode([Body] PersonalRepCreateRequest request);

        /// <summary>
        /// 获取个人资源类型目录树
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/user_store_catalogs")]
        IObservable<List<PersonalRepNodeInfo>> GetPersonalRepNodeList();

        /// <summary>
        /// 重命名个人资源库节点
        /// </summary>
        /// <param name="nodeId">个人资源库节点id</param>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_catalogs/{catalog_id}/name")]
        IObservable<string> RenamePersonalRepNode([Path("catalog_id")] string nodeId, [Body] PersonalRepCreateRequest request);

        /// <summary>
        /// 删除个人资源库节点
        /// </summary>
        /// <param name="nodeId">个人资源库节点id</param>
        /// <returns></returns>
        [Delete("/v1.0/user_store_catalogs/{catalog_id}")]
        IObservable<string> DelPersonalRepNode([Path("catalog_id")] string nodeId);

        /// <summary>
        /// 获取个人资源可上传信息
        /// </summary>
        /// <param name="formatType">文件类型(文件后缀)</param>
        /// <param name="resId">id(重传才用)</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_resources/upload_info")]
        IObservable<PersonalResUploadInfo> GetPersonalResUploadInfo([Query("format_type")] string formatType, [Query("resource_id")] string resId);

        /// <summary>
        /// 新建资源
        /// </summary>
        /// <param name="nodeId">个人资源库节点id</param>
        /// <param name="request">[Body] 请求实体</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<PersonalResCreateResponse> CreatePersonalRes([Path("catalog_id")] string nodeId, [Body] PersonalResCreateRequest request);

        /// <summary>
        /// 获取当前用户在个人资源库节点下的资源列表
        /// </summary>
        /// <param name="nodeId">个人资源库节点id</param>
        /// <param name="page">页码</param>
        /// <param name="size">每页条数（0为不分页）</param>
        /// <param name="sort">排序方式：format_type,create_time:desc,title:asc</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<BaseEntry<PersonalResListResponse>> GetPersonalResList([Path("catalog_id")] string nodeId, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort);

        /// <summary>
        /// 重命名个人资源库资源
        /// </summary>
        /// <param name="resId">个人资源库资源ID</param>
        /// <param name="request">请求体</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/title")]
        IObservable<string> RenamePersonalRes([Path("resource_id")] string resId, [Body] PersonalResRenameRequest request);

        /// <summary>
        /// 更新个人资源
        /// </summary>
        /// <param name="resId">个人资源ID</param>
        /// <param name="request">请求体</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/info")]
        IObservable<string> UpdatePersonalResInfo([Path("resource_id")] string resId, [Body] PersonalResUpdateInfoRequest request);

        /// <summary>
        /// 获取资源下载地址(AB资源皆为私有)
        /// </summary>
        /// <param name="resId">个人、公共、学校库资源ID</param>
        /// <param name="uid">用户ID（查看公共库资源需要）</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_resources/{resource_id}/download_info")]
        IObservable<PersonalResUrlResponse> GetPersonalResUrl([Path("resource_id")] string resId, [Query("uid")] string uid);

        /// <summary>
        /// 移动资源至另一个节点中
        /// </summary>
        /// <param name="resId">个人资源库资源ID</param>
        /// <param name="request">请求体</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/catalog")]
        IObservable<string> MovePersonalRes([Path("resource_id")] string resId, [Body] PersonalResMoveRequest request);

        /// <summary>
        /// 删除个人资源库资源
        /// </summary>
        /// <param name="resId">个人资源库资源ID</param>
        /// <returns></returns>
        [Delete("/v1.0/user_store_resources/{resource_id}")]
        IObservable<string> DelPersonalRes([Path("resource_id")] string resId);
        
        /// <summary>
        /// 申请至权威资源库
        /// </summary>
        /// <param name="resId">个人资源库资源ID</param>
        /// <param name="request">请求体</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_resources/{resource_id}/public_store_resources")]
        IObservable<PersonalResApplyResResponse> ApplyPersonalRes([Path("resource_id")] string resId, [Body] PersonalResApplyResRequest request);

        /// <summary>
        /// 查询AB资源上传状态
        /// </summary>
        /// <param name="resId">资源ID</param>
        /// <returns></returns>
        [Get("/v1.0/vr_translating/{resource_id}/status")]
        IObservable<TransUploadResult> GetAbUploadStatus([Path("resource_id")] string resId);
        
        #region 添加个人库资源下载

        /// <summary>
        /// 收藏指定个人资源库资源
        /// </summary>
        /// <param name="resId">个人资源库资源ID</param>
        /// <param name="request">请求实体</param>
        [Post("/v1.0/user_store_resources/collect/resource/{resource_id}")]
        IObservable<PersonalResCollectResponse> CollectPersonalRes([Path("resource_id")] string resId, [Body] PersonalResCollectRequest request);

        /// <summary>
        /// 批量收藏个人资源库资源
        /// </summary>
        /// <param name="request">请求实体</param>
        [Post("/v1.0/user_store_resources/collect/resources")]
        IObservable<string> CollectRepPersonalRes([Body] PersonalResCollectRequest request);
        
        #endregion
        
        /// <summary>
        /// 获取个人资源可上传信息
        /// </summary>
        /// <param name="resId">资源id</param>
        /// <returns></returns>
        [Get("/v1.0/general/resource_upload_info")]
        IObservable<UpLoadInfoItem> GetResUploadInfo([Query("resource_id")] string resId);
    }
}
