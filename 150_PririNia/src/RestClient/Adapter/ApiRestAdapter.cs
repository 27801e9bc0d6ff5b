/*
 * Base for the REST adapters here, which chooses the HTTP backend, sets the API entry point and
 * signs each outgoing request. The httpEngineImpl field drives both halves. SetHttpImpl and
 * SwitchHttpEnging map it to one of two backend objects, and Intercept, which the adapter supplies
 * as its own interceptor, uses it to cast the raw request and add the headers from
 * Authentication.getJsonHeader. Subclasses supply only the API interface type through
 * GetInterfaceType. BindLifecycle is a shared helper that moves a request's work onto a worker
 * thread and its results back to the Unity main thread.
 */
using System;
using Retrofit;
using Retrofit.HttpImpl;
using UniRx;
using PririNia.QUANONEXHttpClient;
using PririNia.RestClient.Adapter;
using PririNia.RestClient.HttpEngine;

namespace PririNia.RestClient.Adapter
{
    using UniRx; // IObservable<T> is UniRx's here, not System's (net48 has both)
    public abstract class ApiRestAdapter : RestAdapter, RequestInterceptor
    {
        protected UnityWebRequestImpl unityWebRequestImpl = new UnityWebRequestImpl();
        /// <summary>
        /// Private, so a subclass that declares a field of the same name gets a separate object;
        /// the BestHttp case in SetHttpImpl and SwitchHttpEnging here return this instance.
        /// </summary>
        BestHttpImpl bestHttpImpl = new BestHttpImpl(); 
        
        /// <summary>
        /// Must describe the backend that actually builds the requests, because Intercept casts the
        /// incoming request object by this value.
        /// </summary>
        public HttpEngineImpl httpEngineImpl;

        protected abstract Type GetInterfaceType();

        public static  IObservable<T> BindLifecycle<T>(IObservable<T> observable)
        {
            // Subscription work goes to the thread pool and notifications come back on the Unity
            // main thread, so subscribers can touch scene objects safely from their callbacks.
            return Observable.SubscribeOn(observable, Scheduler.ThreadPool).ObserveOnMainThread();
        }

        protected override RequestInterceptor SetIntercepter()
        {
            return this;
        }

        protected override HttpImplement SetHttpImpl()
        {
            switch (httpEngineImpl)
            {
                case HttpEngineImpl.BestHttp:
                    return bestHttpImpl;
                case HttpEngineImpl.UnityWebRequest:
                    return unityWebRequestImpl;
                default:
                    // An engine value outside the two cases yields no backend rather than an
                    // exception.
                    return null;
            }
        }

        /// <summary>
        /// 继承Adapter，需要重写下面的方式，指定API入口
        /// </summary>
        protected override void SetRestAPI()
        {
            baseUrl = "http://" + ResInfoConfig.Instance.GetQuanonexHost();
            iRestInterface = GetInterfaceType();
        }

        public virtual void Intercept(Object request)
        {
            switch (httpEngineImpl)
            {
                case HttpEngineImpl.BestHttp:
                    // The request must be a BestHTTP.HTTPRequest; any other object makes the
                    // as-cast yield null, and reading MethodType then throws.
                    BestHTTP.HTTPRequest bestHTTPRequest = request as BestHTTP.HTTPRequest;
                    var methodType = bestHTTPRequest.MethodType;
                    // The enum name is upper-cased before signing, so a method named Post is
                    // signed as "POST".
                    var pairs = Authentication.getJsonHeader(methodType.ToString().ToUpper(), bestHTTPRequest.Uri);
                    foreach (var child in pairs)
                    {
                        bestHTTPRequest.AddHeader(child.Key, child.Value);
                    }

                    break;
                case HttpEngineImpl.UnityWebRequest:
                    UnityEngine.Networking.UnityWebRequest unityWebRequest = request as UnityEngine.Networking.UnityWebRequest;
                    // UnityWebRequest already carries the method as a string, so it is passed
                    // unchanged; the url string is parsed into a Uri, which throws if it is
                    // malformed.
                    var pair = Authentication.getJsonHeader(unityWebRequest.method,
                        new Uri(unityWebRequest.url));
                    foreach (var child in pair)
                    {
                        unityWebRequest.SetRequestHeader(child.Key, child.Value);
                    }

                    break;

                default:
                    // Unlike SetHttpImpl, an unknown engine here is an error, because the request
                    // could not be signed.
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Updates the engine field and httpImpl together so that requests built afterwards and the
        /// interceptor that signs them agree on the backend; an unknown value throws before
        /// httpImpl is changed, but after the field has been set.
        /// </summary>
        public void SwitchHttpEnging(HttpEngineImpl impl)
        {
            this.httpEngineImpl = impl;
            switch (impl)
            {
                case HttpEngineImpl.BestHttp:
                    httpImpl = bestHttpImpl;
                    break;
                case HttpEngineImpl.UnityWebRequest:
                    httpImpl = unityWebRequestImpl;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
