/*
 * Wraps the NDHttp request classes so callers can make JSON GET, POST, PUT and DELETE calls and
 * chunked uploads through NDCSModule, receiving a typed result through a callback. Each method
 * first checks the URI, then builds a request whose completion lambda runs the response through
 * GetResponseData. GetResponseData calls HttpError to log problems and blanks the text when the
 * request failed. A string T gets the raw text, and any other T is deserialized by JsonTool.
 * Missing responses and parse exceptions yield null, and every request reads its timeouts from the
 * shared static fields.
 */
using System;
using System.Text;
using HTTPClient;
using HTTPClient.Authority;
using System.Collections.Generic;
using HTTPClient.Module;
using HTTPModule;

namespace ResTransfer.Common.HttpClient
{
    class HttpClientAdapt
    {
        /// <summary>
        /// Connect timeout in seconds, converted with TimeSpan.FromSeconds into each request's
        /// ConnectTimeOut.
        /// </summary>
        static int ConnectTimeout = 20;
        /// <summary>
        /// Public and static, so changing it alters the processing timeout of every request built
        /// afterwards; requests already configured keep the value they were given.
        /// </summary>
        public static int RequestTimeout = 60;
        public delegate void HttpRequestFinished<T>(T callback);
        /// <summary>
        /// In UploadToCS this receives a fraction from 0 to 1, rounded to two decimals.
        /// </summary>
        public delegate void Progress(float progress);
        // 默认上传模块
        static NDCSModule m_CsModule = NDCSModule.Instance;
        /// <summary>
        /// 20971520 bytes is 20 × 1024 × 1024, i.e. 20 MiB, handed to NDCSModule.Upload as its
        /// chunk size argument.
        /// </summary>
        static int m_FileChunkSize = 20971520;
        /// <summary>
        /// 发送Get请求
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uri"></param>
        /// <param name="finished"></param>
        public static void SendGetRequest<T>(Uri uri, HttpRequestFinished<T> finished) where T :class
        {
            // With a null or empty URI no request is made and finished is invoked synchronously
            // with null, before this method returns.
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                UnityEngine.Debug.LogError("url is Empty");
                finished(default(T));
                return;
            }

            HTTPMethods method = HTTPMethods.Get;
            NDHttpManager httpModule = NDHttpManager.Instance;
            NDHttpRequest httpRequest = new NDHttpRequest(uri, method, false, false, (NDHttpRequest originalRequest, NDHttpResponse reponse) =>
            {
                if (reponse != null)
                {
                    // Returns an empty string whenever HttpError found a problem, so a failed
                    // request still reaches the string or JSON branch below, with empty text.
                    string responeJsonString = GetResponseData(originalRequest, reponse);

                    // 类型是string
                    if (typeof(T) == typeof(string))
                    {
                        // For T == string, ChangeType returns the same text; the cast goes through
                        // object because T is generic. The return keeps the JSON branch from
                        // running.
                        T callback = (T)Convert.ChangeType(responeJsonString, typeof(T));
                        finished(callback);
                        return;
                    }

                    // 类型是其他
                    T t = default(T);
                    try
                    {
                        // A parse exception is caught and only logged, so t stays null and
                        // finished below still runs.
                        t = JsonTool.FromJson<T>(responeJsonString);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError("json reader " + ex.Message + "url :" + uri.AbsoluteUri + ", json Text: [[[" + responeJsonString + "]]]");
                    }
                    finished(t);
                }
                else
                {
                    // A null response means the library had nothing to report, so the caller gets
                    // null.
                    UnityEngine.Debug.LogError("NDHttpRequest callback is null，uri: " + originalRequest.uri);
                    finished(default(T));
                }
            });
            // Accept and Content-Type are set after construction, before sending; a GET has no
            // body but sends the header anyway.
            httpRequest.SetHeader("Accept", "application/json");
            httpRequest.SetHeader("Content-Type", "application/json");
            // 设置超时时长
            httpRequest.ConnectTimeOut = TimeSpan.FromSeconds(ConnectTimeout);
            httpRequest.TimeOut = TimeSpan.FromSeconds(RequestTimeout);
            // GET is queued through NDHttpManager.SendRequest, whereas POST, PUT and DELETE call
            // Send on the request itself.
            httpModule.SendRequest(httpRequest);
        }

        /// <summary>
        /// 发送Post请求
        /// </summary>
        public static void SendPostRequest<T>(Uri uri, object body, Dictionary<string, string> dict, HttpRequestFinished<T> finished) where T : class
        {
            // Same guard as in SendGetRequest: null result delivered synchronously.
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                UnityEngine.Debug.LogError("url is Empty");
                finished(default(T));
                return;
            }
            HTTPMethods method = HTTPMethods.Post;
            NDHttpRequest httpRequest = new NDHttpRequest(uri, method, false, false, (NDHttpRequest originalRequest, NDHttpResponse reponse) =>
            {
                if (reponse != null)
                {
                    string responeJsonString = GetResponseData(originalRequest, reponse);
                    // 字符串类型
                    if (typeof(T) == typeof(string))
                    {
                        // Unlike SendGetRequest this uses if/else instead of an early return; the
                        // outcome is the same.
                        T callback = (T)Convert.ChangeType(responeJsonString, typeof(T));
                        finished(callback);
                    }
                    else
                    {
                        // 非字符串类型
                        T t = default(T);
                        try
                        {
                            t = JsonTool.FromJson<T>(responeJsonString);
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.LogError("json reader " + ex.Message + "url :" + uri.AbsoluteUri + ", json Text: [[[" + responeJsonString + "]]]");
                        }
                        finished(t);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("NDHttpRequest callback is null，uri: " + originalRequest.uri);
                    finished(default(T));
                }
            });
            // 设置请求头
            foreach (var item in dict)
            {
                // dict must not be null, because foreach over null throws; an empty dictionary
                // adds no extra headers. These are applied before the fixed Accept and
                // Content-Type headers below.
                httpRequest.SetHeader(item.Key, item.Value);
            }
            // 序列化Post参数
            string request = JsonTool.ToJson(body);
            // The body object is serialized by JsonTool and sent as UTF-8 bytes in RawData.
            httpRequest.RawData = Encoding.UTF8.GetBytes(request);
            httpRequest.SetHeader("Accept", "application/json");
            httpRequest.SetHeader("Content-Type", "application/json");
            // 设置超时时长
            httpRequest.ConnectTimeOut = TimeSpan.FromSeconds(ConnectTimeout);
            httpRequest.TimeOut = TimeSpan.FromSeconds(RequestTimeout);
            httpRequest.Send();
        }

        /// <summary>
        /// 发送Put请求
        /// </summary>
        public static void SendPutRequest<T>(Uri uri, object body, Dictionary<string, string> dict, HttpRequestFinished<T> finished) where T : class
        {
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                UnityEngine.Debug.LogError("url is Empty");
                finished(default(T));
                return;
            }
            HTTPMethods method = HTTPMethods.Put;
            NDHttpRequest httpRequest = new NDHttpRequest(uri, method, false, false, (NDHttpRequest originalRequest, NDHttpResponse reponse) =>
            {
                if (reponse != null)
                {
                    string responeJsonString = GetResponseData(originalRequest, reponse);
                    // PUT collects the result in t for both branches and calls finished once, at
                    // 173.
                    T t = default(T);
                    // 封装字符串类型
                    if (typeof(T) == typeof(string))
                    {
                        t = (T)Convert.ChangeType(responeJsonString, typeof(T));
                    }
                    else
                    {
                        // 封装非字符串类型
                        try
                        {
                            t = JsonTool.FromJson<T>(responeJsonString);
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.LogError("json reader " + ex.Message + "url :" + uri.AbsoluteUri + ", json Text:" + responeJsonString);
                        }
                    }
                    finished(t);
                }
                else
                {
                    UnityEngine.Debug.LogError("NDHttpRequest callback is null，uri: " + originalRequest.uri);
                    finished(default(T));
                }
            });
            // 设置请求头
            foreach (var item in dict)
            {
                httpRequest.SetHeader(item.Key, item.Value);
            }
            // 序列化Put参数
            string request = JsonTool.ToJson(body);
            httpRequest.RawData = Encoding.UTF8.GetBytes(request);
            httpRequest.SetHeader("Accept", "application/json");
            httpRequest.SetHeader("Content-Type", "application/json");
            // 设置超时时长
            httpRequest.ConnectTimeOut = TimeSpan.FromSeconds(ConnectTimeout);
            httpRequest.TimeOut = TimeSpan.FromSeconds(RequestTimeout);
            httpRequest.Send();
        }

        /// <summary>
        /// 发送Delete请求
        /// </summary>
        public static void SendDeleteRequest<T>(Uri uri, Dictionary<string, string> dict, HttpRequestFinished<T> finished) where T : class
        {
            // DELETE sends no body and sets no Accept or Content-Type header here; only the
            // caller's dict headers and the timeouts are applied.
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                UnityEngine.Debug.LogError("url is Empty");
                finished(default(T));
                return;
            }
            HTTPMethods method = HTTPMethods.Delete;
            NDHttpRequest httpRequest = new NDHttpRequest(uri, method, false, false, (NDHttpRequest originalRequest, NDHttpResponse reponse) =>
            {
                if (reponse != null)
                {
                    string responeJsonString = GetResponseData(originalRequest, reponse);
                    // 字符串类型
                    if (typeof(T) == typeof(string))
                    {
                        T callback = (T)Convert.ChangeType(responeJsonString, typeof(T));
                        finished(callback);
                    }
                    else
                    {
                        // 非字符串类型
                        T t = default(T);
                        try
                        {
                            t = JsonTool.FromJson<T>(responeJsonString);
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.LogError("json reader " + ex.Message + "url :" + uri.AbsoluteUri + ", json Text:" + responeJsonString);
                        }
                        finished(t);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("NDHttpRequest callback is null，uri: " + originalRequest.uri);
                    finished(default(T));
                }
            });
            // 设置请求头
            foreach (var item in dict)
            {
                httpRequest.SetHeader(item.Key, item.Value);
            }
            // 设置超时时长
            httpRequest.ConnectTimeOut = TimeSpan.FromSeconds(ConnectTimeout);
            httpRequest.TimeOut = TimeSpan.FromSeconds(RequestTimeout);
            httpRequest.Send();
        }
        /// <summary>
        /// 多线程上传文件
        /// </summary>
        public static NDCsHttpRequest UploadToCS<T>(Uri uri,string localFilePath, string distFilePath, string scope, HttpRequestFinished<T> finished, Progress progress) where T : class
        {
            // Returns null for a bad URI or when Upload throws; otherwise it returns the request
            // handle created by NDCSModule.Upload.
            if (uri == null || string.IsNullOrEmpty(uri.AbsoluteUri))
            {
                UnityEngine.Debug.LogError("url is Empty");
                finished(default(T));
                return null;
            }

            // Captured by both the completion and progress lambdas. It is set after a non-string
            // result is delivered, so progress reports arriving later are ignored.
            bool isUploadDone = false;
            NDCsHttpRequest httpRequest = null;
            try
            {
                httpRequest = m_CsModule.Upload(uri, localFilePath, distFilePath, scope, (NDHttpRequest originalRequest, NDHttpResponse response) =>
                {
                    if (response != null)
                    {
                        // The progress lambda never reports uploaded == uploadLength, so 1.0 is
                        // pushed here, only for a successful response with status 200, before the
                        // result callback.
                        if(response.IsSuccess && response.StatusCode==200)
						{
                            progress(1f);
						}
                        string respondeJsonString = GetResponseData(originalRequest, response);

                        // 字符串类型
                        if (typeof(T) == typeof(string))
                        {
                            T callback = (T)Convert.ChangeType(respondeJsonString, typeof(T));
                            finished(callback);
                        }
                        else
                        {
                            // 非字符串类型
                            T t = default(T);
                            try
                            {
                                t = JsonTool.FromJson<T>(respondeJsonString);
                            }
                            catch (Exception ex)
                            {
                                UnityEngine.Debug.LogError("json reader " + ex.Message + "url :" + uri.AbsoluteUri + ", json Text:" + respondeJsonString);
                            }
                            finished(t);
                            isUploadDone = true;
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("NDHttpRequest callback is null，uri: " + originalRequest.uri);
                        finished(default(T));
                    }
                }, (NDHttpRequest request, long uploaded, long uploadLength) =>
                {
                    // Once the upload is done, late progress callbacks are dropped so they cannot
                    // move the reported progress back below 1.
                    if (isUploadDone)
                    {
                        return;
                    }
                    // An unknown or zero length reports 0. With uploadLength ≤ 0, the range check
                    // below fails for any uploaded ≥ 0, so nothing else is reported.
                    if (uploadLength <= 0)
                    {
                        progress(0f);
                    }
                    // <0 上传结束
                    if (uploaded >= 0 && uploaded < uploadLength)
                    {
                        float tempprogress = Math.Min((float)uploaded / (float)uploadLength, 1);
                        tempprogress = (float)Math.Round(tempprogress, 2);
                        progress(tempprogress);
                    }
                }, (NDHttpRequest originalRequest, NDHttpResponse response) =>
                {
                }, (NDHttpRequest request) =>
                {
                    // The interruption callback logs and delivers null to finished.
                    UnityEngine.Debug.LogError("上传任务中断");
                    finished(default(T));
                }, m_FileChunkSize);
            }
            catch (Exception ex)
            {
                // Covers exceptions thrown synchronously while Upload sets up the transfer;
                // finished gets null, and httpRequest stays null for the return.
                finished(default(T));
                UnityEngine.Debug.LogError("Upload ResFile Fail,Error:" + ex.Message + " Url:" + uri + " LocalPath:" + localFilePath);
            }
            return httpRequest;
        }

        /// <summary>
        /// 处理http请求结果
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        static string GetResponseData(NDHttpRequest request, NDHttpResponse response)
        {
            // The success decision uses the request's own response and state through HttpError,
            // while the text comes from the response parameter.
            string msg = HttpError(request);
            string responeJsonString = "";
            // An empty message from HttpError means the response exists and reports IsSuccess;
            // only then is DataAsText returned.
            if (string.IsNullOrEmpty(msg))
            {
                responeJsonString = response.DataAsText;

            }
            else
            {
                responeJsonString = "";
            }
            return responeJsonString;
        }

        /// <summary>
        /// 处理http请求结果错误For Unity
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static string HttpError(NDHttpRequest request)
        {
            string msg = string.Empty;

            // No response at all: the message carries the exception text when there is one, else a
            // generic service error, plus the current URI.
            if (request.response == null)
            {
                if (request.Exception != null)
                {
                    msg = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    msg = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.response.IsSuccess)
            {
                // A response that is not IsSuccess includes status code, message, URI and the body
                // text in the error string.
                msg = "error code :" + request.response.StatusCode + ", message : " + request.response.Message + ", url:" + request.CurrentUri + "  [responsedata]: " + request.response.DataAsText;
            }

            // State logging runs regardless of msg. A Finished request with a failed status
            // produces a message but no state log, and states not listed here log nothing.
            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    UnityEngine.Debug.LogError("Send - Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                    break;
                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    UnityEngine.Debug.LogError("Send - Request Aborted!");
                    break;
                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    UnityEngine.Debug.LogError("Send - Connection Timed Out!");
                    break;
                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    UnityEngine.Debug.LogError("Send - Processing the request Timed Out!");
                    break;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                UnityEngine.Debug.LogError("HttpError!!! , Msg:" + msg);
            }
            // Empty string means no error; GetResponseData relies on this.
            return msg;
        }
    }
}
