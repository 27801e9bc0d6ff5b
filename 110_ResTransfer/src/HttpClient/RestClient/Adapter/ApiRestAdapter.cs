/*
 * Base for REST service components. Subclasses name an API interface type, and this class fills in
 * the server address, chooses the HTTP engine (BestHTTP or UnityWebRequest) and acts as its own
 * request interceptor. InitBaseUrl sets the address, the interface type and the default converter.
 * Before a request goes out, Intercept adds authentication headers when a token is present,
 * casting the request to the type of the engine named by httpEngineImpl. SwitchHttpEnging changes
 * that field and the active implementation together, so the casts match the request objects being
 * built.
 */
using System;
using BestHTTP;
using Retrofit;
using Retrofit.Converter;
using Retrofit.HttpImpl;
using ResTransfer.UserCenter;
using UniRx;
using UnityEngine.Networking;
using ResTransfer.HttpClient.RestClient.HttpEngine;

namespace ResTransfer.HttpClient.RestClient.Adapter
{
    public abstract class ApiRestAdapter : RestAdapter, RequestInterceptor
    {
        /// <summary>
        /// Each adapter creates both engine implementations once. SetHttpImpl and SwitchHttpEnging
        /// hand out these same instances rather than new ones.
        /// </summary>
        private ResBestHttpImpl bestHttpImpl = new ResBestHttpImpl();
        protected UnityWebRequestImpl unityWebRequestImpl = new UnityWebRequestImpl();
        public HttpEngineImpl httpEngineImpl;
        public Converter convert;

        protected abstract Type GetInterfaceType();

        public static UniRx.IObservable<T> BindLifecycle<T>(UniRx.IObservable<T> observable)
        {
            // Work is subscribed on the thread pool and results arrive on the Unity main thread,
            // so subscribers can touch scene objects.
            return observable.SubscribeOn(Scheduler.ThreadPool).ObserveOnMainThread();
        }

        /// <summary>
        /// 初始化rx服务
        /// </summary>
        protected void InitBaseUrl()
        {
            base.Awake();

            //初始化http底层协议和编解码Converter
            SetRestAPI();
            convert = new DefalutConvert();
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
                    // An engine value outside the two known cases gives no implementation here,
                    // while Intercept and SwitchHttpEnging throw for the same value.
                    return null;
            }
        }

        /// <summary>
        /// 设置服务器地址和访问接口
        /// </summary>
        protected override void SetRestAPI()
        {
            baseUrl = ResTransferCompontent.Instance.GetQUANONEXHost();
            iRestInterface = GetInterfaceType();
        }


        public void Intercept(object request)
        {
            switch (httpEngineImpl)
            {
                case HttpEngineImpl.BestHttp:
                    var httpRequest = request as HTTPRequest;
                    //添加鉴权
                    if (UCManager.Instance.GetMacToken(true) != null)
                    {
                        HTTPMethods method = httpRequest.MethodType;
                        foreach (var entry in Authentication.getJsonHeader(method.ToString().ToUpper(), httpRequest.Uri))
                        {
                            httpRequest.AddHeader(entry.Key, entry.Value);
                        }
                    }

                    break;
                case HttpEngineImpl.UnityWebRequest:
                    var webRequest = request as UnityWebRequest;
                    if (UCManager.Instance.GetMacToken(true) != null)
                    {
                        // UnityWebRequest already holds the method as a string, so it is passed
                        // unchanged along with the parsed URL.
                        foreach (var entry in Authentication.getJsonHeader(webRequest.method, new Uri(webRequest.url)))
                        {
                            webRequest.SetRequestHeader(entry.Key, entry.Value);
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SwitchHttpEnging(HttpEngineImpl impl)
        {
            // The field is set first, so Intercept casts later requests to the engine chosen here.
            httpEngineImpl = impl;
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
