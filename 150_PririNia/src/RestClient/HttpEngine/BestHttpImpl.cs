/*
 * Implements RxHttpImplement on BestHTTP. Configure copies the method, headers and body from a
 * RestMethodInfo onto an HTTPRequest. BuildRequest makes a request for the coroutine path:
 * SendRequest waits for it, then callers read the outcome through IsRequestError and
 * GetSuccessResponse. RxBuildRequest binds the observer and converter into the completion
 * callback, so RxSendRequest only starts the request. Deliver then reuses the same two checks to
 * emit an error, or one value followed by completion.
 */
using System;
using System.Collections;
using System.Text;
using BestHTTP;
using Retrofit;
using Retrofit.Converter;
using Retrofit.HttpImpl;
using UnityEngine;

namespace PririNia.RestClient.HttpEngine
{
    /// <summary>
    /// The services' BestHTTP engine: the request handed to interceptors is the BestHTTP.HTTPRequest; its answer comes
    /// back on the frame loop. No answer, or a status that is not a success, reaches the observer as CreateError's
    /// exception; otherwise the body converted to T (the raw text for string), then completion.
    /// </summary>
    public class BestHttpImpl : RxHttpImplement
    {
        public object BuildRequest(RestMethodInfo methodInfo, string url)
        {
            // No callback is attached. The outcome is read from the request after SendRequest
            // finishes.
            var request = new HTTPRequest(new Uri(url));
            Configure(methodInfo, request);
            return request;
        }

        public object RxBuildRequest<T>(UniRx.IObserver<T> observer, Converter convert, RestMethodInfo methodInfo, string url)
        {
            // BestHTTP calls this lambda when the request finishes. Deliver reads the outcome from
            // the request's own Response and Exception.
            var request = new HTTPRequest(new Uri(url), (finished, response) => Deliver(observer, convert, finished));
            Configure(methodInfo, request);
            return request;
        }

        /// <summary>
        /// The observer and converter were bound when the request was built, so only Send is
        /// needed. The request must come from RxBuildRequest for the observer to hear back.
        /// </summary>
        public void RxSendRequest<T>(UniRx.IObserver<T> observer, Converter convert, object request)
        {
            ((HTTPRequest)request).Send();
        }

        public void Cancel(object request)
        {
            var httpRequest = (HTTPRequest)request;
            // Aborts only while the state is ordered before Finished. Finished or later requests
            // are left alone.
            if (httpRequest.State < HTTPRequestStates.Finished) httpRequest.Abort();
        }

        public IEnumerator SendRequest(MonoBehaviour owner, object request)
        {
            // BestHTTP's HTTPRequest is enumerable, so yielding it suspends the coroutine until
            // the request is done.
            yield return ((HTTPRequest)request).Send();
        }

        public bool IsRequestError(object result, out string errorMessage)
        {
            var request = (HTTPRequest)result;
            errorMessage = string.Empty;
            // No response at all: the message comes from the request's exception, or the state
            // when there is none, and the URL is appended.
            if (request.Response == null)
            {
                errorMessage = (request.Exception != null ? request.Exception.Message : "service error, state " + request.State) + " url:" + request.CurrentUri;
                return true;
            }
            // A response arrived but is not a success; its status code and message go into the
            // text.
            if (!request.Response.IsSuccess)
            {
                errorMessage = "error code :" + request.Response.StatusCode + " message : " + request.Response.Message + " url:" + request.CurrentUri;
                return true;
            }
            return false;
        }

        public string GetSuccessResponse(object result)
        {
            // Only valid once IsRequestError has returned false. Otherwise Response may be null.
            return ((HTTPRequest)result).Response.DataAsText;
        }

        /// <summary>The exception an observer gets for a failed request.</summary>
        protected virtual Exception CreateError(HTTPRequest request, string message)
        {
            // Subclasses can override this to build their own exception type from the request and
            // message.
            return new Exception(message);
        }

        private void Deliver<T>(UniRx.IObserver<T> observer, Converter convert, HTTPRequest request)
        {
            string message;
            if (IsRequestError(request, out message))
            {
                observer.OnError(CreateError(request, message));
                return;
            }
            string text = GetSuccessResponse(request);
            T value;
            // When T is string the converter is bypassed. The double cast through object lets the
            // generic code compile.
            if (typeof(T) == typeof(string)) value = (T)(object)text;
            else
            {
                // Only ConversionException becomes OnError. Any other exception from the converter
                // escapes from the BestHTTP callback.
                try { value = convert.FromBody<T>(text); }
                catch (ConversionException e)
                {
                    observer.OnError(e);
                    return;
                }
            }
            // A successful request gets exactly one OnNext and then OnCompleted. Failures get only
            // OnError.
            observer.OnNext(value);
            observer.OnCompleted();
        }

        private static void Configure(RestMethodInfo methodInfo, HTTPRequest request)
        {
            // Maps the method by enum name, so for example "Post" becomes HTTPMethods.Post. A name
            // missing from HTTPMethods makes Enum.Parse throw.
            request.MethodType = (HTTPMethods)Enum.Parse(typeof(HTTPMethods), methodInfo.Method.ToString());
            // Fixed headers go first, then parameter headers. AddHeader appends, so a key present
            // in both is sent twice.
            foreach (var header in methodInfo.Headers) request.AddHeader(header.Key, header.Value);
            foreach (var header in methodInfo.HeaderParameterMap) request.AddHeader(header.Key, header.Value);
            // The body is set only when bodyString is non-null. An empty string gives an empty
            // body.
            if (methodInfo.bodyString != null) request.RawData = Encoding.UTF8.GetBytes(methodInfo.bodyString);
        }
    }
}
