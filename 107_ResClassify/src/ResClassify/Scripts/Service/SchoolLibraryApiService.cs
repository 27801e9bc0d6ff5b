/*
 * Implements the school library API interface by passing each method's arguments, in declared
 * order, to the inherited SendRequest with the expected response type, and returning the
 * observable it yields. The parameter attributes mark each argument as a query value, a path
 * segment or a request body. Awake publishes the instance through a static field before the base
 * setup runs, and callers reach the service through that field.
 */
using System.Collections.Generic;
using ResClassify.Api;
using static ResClassify.AuthorityRepBean;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service {
    public class SchoolLibraryApiService : ResClassifyBaseService<ISchoolLibraryApi>, ISchoolLibraryApi
    {
        
        /// <summary>
        /// Static handle that every Awake overwrites, so with several instances the last one to
        /// wake wins; it is null until the first Awake runs.
        /// </summary>
        public static SchoolLibraryApiService Instance;

        void Awake () {
            // Set before base.Awake, so the handle is already assigned while the base setup runs.
            Instance = this;
            
            base.Awake();
        }

        // 学校资源库创建资源
        public IObservable<AuthorityResResponseBean> CreateSchoolLibResInfo([Body] AuthorityUpLoadRequestBean authorityUpLoadRequestBean) {
            return SendRequest<AuthorityResResponseBean>(authorityUpLoadRequestBean);
        }
    
        // 获取教育版本信息
        public IObservable<List<EduCategoryInfo>> GeEduCategory([Query ("parent_path")] string parentCode) {
            return SendRequest<List<EduCategoryInfo>>(parentCode);
        }
    
        // 获取学案，作业类型
        public IObservable<List<CategoryInfo>> GeEduFolderCategory () {
            return SendRequest<List<CategoryInfo>>();
        }
    
        // 获取学校信息
        public IObservable<SchoolInfo> GetSchoolInfo([Path ("user_id")] string userId) {
            return SendRequest<SchoolInfo>(userId);
        }
    
        // 获取学校资源库首页数据分类信息，以及子类信息
        public IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories ([Query ("parent_path")] string parentPath) {
            return SendRequest<List<SchoolLibraryCategoriesItem>>(parentPath);
        }
    
        // 学校资源库资源列表 
        public IObservable<BaseEntry<FrontCategoryResItem>> GetSchoolLibraryResList(
            [Query ("school_id")] string schoolId, 
            [Query ("type")] string type, 
            [Query ("page")] string page, 
            [Query ("size")] string size, 
            [Query ("words")] string words, 
            [Query ("pattern_path")] string patternPath) {
            // All six values are strings here, including page and size, and they are passed in the
            // same order as the parameters are declared.
            return SendRequest<BaseEntry<FrontCategoryResItem>>(schoolId,type,page,size,words,patternPath);
        }
    
        // 学校资源库创建资源 获取资源id和上传信息
        public IObservable<AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo([Query ("school_id")] string schoolId, [Query ("format_type")] string formatType) {
            return SendRequest<AuthorityUpLoadInfo>(schoolId,formatType);
        }
    
        // 校本资源审核列表 
        public IObservable<BaseEntry<AuthorityRepResInfo>> GetSchoolResSubmitList(
            [Query ("page")] int page, 
            [Query ("size")] int size, 
            [Query ("school_id")] string schoolId, 
            [Query ("resource_type")] string resourceType, 
            [Query ("audit_status")] int auditStatus) {
            // Unlike the resource list call, page, size and audit status are ints here; the
            // argument order still follows the declaration.
            return SendRequest<BaseEntry<AuthorityRepResInfo>>(page,size,schoolId,resourceType,auditStatus);
        }
    
        // 获取用户的学校列表
        public IObservable<List<OrganizationItem>> GetUserOrganizationList () {
            return SendRequest<List<OrganizationItem>>();
        }
    
        // 获取用户的学校
        public IObservable<SchoolItem> GetUserSchool([Path ("user_id")] string userId) {
            return SendRequest<SchoolItem>(userId);
        }
    
        // 搜索学校资源库资源列表 
        public IObservable<BaseEntry<AuthorityRepResInfo>> SearchAuthorityRepRes(
            [Query ("words")] string words, 
            [Query ("page")] long page, 
            [Query ("size")] long size, 
            [Query ("school_id")] string schoolId, 
            [Query ("type")] string type, 
            [Query ("pattern_path")] string category, 
            [Query ("all_resource_store")] string isAll) {
            // The category argument is sent under the pattern_path key and isAll under
            // all_resource_store; page and size are longs.
            return SendRequest<BaseEntry<AuthorityRepResInfo>>(words,page,size,schoolId,type,category,isAll);
        }
        
        // 资源共享到资源库
        public IObservable<string> ShareResToRep([Path ("resource_id")] string resId, [Body] ShareResInfo resInfo){
            // The path value comes first and the body second, matching the parameter order.
            return SendRequest<string>(resId, resInfo);
        }
    }
}
