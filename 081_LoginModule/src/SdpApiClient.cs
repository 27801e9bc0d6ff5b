/*
 * Sends HTTP requests without blocking the caller. Each public method packs its arguments into a
 * ThreadParam and starts a background thread. That thread checks the arguments, serializes any
 * body with SdpJsonConverter, sends it through URLRequest and turns the reply into T with
 * ParseResult. The result is passed to the finished callback on that worker thread, and every
 * failure shows up as null.
 */
using System;
using System.Text;
using System.Web;
using System.Net;
using System.Threading;
using UnityEngine;

namespace LoginModule
{
    internal class SdpApiClient
    {
        /// <summary>
        /// 获取返回数据委托
        /// </summary>
        /// <typeparam name="T">返回数据类型</typeparam>
        /// <param name="back">返回的数据</param>
        public delegate void GetFinished<T>(T back);

        /// <summary>
        /// 接口调用返回数据委托
        /// </summary>
        /// <typeparam name="T">返回数据类型</typeparam>
        /// <param name="t">接口调用返回值</param>
        public delegate void PostFinished<T>(T t); 

        private readonly int timeout;
        private readonly string host;

        /// <summary>
        /// Post returns at once. finished runs on the new worker thread, not on Unity's main
        /// thread. No mac is set here, so it stays null for POST.
        /// </summary>
        public void Post<T>(string url, object data, Action<T> finished) where T : class
        {
            ThreadParam<T> param = new ThreadParam<T>();
            param.url = url;
            param.data = data;
            param.finished = finished;
            Thread thread = new Thread(PostThread<T>);
            // Background threads do not keep the process alive, so a request still running at exit
            // is abandoned.
            thread.IsBackground = true;
            thread.Name = "PostThread" + Guid.NewGuid();
            thread.Start(param);
        }

        private void PostThread<T>(object obj) where T : class
        {
            ThreadParam<T> param = obj as ThreadParam<T>;
            if (param == null) return;
            // Each failed check logs the error and passes null to finished. Callers therefore see
            // null alike for bad input, network errors and unparseable replies.
            if (string.IsNullOrEmpty(param.url))
            {
                ShowError("url is Empty");
                param.finished(null);
                return;
            }
            if (param.data == null)
            {
                ShowError("data is Empty");
                param.finished(null);
                return;
            }
            URLRequest urlRequest = new URLRequest();
            try
            {
                string json = SdpJsonConverter.ToJson(param.data);
                string result = urlRequest.PostString(param.url, "POST", json);
                T t = ParseResult<T>(result);
                // finished is called inside the try block, so an exception it throws is logged and
                // finished is then called a second time with null.
                param.finished(t);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                param.finished(null);
                return;
            }
        }

        /// <param name="url">url地址</param>
        /// <param name="data">参数</param>
        /// <param name="finished">完成后的回调</param>
        public void Patch<T>(string url, object data, Action<T> finished, string mac = "") where T : class
        {
            ThreadParam<T> param = new ThreadParam<T>();
            param.url = url;
            param.data = data;
            // An omitted mac defaults to an empty string; it is forwarded to PatchString with the
            // JSON body.
            param.mac = mac;
            param.finished = finished;
            Thread thread = new Thread(PatchThread<T>);
            thread.IsBackground = true;
            thread.Name = "PatchThread" + Guid.NewGuid();
            thread.Start(param);
        }

        private void PatchThread<T>(object obj) where T : class
        {
            ThreadParam<T> param = obj as ThreadParam<T>;
            if (param == null) return;
            if (string.IsNullOrEmpty(param.url))
            {
                ShowError("url is Empty");
                param.finished(null);
                return;
            }
            if (param.data == null)
            {
                ShowError("data is Empty");
                param.finished(null);
                return;
            }
            URLRequest urlRequest = new URLRequest();
            try
            {
                string json = SdpJsonConverter.ToJson(param.data);
                string result = urlRequest.PatchString(param.url, "POST", json, param.mac);
                T t = ParseResult<T>(result);
                param.finished(t);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                param.finished(null);
                return;
            }
        }

        /// <summary>
        /// Get sends no body. An empty url gives null to finished without logging anything.
        /// </summary>
        public void Get<T>(string url, Action<T> finished, string mac = "") where T : class
        {
            ThreadParam<T> param = new ThreadParam<T>();
            param.url = url;
            param.data = null;
            param.mac = mac;
            param.finished = finished;
            Thread thread = new Thread(GetThread<T>);
            thread.IsBackground = true;
            thread.Name = "GetThread" + Guid.NewGuid();
            thread.Start(param);
        }

        private void GetThread<T>(object obj) where T : class
        {
            ThreadParam<T> param = obj as ThreadParam<T>;
            if (param == null) return;
            if (string.IsNullOrEmpty(param.url))
            {
                param.finished(null);
                return;
            }
            try
            {
                URLRequest urlRequest = new URLRequest();
                string result = urlRequest.GetString(param.url, param.mac);
                param.finished(ParseResult<T>(result));
            }
            catch (Exception)
            {
                param.finished(null);
            }
        }

        /// <summary>
        /// 返回数据转换
        /// </summary>
        /// <typeparam name="T">返回类型</typeparam>
        /// <param name="json">json数据</param>
        /// <returns>T</returns>
        protected virtual T ParseResult<T>(string json) where T : class
        {
            try
            {
                // An empty or null reply gives null without parsing. A parse failure logs the type
                // name, the raw JSON and the exception, and also gives null.
                return string.IsNullOrEmpty(json) ? null : SdpJsonConverter.FromJson<T>(json);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Parse json to class {0} error. Json {1}. error : {2}", typeof(T).FullName,
                    json, e));
                return null;
            }
        }

        /// <summary>
        /// 获取到请求WebRequest
        /// </summary>
        /// <param name="request">WebRequest</param>
        protected virtual void OnGetWebRequest(WebRequest request)
        {
            // A Host header is added only when host is not null.
            if (host != null) (request as HttpWebRequest).Headers.Add("Host", host);
        }

        /// <summary>
        /// 当调用原地址创建Uri时。
        /// 如果不重写此方法，返回原有的Uri。
        /// </summary>
        protected virtual Uri OnCreateWebRequestUri(Uri uri)
        {
            // Returns the Uri unchanged unless a subclass overrides it to rewrite the address.
            return uri;
        }

        private void ShowError(string error)
        {
            Debug.LogError(error);
        }
    }

    /// <summary>
    /// Carries one request's arguments into the thread, because Thread.Start takes a single object;
    /// the worker casts it back with the same T, and a failed cast makes it return without a
    /// callback.
    /// </summary>
    internal class ThreadParam<T> where T : class
    {
        public string url;
        public object data;
        public string mac;
        public Action<T> finished;
    }
}
