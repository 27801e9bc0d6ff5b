/*
 * Issues authorized HTTP GET requests through BestHTTP and hands the decoded result to the
 * caller's callback. Get signs each request with an Authorization header and can route it through
 * a local proxy. When the request completes, HttpError decides whether the response body is usable
 * before it is converted to T. Request and parse failures are logged and passed on as default(T),
 * so callers must treat null as failure.
 */
using System;
using System.Linq;
using System.Web;
using BestHTTP;
using HTTPClient;
using UnityEngine;
using VLAuthorization;

namespace GarreLor
{
    internal class ApiService
    {
        public ApiService(int fiddlerPort = 0)
        {
            _fiddlerPort = fiddlerPort;
        }

        /// <summary>
        /// Returns at once, and finished runs later from the completion callback. The exception is
        /// a null or empty uri, where finished runs synchronously with default(T).
        /// </summary>
        public void Get<T>(Uri uri, ApiService.GetApiFinished<T> finished) where T : class
        {
            //url不合法或为空，报错，并中断程序
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                Debug.LogError("url is Empty");
                finished(default(T));
                return;
            }

            HTTPRequest httprequest = new HTTPRequest(uri, HTTPMethods.Get, delegate (HTTPRequest sendData, HTTPResponse reponseData)
            {
                string err = this.HttpError(sendData);
                string jsonText = "";
                // On failure the body is replaced by empty text. A string T then gets "", and
                // other types get whatever JsonTool returns for empty text, or default(T) if it
                // throws.
                if (!string.IsNullOrEmpty(err))
                {
                    jsonText = "";
                }
                else
                {
                    jsonText = reponseData.DataAsText;
                }
                //如果返回的string  特殊处理
                if (typeof(T) == typeof(string))
                {
                    T t = (T)Convert.ChangeType(jsonText, typeof(T));
                    finished(t);
                    return;
                }

                T t2;
                try
                {
                    t2 = JsonTool.FromJson<T>(jsonText);
                }
                catch (Exception)
                {
                    Debug.LogError("json reader error , url :" + uri.AbsoluteUri + ", json Text:" + jsonText);
                    t2 = default(T);
                }
                finished(t2);
                return;
            }

            );
            string auth = Authorization.Instance.GetAuthorization("GET", uri.PathAndQuery, uri.Host);
            httprequest.AddHeader("Authorization", auth);
            if (_fiddlerPort > 0)
            {
                httprequest.Proxy = new BestHTTP.HTTPProxy(new Uri("http://127.0.0.1:" + _fiddlerPort));
            }
            httprequest.Send();
        }

        /// <summary>
        /// A missing response yields the exception message or a generic service error. A
        /// non-success status yields its code and message. Success yields the empty string that Get
        /// reads as no error.
        /// </summary>
        private string HttpError(HTTPRequest request)
        {
            string str = string.Empty;
            if (request.Response == null)
            {
                if (request.Exception != null)
                {
                    str = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    str = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.Response.IsSuccess)
            {
                str = string.Concat(new object[]
                {
                    "error code :",
                    request.Response.StatusCode,
                    ", message : ",
                    request.Response.Message,
                    ", url:",
                    request.CurrentUri
                });
            }
            if (!string.IsNullOrEmpty(str))
            {
                Debug.LogError("HttpError!!! , Msg:" + str);
            }
            return str;
        }

        private int _fiddlerPort;

        public delegate void GetApiFinished<T>(T back);
    }
}
