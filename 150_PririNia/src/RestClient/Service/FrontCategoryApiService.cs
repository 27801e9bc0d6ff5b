using System;
using System.Collections.Generic;
using PririNia.RestClient.RxApi;
using UniRx;
using PririNia.QUANONEXHttpClient.Catagory;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Bean;

namespace PririNia.RestClient.Service
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// Catalogue browsing, search and download service; Awake sets up the base URL without calling
    /// base.Awake.
    /// </summary>
    public class FrontCategoryApiService : RxBusinessServerAdapter,IFrontCategoryApi
    {

        public static FrontCategoryApiService Instance;

        private void Awake()
        {
            Instance = this;
            InitBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IFrontCategoryApi);
        }

        /// <summary>
        /// 获取前台类目列表
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(string dimensionId, string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId) as IObservable<List<FrontCategoryItem>>;
        }

        /// <summary>
        /// 获取前台类目对应资源列表
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <param name="tagId"></param>
        /// <param name="words"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sorts"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetCategoryCopyList(string dimensionId, string tagId, string words, int page, int size, string sorts)
        {
            // page and size are ints and are turned into text by the adapter; words may filter on
            // top of the category.
            return SendRequest<BusinessEntry<FrontCategoryResItem>>(dimensionId, tagId,words, page,size,sorts) as IObservable<BusinessEntry<FrontCategoryResItem>>;
        }

        /// <summary>
        /// 获取作者推荐前台类目列表
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IObservable<List<FrontCategoryItem>> GetSpecialRecommendations(string dimensionId, string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId) as IObservable<List<FrontCategoryItem>>;
        }

        /// <summary>
        /// 获取作者推荐前台类目对应资源列表
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <param name="tagId"></param>
        /// <param name="words"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sorts"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetSpecialRecommendationsList(string dimensionId, string tagId, string words, int page, int size, string sorts)
        {
            return SendRequest<BusinessEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts) as IObservable<BusinessEntry<FrontCategoryResItem>>;
        }

        /// <summary>
        /// 作者推荐资源下载获取下载地址
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResUrl> GetSpecialRecommendationsResourcesUrl(string resId, string category, string platform)
        {
            // category and platform choose which build of the resource the returned URL points to.
            return SendRequest<FrontCategoryResUrl>(resId, category, platform) as IObservable<FrontCategoryResUrl>;
        }


        /// <summary>
        /// 获取前台类目资源下载地址
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string resId, string category, string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId, category, platform) as IObservable<FrontCategoryResUrl>;
        }

        /// <summary>
        /// 获取单个资源信息类目列表横幅展示
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId) as IObservable<FrontCategoryResItem>;
        }

        /// <summary>
        /// 获取作者推荐单个资源信息类目列表横幅展示
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResItem> GetSpecialRecommendationsResInfo(string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId) as IObservable<FrontCategoryResItem>;
        }

        /// <summary>
        /// 关键字=孙悟空开关
        /// </summary>
        /// <param name="words"></param>
        /// <returns></returns>
        public IObservable<SandboxWordItem> GetSandboxWord(string words)
        {
            // Asks the server whether the given keyword turns on a special mode.
            return SendRequest<SandboxWordItem>(words) as IObservable<SandboxWordItem>;
        }
        /// <summary>
        /// 创作平台搜素标签获取
        /// </summary>
        /// <param name="groupCode"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea(string groupCode, string area)
        {
            // groupCode and area choose which set of search tags comes back.
            return SendRequest<List<FrontCategoryTagItem>>(groupCode,area) as IObservable<List<FrontCategoryTagItem>>;
        }

        /// <summary>
        /// 搜索详情页
        /// </summary>
        /// <param name="dimensionId"></param>
        /// <param name="tagId"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sorts"></param>
        /// <returns></returns>
        public IObservable<BusinessEntry<FrontCategoryResItem>> GetResSearchDetail(string dimensionId,string tagId,string words,int page,int size,string sorts)
        {
            // Same arguments as GetCategoryCopyList, but for the search detail page.
            return SendRequest<BusinessEntry<FrontCategoryResItem>>(dimensionId,tagId,words,page,size,sorts) as IObservable<BusinessEntry<FrontCategoryResItem>>;
        }

        /// <summary>
        /// 单个详情页资源信息 - 下载
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl(string resId,string category,string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId,category,platform) as IObservable<FrontCategoryResUrl>;
        }

        /// <summary>
        /// 详情页资源详情
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        public IObservable<FrontCategoryResItem> GetResDetail(string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId) as IObservable<FrontCategoryResItem>;
        }

        /// <summary>
        /// 详情页相关资源
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="formatType"></param>
        /// <returns></returns>
        public IObservable<List<FrontCategoryResItem>> GetRelationList(string resId, string formatType)
        {
            // formatType narrows the related results to resources of that format.
            return SendRequest<List<FrontCategoryResItem>>(resId,formatType) as IObservable<List<FrontCategoryResItem>>;
        }

    }
}
