/*
 * Resource service component that exposes the IResourceApi calls as Rx observables. On Awake it
 * registers itself as the static Instance and runs the base setup, which stores IResourceApi as
 * the interface type the adapter serves. Each public method passes its arguments unchanged, in
 * parameter order, to the inherited generic SendRequest with its response type, then casts the
 * result to the matching observable.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ResTransfer.HttpClient.RestClient.Callback;
using ResTransfer.HttpClient.RestClient.Callback.request;
using ResTransfer.HttpClient.RestClient.Adapter;
using ResTransfer.HttpClient.RestClient.RxApi;
using ResTransfer.UserCenter;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Retrofit.Utils;

namespace ResTransfer.HttpClient.RestClient.Service
{
    public class ResourceServer : ApiRestAdapter ,IResourceApi
    {

        /// <summary>
        /// Awake sets this, so it stays null until a ResourceServer component has woken, and a
        /// later instance replaces an earlier one.
        /// </summary>
        public static ResourceServer Instance;

        void Awake()
        {
            Instance = this;
            InitBaseUrl();
        }

        /// <summary>
        /// SetRestAPI stores the returned type as the interface the adapter serves.
        /// </summary>
        protected override System.Type GetInterfaceType()
        {
            return typeof(IResourceApi);
        }

        public UniRx.IObservable<UploadResponceBody> UploadRequest(string strUuid, string strUserID, string strCoverage, bool bReNew)
        {
            // The as cast gives null, not an exception, if SendRequest returns anything other than
            // this observable type.
            return SendRequest<UploadResponceBody>(strUuid, strUserID, strCoverage, bReNew) as UniRx.IObservable<UploadResponceBody>;
        }

        public UniRx.IObservable<DownloadResponceBody> DownloadRequest(string strUuid, string strUserID, string strTag)
        {
            return SendRequest<DownloadResponceBody>(strUuid, strUserID, strTag) as UniRx.IObservable<DownloadResponceBody>;
        }

        public UniRx.IObservable<ResInforBody> CreateNewResource(string strUuid, ResInforBody data)
        {
            return SendRequest<ResInforBody>(strUuid, data) as UniRx.IObservable<ResInforBody>;
        }

        public UniRx.IObservable<CommonResponceBody> DeleteResource(string strUuid)
        {
            return SendRequest<CommonResponceBody>(strUuid) as UniRx.IObservable<CommonResponceBody>;
        }

        public UniRx.IObservable<ResInforBody> GetResDetail(string strUuid)
        {
            return SendRequest<ResInforBody>(strUuid) as UniRx.IObservable<ResInforBody>;
        }

        public UniRx.IObservable<ResListBody> GetResListByCategory(string strKey, string nIndex, string nOffset, string strCategories , string strCoverage,string strProp)
        {
            // Paging values such as index and offset travel as strings, like every other argument
            // here.
            return SendRequest<ResListBody>(strKey, nIndex, nOffset, strCategories, strCoverage, strProp) as UniRx.IObservable<ResListBody>;
        }

        public UniRx.IObservable<ResInforBody> UpdateResInfo(string strUuid, ResInforBody data)
        {
            // Forwarding is the same as CreateNewResource: a uuid and a body, with ResInforBody as
            // both payload type and response type.
            return SendRequest<ResInforBody>(strUuid , data) as UniRx.IObservable<ResInforBody>;
        }

        public UniRx.IObservable<ResCategoryBody> GetResCategory(string strNdCode,string strKey , string Offset , string PageSize , string ParentID)
        {
            return SendRequest<ResCategoryBody>(strNdCode, strKey, Offset, PageSize, ParentID) as UniRx.IObservable<ResCategoryBody>;
        }
        public UniRx.IObservable<ResListBody> GetResRelations(string strUuid, string nIndex, string nOffset,string strCoverage, string strProp)
        {
            return SendRequest<ResListBody>(strUuid, nIndex, nOffset , strCoverage, strProp) as UniRx.IObservable<ResListBody>;
        }



        public UniRx.IObservable<ResListBody> SearchFiles(string strKey, string nIndex, string nOffset, string strCategories, string strCoverage, string strProp, string strCategory_exclude)
        {
            return SendRequest<ResListBody>(strKey, nIndex, nOffset, strCategories, strCoverage, strProp , strCategory_exclude) as UniRx.IObservable<ResListBody>;
        }
        
        /// <summary>
        /// The response is read as a dictionary keyed by string, with each entry converted to
        /// ResInforBody.
        /// </summary>
        public UniRx.IObservable<Dictionary<string, ResInforBody>> GetResInfoList(string strInclude, string rids)
        {
            return SendRequest<Dictionary<string, ResInforBody>>(strInclude, rids) as UniRx.IObservable<Dictionary<string, ResInforBody>>;
        }


    }
}
