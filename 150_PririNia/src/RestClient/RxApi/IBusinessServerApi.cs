/*
 * Declares the HTTP endpoints for theme packages, the personal store (catalogs and their
 * resources) and the school library, as attribute-annotated methods that a Retrofit-style client
 * turns into requests. Each method's verb attribute gives the relative route. Path arguments fill
 * the matching {placeholder}, Query arguments become query-string pairs and the Body argument is
 * sent as the request body. Replies come back as UniRx observables. Many changing calls yield only
 * a string, list calls return a plain List, and every call that takes page and size here returns a
 * BusinessEntry wrapper instead.
 */
using BestHTTP.Cookies;
using Retrofit.Parameters;
using UniRx;
using Retrofit.Methods;
using PririNia;
using PririNia.QUANONEXHttpClient;
using System.Collections.Generic;
using static PririNia.QUANONEXHttpClient.ThemePackBean;
using static PririNia.QUANONEXHttpClient.PersonalRepBean;
using static PririNia.QUANONEXHttpClient.AuthorityRepBean;
using PririNia.QUANONEXHttpClient.AuthorityRep;

namespace PririNia.RestClient.RxApi
{
    public interface IBusinessServerApi
    {
        /// <summary>
        /// Whatever the parameter name says, the value goes out as the ids query pair of a batch
        /// route, so it carries the general resource identifiers to look up.
        /// </summary>
        [Get("/v1.0/general/resources/_batch")]
        IObservable<List<GeneralResItem>> GeneralGetResInfos([Query("ids")] string themePackNodeId);

        [Post("/v1.0/theme_packages")]
        IObservable<ThemePackNodeInfo> CreateThemePackNode([Body] ThemePackCreateRequest request);

        /// <summary>
        /// Renaming reuses ThemePackCreateRequest as its body, so the new name travels in the same
        /// shape used at creation, while the package id sits in the route.
        /// </summary>
        [Put("/v1.0/theme_packages/{theme_package_id}/name")]
        IObservable<string> RenameThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackCreateRequest request);

        [Delete("/v1.0/theme_packages/{theme_package_id}")]
        IObservable<string> DelThemePackNode([Path("theme_package_id")] string themePackNodeId);

        [Get("/v1.0/theme_packages")]
        IObservable<List<ThemePackNodeInfo>> GetThemePackNodeList();

        [Put("/v1.0/theme_packages/{theme_package_id}/sticky")]
        IObservable<string> StickThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackStickRequest request);

        [Post("/v1.0/theme_packages/add/resources")]
        IObservable<string> AddThemePackResources([Body] ThemePackAddResRequest request);

        [Post("/v1.0/theme_packages/collect/resources")]
        IObservable<string> CollectThemePackResources([Body] ThemePackCollectResRequest request);

        /// <summary>
        /// Both ids are route segments and there is no body, so a call removes one resource from
        /// one package.
        /// </summary>
        [Delete("/v1.0/theme_packages/{theme_package_id}/resources/{resource_id}")]
        IObservable<string> DelThemePackResources([Path("theme_package_id")] string themePackNodeId, [Path("resource_id")] string resId);

        /// <summary>
        /// words, page, size and sorts go out as query pairs. page and size are long here, but int
        /// on the school-library submit list below.
        /// </summary>
        [Get("/v1.0/theme_packages/{theme_package_id}/resources")]
        IObservable<BusinessEntry<ThemePackResListResponse>> GetThemePackResList([Path("theme_package_id")] string themePackNodeId, [Query("words")] string words, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort);

        [Put("/v1.0/theme_packages/preview")]
        IObservable<string> ChangeThemePackIcon([Body] ThemePackChangeIconRequest request);

        [Post("/v1.0/theme_packages/{theme_package_id}/check/resources")]
        IObservable<List<ThemePackCheckResResponse>> ThemeResCheckAdded([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackCheckResRequest request);

        /// <summary>
        /// Returns bare id strings for the package rather than resource objects.
        /// </summary>
        [Get("/v1.0/theme_packages/{theme_package_id}/resource_ids")]
        IObservable<List<string>> ThemeResGetAllResInfo([Path("theme_package_id")] string themePackNodeId);

        /// <summary>
        /// The user_store_catalogs routes address catalogs by catalog_id, while the
        /// user_store_resources routes further down address single resources by resource_id alone.
        /// </summary>
        [Post("/v1.0/user_store_catalogs")]
        IObservable<PersonalRepNodeInfo> CreatePersonalRepNode([Body] PersonalRepCreateRequest request);

        [Get("/v1.0/user_store_catalogs")]
        IObservable<List<PersonalRepNodeInfo>> GetPersonalRepNodeList();

        [Put("/v1.0/user_store_catalogs/{catalog_id}/name")]
        IObservable<string> RenamePersonalRepNode([Path("catalog_id")] string nodeId, [Body] PersonalRepCreateRequest request);

        [Delete("/v1.0/user_store_catalogs/{catalog_id}")]
        IObservable<string> DelPersonalRepNode([Path("catalog_id")] string nodeId);

        /// <summary>
        /// Both values are query pairs and the route has no catalog id, so upload info depends only
        /// on format and resource.
        /// </summary>
        [Get("/v1.0/user_store_resources/upload_info")]
        IObservable<PersonalResUploadInfo> GetPersonalResUploadInfo([Query("format_type")] string formatType, [Query("resource_id")] string resId);

        [Post("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<PersonalResCreateResponse> CreatePersonalRes([Path("catalog_id")] string nodeId, [Body] PersonalResCreateRequest request);

        [Get("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<BusinessEntry<PersonalResListResponse>> GetPersonalResList([Path("catalog_id")] string nodeId, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort);

        [Put("/v1.0/user_store_resources/{resource_id}/title")]
        IObservable<string> RenamePersonalRes([Path("resource_id")] string resId, [Body] PersonalResRenameRequest request);

        [Put("/v1.0/user_store_resources/{resource_id}/info")]
        IObservable<string> UpdatePersonalResInfo([Path("resource_id")] string resId, [Body] PersonalResUpdateInfoRequest request);

        /// <summary>
        /// uid is a Query pair here, unlike ICopyMapApi.GetCopyMapDownLoadUrl, which writes uid
        /// into its route template.
        /// </summary>
        [Get("/v1.0/user_store_resources/{resource_id}/download_info")]
        IObservable<PersonalResUrlResponse> GetPersonalResUrl([Path("resource_id")] string resId, [Query("uid")] string uid);

        [Put("/v1.0/user_store_resources/{resource_id}/catalog")]
        IObservable<string> MovePersonalRes([Path("resource_id")] string resId, [Body] PersonalResMoveRequest request);

        [Delete("/v1.0/user_store_resources/{resource_id}")]
        IObservable<string> DelPersonalRes([Path("resource_id")] string resId);

        /// <summary>
        /// The route nests public_store_resources under one personal resource id, and the reply is
        /// a PersonalResApplyResResponse rather than a bare string.
        /// </summary>
        [Post("/v1.0/user_store_resources/{resource_id}/public_store_resources")]
        IObservable<PersonalResApplyResResponse> ApplyPersonalRes([Path("resource_id")] string resId, [Body] PersonalResApplyResRequest request);

        /// <summary>
        /// This status route lives under vr_translating, not user_store_resources, though it is
        /// also keyed by a resource id.
        /// </summary>
        [Get("/v1.0/vr_translating/{resource_id}/status")]
        IObservable<TransUploadResult> GetAbUploadStatus([Path("resource_id")] string resId);

        /// <summary>
        /// Takes one resource id in the route, whereas CollectRepPersonalRes below sends the same
        /// body type with no id in the route and returns only a string.
        /// </summary>
        [Post("/v1.0/user_store_resources/collect/resource/{resource_id}")]
        IObservable<PersonalResCollectResponse> CollectPersonalRes([Path("resource_id")] string resId, [Body] PersonalResCollectRequest request);

        [Post("/v1.0/user_store_resources/collect/resources")]
        IObservable<string> CollectRepPersonalRes([Body] PersonalResCollectRequest request);

        [Get("/v1.0/school_library/user/{user_id}/school_info")]
        IObservable<SchoolInfo> GetSchoolInfo([Path("user_id")] string userId);

        /// <summary>
        /// parentCode fills the parent_path query pair.
        /// </summary>
        [Get("/v1.0/school_library/resource/categories")]
        IObservable<List<EduCategoryInfo>> GeEduCategory([Query("parent_path")] string parentCode);

        [Get("/v1.0/school_library/resource/types")]
        IObservable<List<CategoryInfo>> GeEduFolderCategory();

        [Post("/v1.0/school_library/resource/{resource_id}/sharing")]
        IObservable<string> ShareResToRep([Path("resource_id")] string resId, [Body] ShareResInfo resInfo);

        /// <summary>
        /// auditStatus is a non-nullable int, so every call passes some value for it, and page and
        /// size are int here rather than long.
        /// </summary>
        [Get("/v1.0/school_library/resource/audit_infos")]
        IObservable<BusinessEntry<AuthorityRepResInfo>> GetSchoolResSubmitList([Query("page")] int page, [Query("size")] int size, [Query("school_id")] string schoolId, [Query("resource_type")] string resourceType, [Query("audit_status")] int auditStatus);

        /// <summary>
        /// category is sent as pattern_path and isAll as the all_resource_store pair, a string, so
        /// the caller supplies the flag's exact text.
        /// </summary>
        [Get("/v1.0/school_library/resource/actions/query")]
        IObservable<BusinessEntry<AuthorityRepResInfo>> SearchAuthorityRepRes([Query("words")] string words, [Query("page")] long page, [Query("size")] long size, [Query("school_id")] string schoolId, [Query("type")] string type, [Query("pattern_path")] string category, [Query("all_resource_store")] string isAll);

        /// <summary>
        /// Upload info for the school library is keyed by school_id and format_type, not by a
        /// resource id as in the personal store.
        /// </summary>
        [Get("/v1.0/school_library/upload_info")]
        IObservable<AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo([Query("school_id")] string schoolId, [Query("format_type")] string formatType);

        [Post("/v1.0/school_library/upload_resources")]
        IObservable<AuthorityResResponseBean> CreateSchoolLibResInfo([Body] AuthorityUpLoadRequestBean authorityUpLoadRequestBean);
    }
}
