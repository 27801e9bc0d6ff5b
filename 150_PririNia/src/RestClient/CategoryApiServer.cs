/*
 * Client for category and asset-search endpoints, built on the inherited ApiRestAdapter. Awake
 * publishes the component through the static Instance and then runs the base setup. Each public
 * method passes its callback and all of its arguments, in parameter order, to the inherited
 * SendRequest. GetInterfaceType returns ICategoryApi, the interface the adapter is tied to.
 */
using System;
using Retrofit;
using Retrofit.Parameters;
using UnityEngine;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.Service;
using ApiService = PririNia.RestClient.Service.ApiService;
using PririNia.QUANONEXHttpClient;


namespace PririNia.RestClient
{
    public class CategoryApiServer : ApiRestAdapter,ICategoryApi
    {

        public static CategoryApiServer Instance;

        private void Awake()
        {
            // A plain assignment, so if more than one of these components wakes, the last one
            // wins. Instance is set before base.Awake runs.
            Instance = this;
            base.Awake();
        }

        /// <summary>
        /// 分类接口
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="pattern_code"></param>
        public void GetCategories(Callback<BaseEntry<CategoryItem>> cb, string pattern_code)
        {
            SendRequest(cb, pattern_code);
        }


        /// <summary>
        /// 资源搜索接口
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="resType"></param>
        /// <param name="words"></param>
        /// <param name="category"></param>
        /// <param name="category_exclude"></param>
        /// <param name="include"></param>
        /// <param name="limit"></param>
        /// <param name="coverage"></param>
        /// <param name="prop"></param>
        /// <param name="orderby"></param>
        /// <param name="relation"></param>
        public void GetCategoryAssets(Callback<BaseEntry<CategoryAssetsItem>> cb,string resType, string words,  string category, string category_exclude, string include, string limit, string coverage,string prop,string orderby, string relation,string is_round,string round_scale,string source)
        {
            // Every filter is a string and is forwarded unchanged, in the same order as this
            // method's parameters, so that order must stay aligned with ICategoryApi.
            SendRequest(cb,resType,words,category,category_exclude,include,limit,coverage,prop,orderby,relation,is_round,round_scale,source);
        }

        /// <summary>
        /// 代理请求接口
        /// </summary>
        /// <returns></returns>
        protected override Type GetInterfaceType()
        {
            // Ties the adapter to ICategoryApi; the methods here take their request shapes from
            // that interface.
            return typeof(ICategoryApi);
        }
    }
}
