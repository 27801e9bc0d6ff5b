/*
 * Unity component that exposes the business-server endpoints declared by IBusinessServerApi as
 * UniRx observables and keeps a static handle to itself. On Awake it registers Instance, runs the
 * base setup, points baseUrl at the server host from ResInfoConfig and creates a DefalutConvert
 * converter. Every endpoint method passes its own arguments to the inherited SendRequest, in the
 * order they are declared, and casts the result to the typed observable. It swaps in its own
 * BusinessServiceHttpImpl as the BestHttp backend. SchoolLibraryApiService and UpdateLogLawService
 * reuse the same setup through InitBaseUrl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Retrofit.HttpImpl;
using UnityEngine.Networking;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using Object = UnityEngine.Object;
using PririNia.RestClient.Adapter;
using PririNia.CS;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;
using PririNia.RestClient.HttpEngine;
using PririNia.QUANONEXHttpClient.Bean;
using static PririNia.QUANONEXHttpClient.ThemePackBean;
using PririNia.QUANONEXHttpClient.Catagory;
using System.Collections.Concurrent;
using static PririNia.QUANONEXHttpClient.PersonalRepBean;
using static PririNia.QUANONEXHttpClient.AuthorityRepBean;
using PririNia.QUANONEXHttpClient.AuthorityRep;

namespace PririNia.RestClient.RxApi
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// BusinessServerAPi类
    /// 读取resinfo中的serverHost作为baseUrl
    /// 当前域名的变化主要在resinfo中进行变化
    /// </summary>
    public class RxBusinessServerAdapter : ApiRestAdapter, IBusinessServerApi
    {
        /// <summary>
        /// This backend is what SetHttpImpl returns for BestHttp in this class and its subclasses,
        /// instead of the base class's private BestHttpImpl.
        /// </summary>
        BusinessServiceHttpImpl bestHttpImpl = new BusinessServiceHttpImpl();

        /// <summary>
        /// Assigned in Awake; with several components of this class in a scene, it holds whichever
        /// woke last.
        /// </summary>
        public static RxBusinessServerAdapter Instance;

        /// <summary>
        /// Created in InitBaseUrl, so it stays null until the component has woken.
        /// </summary>
        public Converter convert;

        protected override HttpImplement SetHttpImpl()
        {
            switch (httpEngineImpl)
            {
                case HttpEngineImpl.BestHttp:
                    return bestHttpImpl;
                case HttpEngineImpl.UnityWebRequest:
                    return unityWebRequestImpl;
                default:
                    // As in the base class, an unknown engine yields no backend.
                    return null;
            }
        }

      
        private void Awake()
        {
            // Assigned before the base setup runs.
            Instance = this;

            InitBaseUrl();
        }

        /// <summary>
        /// Protected so subclasses whose own Awake replaces this one can still get the same base
        /// URL and converter setup.
        /// </summary>
        protected void InitBaseUrl()
        {
            base.Awake();

            // Runs after base.Awake, so the server host replaces any baseUrl written during the
            // base setup.
            SetBaseUrl();

            convert = new DefalutConvert();
        }


        private void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IBusinessServerApi);
        }

        public IObservable<UpLoadInfo> GetCopyMapUpLoadInfo(string copyMapId)
        {
            // In every endpoint here, if SendRequest returns anything other than an IObservable of
            // the requested type, the as-cast turns it into null.
            return SendRequest<UpLoadInfo>(copyMapId) as IObservable<UpLoadInfo>;
        }

        //创建我的主题包子节点
        public IObservable<ThemePackNodeInfo> CreateThemePackNode(ThemePackCreateRequest request)
        {
            return SendRequest<ThemePackNodeInfo>(request) as IObservable<ThemePackNodeInfo>;
        }

        //重命名我的主题包子节点
        public IObservable<string> RenameThemePackNode(string themePackNodeId,ThemePackCreateRequest request)
        {
            // The node id comes first and the request body second, matching the parameter order;
            // swapping them changes what SendRequest receives.
            return SendRequest<string>(themePackNodeId, request) as IObservable<string>;
        }

        //删除我的主题包子节点
        public IObservable<string> DelThemePackNode(string themePackNodeId)
        {
            // A plain string is requested as the result type for this and the other rename, delete
            // and add calls.
            return SendRequest<string>(themePackNodeId) as IObservable<string>;
        }

        //获取我的主题包节点列表
        public IObservable<List<ThemePackNodeInfo>> GetThemePackNodeList()
        {
            // No arguments are passed, so the request carries only what the declared API method
            // itself defines.
            return SendRequest<List<ThemePackNodeInfo>>() as IObservable<List<ThemePackNodeInfo>>;
        }

        //更改我的主题包节点的置顶状态
        public IObservable<string> StickThemePackNode(string themePackNodeId,ThemePackStickRequest request)
        {
            return SendRequest<string>(themePackNodeId,request) as IObservable<string>;
        }

        //向我的主题包节点添加我的资源
        public IObservable<string> AddThemePackResources(ThemePackAddResRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }


        //添加资源到我的主题包收藏夹
        public IObservable<string> CollectThemePackResources(ThemePackCollectResRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        //删除资源到我的主题包节点
        public IObservable<string> DelThemePackResources(string themePackNodeId, string resId)
        {
            // Both ids are passed in this order, node id first and then resource id.
            return SendRequest<string>(themePackNodeId,resId) as IObservable<string>;
        }

        //获取我的主题包节点资源列表
        public IObservable<BusinessEntry<ThemePackResListResponse>> GetThemePackResList(string themePackNodeId, string words, long page, long size, string sort)
        {
            // Five arguments go through in declaration order: node id, search words, page, size
            // and sort.
            return SendRequest<BusinessEntry<ThemePackResListResponse>>(themePackNodeId, words,page,size, sort) as IObservable<BusinessEntry<ThemePackResListResponse>>;
        }

        //更改节点图标
        public IObservable<string> ChangeThemePackIcon(ThemePackChangeIconRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        //验证是否已添加到我的主题包
        public IObservable<List<ThemePackCheckResResponse>> ThemeResCheckAdded(string themePackNodeId, ThemePackCheckResRequest request)
        {
            // Returns a list of check results, one list per request.
            return SendRequest<List<ThemePackCheckResResponse>>(themePackNodeId,request) as IObservable<List<ThemePackCheckResResponse>>;
        }

        //获取“我的资源夹”全部资源
        public IObservable<List<string>> ThemeResGetAllResInfo(string themePackNodeId)
        {
            return SendRequest<List<string>>(themePackNodeId) as IObservable<List<string>>;
        }

        //创建个人资源节点
        public IObservable<PersonalRepNodeInfo> CreatePersonalRepNode(PersonalRepCreateRequest request)
        {
            return SendRequest<PersonalRepNodeInfo>(request) as IObservable<PersonalRepNodeInfo>;
        }

        //获取个人资源节点列表
        public IObservable<List<PersonalRepNodeInfo>> GetPersonalRepNodeList()
        {
            return SendRequest<List<PersonalRepNodeInfo>>() as IObservable<List<PersonalRepNodeInfo>>;
        }

        //重命名个人资源节点
        public IObservable<string> RenamePersonalRepNode(string nodeId, PersonalRepCreateRequest request)
        {
            return SendRequest<string>(nodeId, request) as IObservable<string>;
        }

        //删除个人资源节点
        public IObservable<string> DelPersonalRepNode(string nodeId)
        {
            return SendRequest<string>(nodeId) as IObservable<string>;
        }

        //获取新资源的上传摘要
        public IObservable<PersonalResUploadInfo> GetPersonalResUploadInfo(string formatType,string resId=null)
        {
            // resId defaults to null when callers omit it, and that null is still passed to
            // SendRequest as the second argument.
            return SendRequest<PersonalResUploadInfo>(formatType,resId) as IObservable<PersonalResUploadInfo>;
        }

        //创建个人资源
        public IObservable<PersonalResCreateResponse> CreatePersonalRes(string nodeId,PersonalResCreateRequest request)
        {
            return SendRequest<PersonalResCreateResponse>(nodeId,request) as IObservable<PersonalResCreateResponse>;
        }

        //获取个人资源列表
        public IObservable<BusinessEntry<PersonalResListResponse>> GetPersonalResList(string nodeId, long page, long size, string sort = null)
        {
            // sort defaults to null and is passed along as the fourth argument after node id, page
            // and size.
            return SendRequest<BusinessEntry<PersonalResListResponse>>(nodeId,page,size,sort) as IObservable<BusinessEntry<PersonalResListResponse>>;
        }

        //个人资源重命名
        public IObservable<string> RenamePersonalRes(string resId, PersonalResRenameRequest request)
        {

            return SendRequest<string>(resId, request) as IObservable<string>;
        }

        //获取个人资源链接
        public IObservable<PersonalResUrlResponse> GetPersonalResUrl(string resId, string uid)
        {
            // The resource id comes first and the user id second.
            return SendRequest<PersonalResUrlResponse>(resId,uid) as IObservable<PersonalResUrlResponse>;
        }

        //移动个人资源
        public IObservable<string> MovePersonalRes(string resId, PersonalResMoveRequest request)
        {
            return SendRequest<string>(resId,request) as IObservable<string>;
        }

        //删除个人资源
        public IObservable<string> DelPersonalRes(string resId)
        {
            return SendRequest<string>(resId) as IObservable<string>;
        }

        //发布个人资源
        public IObservable<PersonalResApplyResResponse> ApplyPersonalRes(string resId, PersonalResApplyResRequest request)
        {
            return SendRequest<PersonalResApplyResResponse>(resId,request) as IObservable<PersonalResApplyResResponse>;
        }

        //获取学校上传的ab包
        public IObservable<TransUploadResult> GetAbUploadStatus(string resId)
        {
            return SendRequest<TransUploadResult>(resId) as IObservable<TransUploadResult>;
        }

        //获取学校和角色信息
        public IObservable<SchoolInfo> GetSchoolInfo(string userId)
        {

            // A single user id selects the school and role information.
            return SendRequest<SchoolInfo>(userId) as IObservable<SchoolInfo>;
        }

        //公教目录系列获取子系列
        public IObservable<List<EduCategoryInfo>> GeEduCategory(string parentCode)
        {
            // The parent code selects which level of the category tree is returned.
            return SendRequest<List<EduCategoryInfo>>(parentCode) as IObservable<List<EduCategoryInfo>>;
        }

        //公教目录获取子目录
        public IObservable<List<CategoryInfo>> GeEduFolderCategory()
        {
            return SendRequest<List<CategoryInfo>>() as IObservable<List<CategoryInfo>>;
        }

        //1.1.1.3	个人资源分享到资源库
        public IObservable<string> ShareResToRep(string resId, ShareResInfo resInfo)
        {
            return SendRequest<string>(resId,resInfo) as IObservable<string>;
        }

        //1.1.1.13	资源库搜索资源
        public IObservable<BusinessEntry<AuthorityRepResInfo>> SearchAuthorityRepRes(string words, long page,long size,string schoolId, string type,string category, string isAll)
        {
            // Seven arguments in this order: words, page, size, school id, type, category and the
            // isAll flag, which is a string rather than a bool.
            return SendRequest<BusinessEntry<AuthorityRepResInfo>>(words,page,size,schoolId, type, category, isAll) as IObservable<BusinessEntry<AuthorityRepResInfo>>;
        }

        //1.1.1.7	收藏资源库资源到个人资源库
        public IObservable<string> CollectRepPersonalRes(PersonalResCollectRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        //1.1.1.9	资源通用批量获取资源信息
        public IObservable<List<GeneralResItem>> GeneralGetResInfos(string ids)
        {
            // Several ids travel in a single string rather than as a list.
            return SendRequest<List<GeneralResItem>>(ids) as IObservable<List<GeneralResItem>>;
        }

        //1.1.1.14	学校资源审核列表
        public IObservable<BusinessEntry<AuthorityRepResInfo>> GetSchoolResSubmitList(int page, int size,string schoolId, string type, int status)
        {
            // Unlike the other paged calls, page, size and status are int here rather than long.
            return SendRequest<BusinessEntry<AuthorityRepResInfo>>(page, size,schoolId, type,  status) as IObservable<BusinessEntry<AuthorityRepResInfo>>;
        }

        //1.1.1.15.2	分享编辑器资源到资源库
        public IObservable<string> ShareCopymapToRep(string resId, ShareResInfo resInfo)
        {
            return SendRequest<string>(resId,resInfo) as IObservable<string>;
        }

        //发布资源，管理员获取公开库需要上传的ab包
        public IObservable<AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo(string schoolId, string formatType)
        {
            // The school id comes first and the format type second.
            return SendRequest<AuthorityUpLoadInfo>(schoolId, formatType) as IObservable<AuthorityUpLoadInfo>;
        }

        //1.1.1.3	新建资源
        public IObservable<AuthorityResResponseBean> CreateSchoolLibResInfo([Body]AuthorityUpLoadRequestBean authorityUpLoadRequestBean)
        {
            // The request bean is the only argument.
            return SendRequest<AuthorityResResponseBean>(authorityUpLoadRequestBean) as IObservable<AuthorityResResponseBean>;
        }

        //修改公开个人资源的资源属性
        public IObservable<string> UpdatePersonalResInfo(string resId, PersonalResUpdateInfoRequest request)
        {
            return SendRequest<string>(resId, request) as IObservable<string>;
        }

        //公开库资源添加到个人资源库
        public IObservable<PersonalResCollectResponse> CollectPersonalRes(string resId, PersonalResCollectRequest request)
        {
            // The resource id comes first, followed by the request body.
            return SendRequest<PersonalResCollectResponse>(resId, request) as IObservable<PersonalResCollectResponse>;
        }

        //获取个人资源资源信息
        public IObservable<PersonalResListResponse> GetPersonalResInfo(string resId)
        {
            return SendRequest<PersonalResListResponse>(resId) as IObservable<PersonalResListResponse>;
        }
    }
}
