using System;
using System.Collections.Generic;
using Retrofit;
using Retrofit.HttpImpl;
using UniRx;
using UnityEngine.Networking;

namespace ResClassify.Adapter
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)

    /// <summary>
    /// Base of the classification services: each names its API interface (GetInterfaceType) and base URL
    /// (SetBaseUrl, read from ResInfoConfig); requests go through UnityWebRequest and are signed in Intercept with
    /// Authentication.getJsonHeader. A failed request reaches observers as an ErrorMsgInfo.
    /// </summary>
    public abstract class ApiRestAdapter : RestAdapter, RequestInterceptor
    {
        protected abstract Type GetInterfaceType();

        protected abstract void SetBaseUrl();

        protected override void SetRestAPI()
        {
            SetBaseUrl();
            iRestInterface = GetInterfaceType();
        }

        protected override HttpImplement SetHttpImpl()
        {
            return new ResClassifyHttpImpl();
        }

        protected override RequestInterceptor SetIntercepter()
        {
            return this;
        }

        /// <summary>Adds the signature and JSON headers for the request's method and full URI.</summary>
        public virtual void Intercept(object request)
        {
            var webRequest = (UnityWebRequest)request;
            foreach (KeyValuePair<string, string> header in Authentication.getJsonHeader(webRequest.method, new Uri(webRequest.url)))
            {
                webRequest.SetRequestHeader(header.Key, header.Value);
            }
        }
    }

    public static class LifecycleExtensions
    {
        /// <summary>Subscribes on a pool thread and delivers on the frame loop, so callbacks may touch engine objects.</summary>
        public static IObservable<T> BindLifecycle<T>(this IObservable<T> observable)
        {
            return observable.SubscribeOn(Scheduler.ThreadPool).ObserveOnMainThread();
        }
    }
}
