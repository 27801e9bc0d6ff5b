/*
 * Exposes a set of book and category requests as UniRx observables by implementing ICollectApi on
 * top of ApiRestAdapter. Each method passes its own arguments to the inherited SendRequest and
 * casts the result to the declared observable type. The Query and Body attributes on the
 * parameters mark whether an argument becomes a query parameter or the request body. The base URL
 * is read from ResInfoConfig, so the server host must be set before Awake runs, for example by
 * ResClassifyConfig.ReadData.
 */
using Retrofit.Parameters;
using System;
using UniRx;
using ResClassify;
using ResClassify.Api;
using ResClassify.Adapter;

namespace ResClassify
{    
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public class CollectApiService : ApiRestAdapter, ICollectApi
    {
        /// <summary>
        /// Assigned in Awake, so it stays null until an instance has woken, and the last instance
        /// to wake replaces any earlier one.
        /// </summary>
        public static CollectApiService Instance;

        public Retrofit.Converter.Converter convert;

        /// <summary>
        /// Instance is assigned first, then the base initialisation runs, then SetBaseUrl reads the
        /// configured host into baseUrl.
        /// </summary>
        private void Awake() 
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        protected  override Type GetInterfaceType() 
        {
            return typeof(ICollectApi);
        }

        protected override  void SetBaseUrl() 
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new Retrofit.Converter.DefalutConvert();
        }

        public IObservable<CheckBookCollectItem> CheckBookCollectStatus([Query("category_guid")] string categoryId, [Query("guid")] string resId)
        {
           // The as cast yields null instead of throwing if SendRequest returns something that is
           // not this observable type.
           return SendRequest<CheckBookCollectItem>(categoryId, resId) as IObservable<CheckBookCollectItem>;
        }

        public IObservable<string> BatchCollectBook([Body]CollectBookBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        public IObservable<string> MultiCategoryCollectBook([Body]CollectBookMultiBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        public IObservable<CollectCategoryItem> CreateCollectCategory([Body]CollectCategoryBody categoryBody)
        {
            return SendRequest<CollectCategoryItem>(categoryBody) as IObservable<CollectCategoryItem>;
        }

        public IObservable<BaseEntry<CollectCategoryItem>> GetCategoryList()
        {
            return SendRequest<BaseEntry<CollectCategoryItem>>() as IObservable<BaseEntry<CollectCategoryItem>>;
        }

        public IObservable<string> UpdateCollectCategory([Body]CollectCategoryBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        public IObservable<string> CollectBook([Body]CollectBookBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }


        public IObservable<string> DeleteCollectCategory([Body]CollectCategoryBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        public IObservable<string> DeleteCollectBook([Body]DelCollectBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        /// <summary>
        /// The arguments become the query parameters category_guid, search_name, page and size, in
        /// the order they are declared.
        /// </summary>
        public IObservable<BaseEntry<CollectBookItem>> GetCollectBookList([Query("category_guid")] string categoryId, [Query("search_name")] string searchName, [Query("page")] int page, [Query("size")] int size)
        {
            return SendRequest<BaseEntry<CollectBookItem>>(categoryId, searchName, page, size) as IObservable<BaseEntry<CollectBookItem>>;
        }

        public IObservable<string> MoveBookCategory([Body]CollectMoveBookBody bookBody)
        {
            return SendRequest<string>(bookBody) as IObservable<string>;
        }

        /// <summary>
        /// Takes the same query parameters and returns the same page type as GetCollectBookList.
        /// </summary>
        public IObservable<BaseEntry<CollectBookItem>> GetAllResourceAndCategory([Query("category_guid")] string categoryId, [Query("search_name")] string searchName, [Query("page")] int page, [Query("size")] int size)
        {
            return SendRequest<BaseEntry<CollectBookItem>>(categoryId, searchName, page, size) as IObservable<BaseEntry<CollectBookItem>>;
        }
    }
}
