/*
 * BestHTTP engine for the REST client: it turns a RestMethodInfo into an HTTPRequest and reports
 * the outcome either to an Rx observer or through a coroutine. RxBuildRequest attaches a
 * completion callback that checks the response with IsRequestError and then emits the raw text or
 * a converted body. RxSendRequest only starts the request, so building must happen first.
 * ConfigureRESTfulApi is shared by both build paths and sets the headers, method, form data and
 * raw body. Cancel aborts a request built here.
 */
using System;
using System.Collections;
using System.Text;
using BestHTTP;
using Retrofit;
using Retrofit.Attributes;
using Retrofit.Converter;
using Retrofit.HttpImpl;
using Retrofit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Result = Retrofit.Utils.Result;

namespace ResTransfer.HttpClient.RestClient.HttpEngine
{
    public class ResBestHttpImpl : RxHttpImplement , HttpImplement
    {
        public void RxSendRequest<T>(UniRx.IObserver<T> o, Converter convert, object request)
        {
            var httpRequest = request as HTTPRequest;
            // Objects that are not an HTTPRequest are ignored silently, and nothing reaches the
            // observer for them.
            if (httpRequest != null)
            {
                httpRequest.Send();
            }
        }


        public virtual object RxBuildRequest<T>(UniRx.IObserver<T> o, Converter convert, RestMethodInfo methodInfo, string url)
        {
            OnRequestFinishedDelegate callback = delegate(HTTPRequest httpRequest, HTTPResponse response)
            {
                string msg;
                if (IsRequestError(httpRequest, out msg))
                {
                    o.OnError(new Exception(msg));
                }
                else
                {
                    var result = GetSuccessResponse(httpRequest);
                    // String results skip the converter and are passed through as the response
                    // text.
                    if (typeof(T) == typeof(string))
                    {
                        var a = (T)(object)result;
                        o.OnNext(a);
                        o.OnCompleted();
                    }
                    else
                    {
                        T value = default(T);
                        bool error = false;
                        // Only ConversionException becomes OnError. The flag stops OnNext and
                        // OnCompleted from firing after an error was reported. Other exceptions
                        // from the converter are not caught here.
                        try
                        {
                            value = convert.FromBody<T>(result);
                        }
                        catch (ConversionException e)
                        {
                            error = true;
                            o.OnError(new Exception(e.Message));
                        }
                        if (!error)
                        {
                            o.OnNext(value);
                            o.OnCompleted();
                        }
                    }
                }
            };
            
            // The callback is bound at construction, so BestHTTP calls it when the request ends.
            var request = new HTTPRequest(new Uri(url), callback);

            ConfigureRESTfulApi(methodInfo , request);

            return request;
        }

        public void Cancel(object request)
        {
            var httpRequest = request as HTTPRequest;
            if (httpRequest != null)
            {
                httpRequest.Abort();
            }
        }
        public object BuildRequest(RestMethodInfo methodInfo, string url)
        {
            // No callback is attached here, so the outcome has to be read from the request object
            // afterwards, as SendRequest allows.
            var request = new HTTPRequest(new Uri(url));

            ConfigureRESTfulApi(methodInfo, request);

            return request;
        }

        protected virtual void ConfigureRESTfulApi(RestMethodInfo methodInfo, HTTPRequest request)
        {
            // Fixed headers from the method description are added before the per-call header
            // parameters.
            if (methodInfo.Headers.Count > 0)
            {
                foreach (var entry in methodInfo.Headers)
                {
                    request.AddHeader(entry.Key, entry.Value);
                }
            }

            if (methodInfo.HeaderParameterMap.Count > 0)
            {
                foreach (var entry in methodInfo.HeaderParameterMap)
                {
                    request.AddHeader(entry.Key, entry.Value);
                }
            }

            // Every request gets this language header with a fixed value, added after the mapped
            // headers.
            request.AddHeader("language" , "zh-CN");
            // The method is parsed by enum name, so it must match an HTTPMethods member exactly or
            // Enum.Parse throws.
            request.MethodType = (HTTPMethods)Enum.Parse(typeof(HTTPMethods), methodInfo.Method.ToString());

            switch (request.MethodType)
            {
                case HTTPMethods.Post:
                    
                    // A binary part is added only when the method is multipart, a part was
                    // captured and that part is non-null.
                    if (methodInfo.IsMultipart && methodInfo.GotPart && methodInfo.Part != null)
                    {
                        request.AddBinaryData(methodInfo.Part.Field, methodInfo.Part.GetBinaryData(), methodInfo.Part.FileName, methodInfo.Part.Mimetype);
                    }
                    foreach (var entry in methodInfo.FieldParameterMap)
                    {
                        // Each form value is sent as a string through ToString.
                        request.AddField(entry.Key, entry.Value.ToString());
                    }
                    
                    // POST then jumps to the shared branch so it can also carry a raw body.
                    goto case HTTPMethods.Get;
                case HTTPMethods.Get:
                case HTTPMethods.Head:
                case HTTPMethods.Put:
                case HTTPMethods.Delete:
                case HTTPMethods.Patch:
                    //添加RawData
                    if (!string.IsNullOrEmpty(methodInfo.bodyString))
                    {
                        request.RawData = System.Text.Encoding.UTF8.GetBytes(methodInfo.bodyString);
                    }
                    break;
                default:
                    // Method types other than the listed ones are rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }



        public IEnumerator SendRequest(MonoBehaviour owner, object request)
        {
            var httpreq = request as HTTPRequest;
            if (httpreq != null)
            {
                httpreq.Send();
            }

            // Running the request as a nested coroutine holds this coroutine until the request
            // finishes. The request is then yielded so the caller can read it.
            yield return owner.StartCoroutine(httpreq);

            yield return request;
        }

        public virtual bool IsRequestError(object result, out string errorMessage)
        {
            // The result starts out as an error, and only a response that reports success clears
            // it.
            bool isError = true;
            errorMessage = string.Empty;
            HTTPRequest httpRequest = result as HTTPRequest;

            // No response means the request never completed. The exception message is used when
            // there is one, and a generic text otherwise, both followed by the current URI.
            if (httpRequest.Response == null)
            {
                if (httpRequest.Exception != null)
                {
                    errorMessage = httpRequest.Exception.Message + " url:" + httpRequest.CurrentUri;
                    
                }
                else
                {
                    errorMessage = "service error, url:" + httpRequest.CurrentUri; 
                }
            }
            else if (!httpRequest.Response.IsSuccess)
            {
                // The failing response body is logged before the status code and message go into
                // the error text.
                Debug.Log(httpRequest.Response.DataAsText);
                errorMessage = "error code :" + httpRequest.Response.StatusCode + " message : " +
                               httpRequest.Response.Message + " url:" + httpRequest.CurrentUri;
            }
            else if(httpRequest.Response.IsSuccess)
            {
                isError = false;
            }

            return isError;
        }

        public string GetSuccessResponse(object result)
        {
            var httpRequest = result as HTTPRequest;
            // This reads the response text directly, so it relies on IsRequestError having
            // returned false first.
            return httpRequest.Response.DataAsText;
        }
    }
}
