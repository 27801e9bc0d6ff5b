/*
 * Unity component that exposes the chapter and category endpoints declared by IRxRestApi as UniRx
 * observables and keeps a static handle to itself. It keeps the inherited SetRestAPI and backend
 * choice. It reports IRxRestApi as its interface, and each method forwards its arguments unchanged
 * and in declared order to the inherited SendRequest.
 */
using PririNia.RestClient.Adapter;
using Retrofit;
using System;
using UniRx;
using Retrofit.HttpImpl;
using UnityEngine.Networking;
using Retrofit.Converter;
using Retrofit.Parameters;
using UnityEngine;
using Object = UnityEngine.Object;
using PririNia.RestClient.HttpEngine;
using PririNia.CS;
using PririNia.QUANONEXHttpClient;
using PririNia.QUANONEXHttpClient.Catagory;

namespace PririNia.RestClient.RxApi
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    /// <summary>
    /// 与平台抽象相关的接口定义类
    /// </summary>
    public class RxRestApiServer : ApiRestAdapter, IRxRestApi
    {
        public static RxRestApiServer Instance;

        private void Awake()
        {
            // Registered before base.Awake so the handle exists even if the base setup fails.
            Instance = this;
            base.Awake();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IRxRestApi);
        }

        public IObservable<ChapterInfo> CreateChapter(string id, ChapterCreate chapter)
        {
            // The first id comes before the chapter payload.
            return SendRequest<ChapterInfo>(id, chapter) as IObservable<ChapterInfo>;
        }

        public IObservable<ChapterInfo> ModifyChapter(string mid, string cid, ChapterInfo chapter)
        {
            // Two ids precede the payload, mid first and then cid, with the same order used by the
            // delete and get calls.
            return SendRequest<ChapterInfo>(mid, cid, chapter) as IObservable<ChapterInfo>;
        }

        public IObservable<ChapterDeleteResult> DeleteChapter(string mid, string cid)
        {
            return SendRequest<ChapterDeleteResult>(mid, cid) as IObservable<ChapterDeleteResult>;
        }

        public IObservable<ChapterInfo> GetChapter(string mid, string cid)
        {
            return SendRequest<ChapterInfo>(mid,cid) as IObservable<ChapterInfo>;
        }

        public IObservable<BaseEntry<CategoryItem>> GetCategories(string pattern_code)
        {
            // The result is wrapped in a BaseEntry, unlike the BusinessEntry wrapper used by the
            // business-server adapter.
            return SendRequest<BaseEntry<CategoryItem>>(pattern_code) as IObservable<BaseEntry<CategoryItem>>;
        }

        public IObservable<BaseEntry<CategoryAssetsItem>> GetCategoryAssets(string resType, string words, string category, string category_exclude,
            string include,string limit, string coverage, string prop,string orderby, string relation, string is_round, string round_scale,string source)
        {
            // All thirteen filter values are strings and reach SendRequest in exactly the order of
            // the parameter list; inserting a parameter shifts every later position.
            return SendRequest<BaseEntry<CategoryAssetsItem>>(resType, words, category, category_exclude, include, limit, coverage, prop, orderby,relation,is_round,round_scale, source)  as IObservable<BaseEntry<CategoryAssetsItem>>;
        }
    }
}
