// Stand-in for the Retrofit-for-Unity library (partial local copy in this folder), written from its callers in the tree
// (the services of 107, 110 and 150 choose it as their UnityWebRequest engine): requests as UnityWebRequests. The
// request object handed to interceptors is the UnityWebRequest itself. An answer with an error (no answer, or a status
// of 400 and up) reaches the observer as the exception CreateError makes.
using System;
using System.Collections;
using System.Text;
using Retrofit.Converter;
using UnityEngine;
using UnityEngine.Networking;

namespace Retrofit.HttpImpl
{
    public class UnityWebRequestImpl : RxHttpImplement
    {
        public object BuildRequest(RestMethodInfo methodInfo, string url)
        {
            var request = new UnityWebRequest(url, methodInfo.Method.ToString().ToUpperInvariant());
            request.downloadHandler = new DownloadHandlerBuffer();
            foreach (var header in methodInfo.Headers) request.SetRequestHeader(header.Key, header.Value);
            foreach (var header in methodInfo.HeaderParameterMap) request.SetRequestHeader(header.Key, header.Value);
            if (methodInfo.bodyString != null)
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(methodInfo.bodyString)) { contentType = "application/json" };
            return request;
        }

        public IEnumerator SendRequest(MonoBehaviour owner, object request)
        {
            yield return ((UnityWebRequest)request).SendWebRequest();
        }

        public bool IsRequestError(object result, out string errorMessage)
        {
            var request = (UnityWebRequest)result;
            errorMessage = string.Empty;
            if (!request.isNetworkError && !request.isHttpError) return false;
            errorMessage = "error code :" + request.responseCode + " message : " + request.error + " url:" + request.url;
            return true;
        }

        public string GetSuccessResponse(object result)
        {
            return ((UnityWebRequest)result).downloadHandler.text;
        }

        public object RxBuildRequest<T>(UniRx.IObserver<T> observer, Converter.Converter convert, RestMethodInfo methodInfo, string url)
        {
            return BuildRequest(methodInfo, url);
        }

        /// <summary>Sends the request; when it ends (on the frame loop) the observer gets the converted body or the error.</summary>
        public void RxSendRequest<T>(UniRx.IObserver<T> observer, Converter.Converter convert, object request)
        {
            var webRequest = (UnityWebRequest)request;
            webRequest.SendWebRequest().completed += _ => Deliver(observer, convert, webRequest);
        }

        public void Cancel(object request)
        {
            ((UnityWebRequest)request).Abort();
        }

        private void Deliver<T>(UniRx.IObserver<T> observer, Converter.Converter convert, UnityWebRequest request)
        {
            string message;
            if (IsRequestError(request, out message))
            {
                observer.OnError(CreateError(request, message));
                return;
            }
            string text = GetSuccessResponse(request);
            T value;
            if (typeof(T) == typeof(string)) value = (T)(object)text;
            else
            {
                try { value = convert.FromBody<T>(text); }
                catch (ConversionException e)
                {
                    observer.OnError(e);
                    return;
                }
            }
            observer.OnNext(value);
            observer.OnCompleted();
        }

        /// <summary>The exception an observer gets for a failed request.</summary>
        protected virtual Exception CreateError(UnityWebRequest request, string message)
        {
            return new Exception(message);
        }
    }
}
