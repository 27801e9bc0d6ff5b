using System.Collections.Generic;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using static ResClassify.AuthorityRepBean;

namespace ResClassify.Api
{
    /// <summary>
    /// Some calls here share an endpoint but parse different types. GetUserSchool and GetSchoolInfo
    /// both read school_info, into SchoolItem and SchoolInfo. GetSchoolLibraryCategories and
    /// GeEduCategory both read resource/categories. GetSchoolLibraryResList and
    /// SearchAuthorityRepRes both read actions/query. The first sends page and size as strings and
    /// yields FrontCategoryResItem. The second sends them as long, adds all_resource_store, and
    /// yields AuthorityRepResInfo. Changing one of a pair does not change its twin. Nested types
    /// come from the static import of AuthorityRepBean.
    /// </summary>
    public interface ISchoolLibraryApi
    {
        /// <summary>
        /// This path lies outside the school_library prefix and takes no user id, unlike
        /// GetUserSchool.
        /// </summary>
        [Get("/v1.0/user/organization/dynamic/list")]
        IObservable<List<OrganizationItem>> GetUserOrganizationList();

        /// <summary>
        /// 获取学校库分类信息
        /// </summary>
        /// <param name="parentPath">上级分类编码</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/categories")]
        IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories([Query("parent_path")] string parentPath);

        /// <summary>
        /// 用户当前学校信息
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/user/{user_id}/school_info")]
        IObservable<SchoolItem> GetUserSchool([Path("user_id")]string userId);

        /// <summary>
        /// 资源查询（管理员模式、用户模式使用）
        /// </summary>
        /// <param name="schoolId">学校id（非必填）（查询当前学校资源时使用）</param>
        /// <param name="type">资源类型（非必填）（文件夹传folder（4种），非文件夹传resource（14种））</param>
        /// <param name="page">当前页</param>
        /// <param name="size">每页条数</param>
        /// <param name="words">搜索词（非必填）</param>
        /// <param name="patternPath">资源分类（非必填，patten_path模糊匹配）</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/actions/query")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetSchoolLibraryResList([Query("school_id")] string schoolId, [Query("type")] string type, [Query("page")] string page, [Query("size")] string size, [Query("words")] string words, [Query("pattern_path")] string patternPath);

        /// <summary>
        /// 用户当前学校信息
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/user/{user_id}/school_info")]
        IObservable<SchoolInfo> GetSchoolInfo([Path("user_id")] string userId);

        /// <summary>
        /// 获取学校资源分类信息
        /// </summary>
        /// <param name="parentCode">父分类(传+,最顶级)</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/categories")]
        IObservable<List<EduCategoryInfo>> GeEduCategory([Query("parent_path")] string parentCode);

        /// <summary>
        /// 获取学校资源分类信息
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/types")]
        IObservable<List<CategoryInfo>> GeEduFolderCategory();

        /// <summary>
        /// 分享资源至权威资源库
        /// </summary>
        /// <param name="resId">资源id</param>
        /// <param name="resInfo">分享资源信息</param>
        /// <returns></returns>
        [Post("/v1.0/school_library/resource/{resource_id}/sharing")]
        IObservable<string> ShareResToRep([Path("resource_id")] string resId, [Body] ShareResInfo resInfo);

        /// <summary>
        /// 获取学校资源投稿列表
        /// </summary>
        /// <param name="page">查看页数</param>
        /// <param name="size">每页条数</param>
        /// <param name="schoolId">学校id</param>
        /// <param name="resourceType">资源类型（folder、resource）</param>
        /// <param name="auditStatus">审核状态（0待审核、1审核通过、2审核不通过）</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/audit_infos")]
        IObservable<BaseEntry<AuthorityRepResInfo>> GetSchoolResSubmitList([Query("page")] int page, [Query("size")] int size, [Query("school_id")] string schoolId, [Query("resource_type")] string resourceType, [Query("audit_status")] int auditStatus);

        /// <summary>
        /// 资源查询（学校资源库（不含完整学校库资源）／权威资源库（管理员））
        /// </summary>
        /// <param name="words">搜索词（非必填）</param>
        /// <param name="page">当前页</param>
        /// <param name="size">每页条数</param>
        /// <param name="schoolId">学校id（非必填）（查询学校库资源，可传指定学校id）</param>
        /// <param name="type">资源类型（非必填）（文件夹传folder（4种），非文件夹传resource（14种））</param>
        /// <param name="category">资源分类（非必填，patten_path模糊匹配）</param>
        /// <param name="isAll">是否查询从属资源（非必填，传true时，资源不进行过滤）</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/resource/actions/query")]
        IObservable<BaseEntry<AuthorityRepResInfo>> SearchAuthorityRepRes([Query("words")] string words, [Query("page")] long page, [Query("size")] long size, [Query("school_id")] string schoolId, [Query("type")] string type, [Query("pattern_path")] string category, [Query("all_resource_store")] string isAll);

        /// <summary>
        /// 资源上传接口
        /// </summary>
        /// <param name="schoolId">学校id</param>
        /// <param name="formatType">文件类型</param>
        /// <returns></returns>
        [Get("/v1.0/school_library/upload_info")]
        IObservable<AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo([Query("school_id")] string schoolId, [Query("format_type")] string formatType);

        /// <summary>
        /// 创建资源
        /// </summary>
        /// <param name="authorityUpLoadRequestBean"></param>
        [Post("/v1.0/school_library/upload_resources")]
        IObservable<AuthorityResResponseBean> CreateSchoolLibResInfo([Body] AuthorityUpLoadRequestBean authorityUpLoadRequestBean);
    }
}
