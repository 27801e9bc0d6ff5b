/*
 * Wraps the personal material library endpoints as observables. They cover catalog nodes, the
 * resources inside them, favourites, applications, renames, moves, and upload and download
 * information for resource versions. Awake registers the static Instance and runs the base setup;
 * unlike the lobby and copy-map services, this class sets no base URL of its own. Each method
 * passes its arguments in declaration order to SendRequest and casts the result with as, so a
 * mismatched element type yields null rather than an error.
 */
using Retrofit.Converter;
using ResClassify.Api;
using Retrofit.Parameters;
using UnityEngine;
using UniRx;
using System.Collections.Generic;

namespace ResClassify.Scripts.Service
{
    public class PersonalApiService : ResClassifyBaseService<IPersonalApi>, IPersonalApi
    {
        public static PersonalApiService Instance;

        void Awake()
        {
            // Assigned before base.Awake runs; a second instance replaces the first.
            Instance = this;
            base.Awake();
        }

        /// <summary>
        /// 个人教材申请
        /// </summary>
        public IObservable<PersonalRepBean.PersonalResApplyResResponse> ApplyPersonalRes([Path("resource_id")] string resId, [Body] PersonalRepBean.PersonalResApplyResRequest request)
        {
            return SendRequest(resId, request) as IObservable<PersonalRepBean.PersonalResApplyResResponse>;
        }

        /// <summary>
        /// 个人教材收藏
        /// </summary>
        public IObservable<PersonalRepBean.PersonalResCollectResponse> CollectPersonalRes([Path("resource_id")] string resId, [Body] PersonalRepBean.PersonalResCollectRequest request)
        {
            // Targets one resource by its path id, while CollectRepPersonalRes below sends only a
            // body of the same request type.
            return SendRequest(resId, request) as IObservable<PersonalRepBean.PersonalResCollectResponse>;
        }

        public IObservable<string> CollectRepPersonalRes([Body]PersonalRepBean.PersonalResCollectRequest request)
        {
            return SendRequest(request) as IObservable<string>;
        }

        /// <summary>
        /// 创建个人素材库节点
        /// </summary>
        public IObservable<PersonalRepBean.PersonalRepNodeInfo> CreatePersonalRepNode([Body] PersonalRepBean.PersonalRepCreateRequest request)
        {
            // RenamePersonalRepNode reuses this request type and supplies the node id separately
            // in the path.
            return SendRequest(request) as IObservable<PersonalRepBean.PersonalRepNodeInfo>;
        }

        /// <summary>
        /// 新建个人资源
        /// </summary>
        public IObservable<PersonalRepBean.PersonalResCreateResponse> CreatePersonalRes([Path("catalog_id")] string nodeId, [Body] PersonalRepBean.PersonalResCreateRequest request)
        {
            // nodeId fills the catalog_id path slot, as in the other node methods.
            return SendRequest(nodeId, request) as IObservable<PersonalRepBean.PersonalResCreateResponse>;
        }

        /// <summary>
        /// 删除个人素材库节点
        /// </summary>
        public IObservable<string> DelPersonalRepNode([Path("catalog_id")] string nodeId)
        {
            return SendRequest(nodeId) as IObservable<string>;
        }

        /// <summary>
        /// 删除个人教材
        /// </summary>
        public IObservable<string> DelPersonalRes([Path("resource_id")] string resId)
        {
            return SendRequest(resId) as IObservable<string>;
        }

        /// <summary>
        /// 加工及上传过程查询
        /// </summary>
        public IObservable<PersonalRepBean.TransUploadResult> GetAbUploadStatus([Path("resource_id")] string resId)
        {
            return SendRequest(resId) as IObservable<PersonalRepBean.TransUploadResult>;
        }

        /// <summary>
        /// 获取个人素材库节点列表
        /// </summary>
        public IObservable<List<PersonalRepBean.PersonalRepNodeInfo>> GetPersonalRepNodeList()
        {
            // Unpaged: the whole node list arrives in a single list.
            return SendRequest() as IObservable<List<PersonalRepBean.PersonalRepNodeInfo>>;
        }

        /// <summary>
        /// 获取个人资源列表
        /// </summary>
        public IObservable<BaseEntry<PersonalRepBean.PersonalResListResponse>> GetPersonalResList([Path("catalog_id")] string nodeId, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort)
        {
            // page and size are longs here, while the lobby lists use ints and the copy-map list
            // uses strings.
            return SendRequest(nodeId, page, size, sort) as IObservable<BaseEntry<PersonalRepBean.PersonalResListResponse>>;
        }

        /// <summary>
        /// 获取上传信息 此次上传为创建申请资源版本的上传 格式类型（PROJECT、AB、STANDARDVIDEO、COMPRESSEDVIDEO）
        /// </summary>
        public IObservable<PersonalRepBean.PersonalResUploadInfo> GetPersonalResUploadInfo([Query("format_type")] string formatType, [Query("resource_id")] string resId = null)
        {
            // resId defaults to null and is still passed on, so SendRequest always receives two
            // arguments.
            return SendRequest(formatType, resId) as IObservable<PersonalRepBean.PersonalResUploadInfo>;
        }

        /// <summary>
        /// 个人教材版本下载
        /// </summary>
        public IObservable<PersonalRepBean.PersonalResUrlResponse> GetPersonalResUrl([Path("resource_id")] string resId, [Query("uid")] string uid)
        {
            // The resource id is a path value and uid goes in the query string, unlike the
            // copy-map download link, where both are path values.
            return SendRequest(resId, uid) as IObservable<PersonalRepBean.PersonalResUrlResponse>;
        }

        /// <summary>
        /// 教材资源库文件移动
        /// </summary>
        public IObservable<string> MovePersonalRes([Path("resource_id")] string resId, [Body] PersonalRepBean.PersonalResMoveRequest request)
        {
            // The resource is named in the path, and its destination travels in the body.
            return SendRequest(resId, request) as IObservable<string>;
        }

        /// <summary>
        /// 个人素材库节点重命名
        /// </summary>
        public IObservable<string> RenamePersonalRepNode([Path("catalog_id")] string nodeId, [Body] PersonalRepBean.PersonalRepCreateRequest request)
        {
            // Reuses the create request type as its body.
            return SendRequest(nodeId, request) as IObservable<string>;
        }

        /// <summary>
        /// 素材改名
        /// </summary>
        public IObservable<string> RenamePersonalRes([Path("resource_id")] string resId, [Body] PersonalRepBean.PersonalResRenameRequest request)
        {
            return SendRequest(resId, request) as IObservable<string>;
        }

        /// <summary>
        /// 修改个人教材资源基本信息
        /// </summary>
        public IObservable<string> UpdatePersonalResInfo([Path("resource_id")] string resId, [Body] PersonalRepBean.PersonalResUpdateInfoRequest request)
        {
            // The body type differs from the rename call above, although both target a resource by
            // its path id.
            return SendRequest(resId, request) as IObservable<string>;
        }

        /// <summary>
        /// 获取上传信息 此次上传为创建第一个资源版本的上传 格式类型（PROJECT、AB、STANDARDVIDEO、COMPRESSEDVIDEO）
        /// </summary>
        public IObservable<UpLoadInfoItem> GetResUploadInfo([Query("resource_id")] string resId)
        {
            // Returns UpLoadInfoItem, the same type as the copy-map upload-info call, rather than
            // PersonalResUploadInfo.
            return SendRequest(resId) as IObservable<UpLoadInfoItem>;
        }
    }
}
