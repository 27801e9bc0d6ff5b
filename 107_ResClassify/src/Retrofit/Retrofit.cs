/*
 * Contracts for a Retrofit-style HTTP layer on Unity. A RequestInterceptor is handed a request
 * object, Method lists the HTTP verbs, and a Converter turns objects into body text and response
 * text into typed values. HttpImplement builds a request from a RestMethodInfo and URL, sends it
 * as a coroutine run by a MonoBehaviour, then reports failure through an out message or returns
 * the success text. RxHttpImplement instead delivers results to a UniRx observer and can cancel a
 * request.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using Retrofit;

namespace Retrofit
{
    /// <summary>
    /// 服务层网络请求拦截器
    /// </summary>
    public interface RequestInterceptor
    {
        void Intercept(object request);
    }
}

namespace Retrofit.Methods
{
    /// <summary>
    /// 网络请求方法
    /// </summary>
    public enum Method
    {
        Get,
        Post,
        Put,
        Delete,
        Head,
        Patch
    }
}

namespace Retrofit.Converter
{
    /// <summary>
    /// 解析转换器
    /// </summary>
    public interface Converter
    {
        /// <summary>
        /// T is chosen by the caller, so the same response text can be parsed into whatever result
        /// type an API method declares.
        /// </summary>
        T FromBody<T>(string body);

        string ToBody(object data);
    }
}

namespace Retrofit.HttpImpl
{
    public interface HttpImplement
    {
        /// <summary>
        /// 构建请求
        /// </summary>
        object BuildRequest(RestMethodInfo methodInfo, string url);

        /// <summary>
        /// 发送请求
        /// </summary>
        IEnumerator SendRequest(MonoBehaviour owner, object request);

        /// <summary>
        /// 请求是否发生错误
        /// </summary>
        bool IsRequestError(object result, out string errorMessage);

        /// <summary>
        /// 获取请求接收到的内容
        /// </summary>
        /// <returns>请求接收到的内容</returns>
        string GetSuccessResponse(object result);
    }

    public interface RxHttpImplement : HttpImplement
    {
        /// <summary>
        /// 发送请求
        /// </summary>
        void RxSendRequest<T>(UniRx.IObserver<T> observer, Converter.Converter convert, object request);

        /// <summary>
        /// 构建Obserable请求
        /// </summary>
        object RxBuildRequest<T>(UniRx.IObserver<T> observer, Converter.Converter convert, RestMethodInfo methodInfo, string url);
        
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="request"></param>
        void Cancel(object request);
    }
}
