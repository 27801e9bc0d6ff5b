// Stand-in for the BestHTTP library, written from its callers: HTTPRequest sends a real HTTP request
// (HttpWebRequest) on a worker thread and reports to its callback on the main thread (see HTTPManager).
// The request is an IEnumerator, so a coroutine can yield it until it has finished.
// Timeout bounds a whole request (not a streamed one); ConnectTimeout bounds waiting for a streamed
// request's answer. Cookies that answers set are kept and sent again (BestHTTP.Cookies.CookieJar).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using BestHTTP.Cookies;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    /// <summary>Finished and the states after it are final: the callback has been called with them.</summary>
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    /// <summary>Called on the main thread: once when the request ends; a streamed request also calls it as parts arrive (state Processing).</summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>A proxy the request goes through.</summary>
    public class HTTPProxy
    {
        internal readonly Uri Address;

        public HTTPProxy(Uri address) { Address = address; }
    }

    public class HTTPRequest : IEnumerator
    {
        private readonly OnRequestFinishedDelegate _callback;
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private HTTPForm _form;
        private WWWForm _unityForm;
        private HttpWebRequest _web;
        private volatile bool _aborted, _timedOut;
        private volatile HTTPRequestStates _state = HTTPRequestStates.Initial;
        private Uri _currentUri;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            _callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
            StreamFragmentSize = 4096;
        }

        public Uri Uri { get; private set; }
        /// <summary>The address answered last (after redirects).</summary>
        public Uri CurrentUri { get { return _currentUri ?? Uri; } }
        public HTTPMethods MethodType { get; set; }
        public HTTPRequestStates State { get { return _state; } }
        /// <summary>Why the request ended in Error (null otherwise).</summary>
        public Exception Exception { get; private set; }
        /// <summary>The answer; null when none came (error, abort, time-out).</summary>
        public HTTPResponse Response { get; private set; }
        /// <summary>The body, sent when no field was added.</summary>
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        /// <summary>The body reaches the callback in fragments of StreamFragmentSize bytes (HTTPResponse.GetStreamedFragments).</summary>
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }
        /// <summary>This stand-in keeps no cache, so there is nothing to turn off.</summary>
        public bool DisableCache { get; set; }
        public HTTPProxy Proxy { get; set; }

        public void AddHeader(string name, string value) { _headers.Add(new KeyValuePair<string, string>(name, value)); }

        /// <summary>Asks for the body from byte firstBytePos on (to resume a download).</summary>
        public void SetRangeHeader(int firstBytePos) { AddHeader("Range", "bytes=" + firstBytePos + "-"); }

        public void AddField(string fieldName, string value) { Form.AddField(fieldName, value); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            Form.AddBinaryData(fieldName, content, fileName, mimeType);
        }

        /// <summary>Sends the engine's form as it encodes it (its body and Content-Type).</summary>
        public void SetFields(WWWForm wwwForm) { _unityForm = wwwForm; }

        private HTTPForm Form { get { return _form ?? (_form = new HTTPForm()); } }

        public HTTPRequest Send()
        {
            if (_state != HTTPRequestStates.Initial) return this;
            HTTPManager.Setup();
            _state = HTTPRequestStates.Queued;
            // A thread of its own: a request blocked on a slow server must not hold a pool thread that the sockets'
            // own completions need.
            new Thread(Run) { IsBackground = true, Name = "HTTPRequest" }.Start();
            return this;
        }

        /// <summary>Stops the request; its callback then reports Aborted (unless it has already been called).</summary>
        public void Abort()
        {
            _aborted = true;
            var web = _web;
            if (web != null) web.Abort();
        }

        // IEnumerator: a coroutine yielding the request waits until it has finished.
        public object Current { get { return null; } }
        public bool MoveNext() { return _state < HTTPRequestStates.Finished; }
        public void Reset() { throw new NotSupportedException(); }

        private void Run()
        {
            _state = HTTPRequestStates.Processing;
            Timer timer = null;
            try
            {
                var web = (HttpWebRequest)WebRequest.Create(Uri);
                web.Method = MethodType.ToString().ToUpperInvariant();
                web.CookieContainer = CookieJar.Container;
                if (Proxy != null) web.Proxy = new WebProxy(Proxy.Address);
                web.Timeout = (int)(UseStreaming ? ConnectTimeout : Timeout).TotalMilliseconds;
                web.ReadWriteTimeout = (int)(UseStreaming ? ConnectTimeout : Timeout).TotalMilliseconds;
                foreach (var h in _headers) SetHeader(web, h.Key, h.Value);

                byte[] body = RawData;
                string contentType = null;
                if (_unityForm != null)
                {
                    body = _unityForm.data;
                    _unityForm.headers.TryGetValue("Content-Type", out contentType);
                }
                else if (_form != null)
                    body = _form.Encode(out contentType);
                if (contentType != null && web.ContentType == null) web.ContentType = contentType;

                _web = web;
                if (_aborted) throw new WebException("aborted", WebExceptionStatus.RequestCanceled);
                if (!UseStreaming)
                    timer = new Timer(_ => { _timedOut = true; web.Abort(); }, null, (int)Timeout.TotalMilliseconds, System.Threading.Timeout.Infinite);
                if (body != null && MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head)
                {
                    web.ContentLength = body.Length;
                    using (var s = web.GetRequestStream()) s.Write(body, 0, body.Length);
                }

                HttpWebResponse resp;
                try { resp = (HttpWebResponse)web.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse) { resp = (HttpWebResponse)we.Response; }
                using (resp)
                {
                    _currentUri = resp.ResponseUri;
                    var response = new HTTPResponse((int)resp.StatusCode, resp.StatusDescription, resp.Headers);
                    using (var stream = resp.GetResponseStream())
                    {
                        if (UseStreaming)
                        {
                            Response = response;
                            ReadFragments(stream, response);
                        }
                        else
                        {
                            var ms = new MemoryStream();
                            if (stream != null) stream.CopyTo(ms);
                            response.Data = ms.ToArray();
                            Response = response;
                        }
                    }
                }
                End(HTTPRequestStates.Finished, null);
            }
            catch (Exception e)
            {
                var we = e as WebException;
                if (_aborted) End(HTTPRequestStates.Aborted, null);
                else if (_timedOut) End(HTTPRequestStates.TimedOut, null);
                else if (we != null && we.Status == WebExceptionStatus.Timeout)
                    End(UseStreaming && Response == null ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.TimedOut, null);
                else End(HTTPRequestStates.Error, e);
            }
            finally
            {
                if (timer != null) timer.Dispose();
            }
        }

        /// <summary>Reads the body in fragments; the callback hears of new ones on the main thread.</summary>
        private void ReadFragments(Stream stream, HTTPResponse response)
        {
            int size = Math.Max(1, StreamFragmentSize);
            var fragment = new byte[size];
            int filled = 0, read;
            while (stream != null && (read = stream.Read(fragment, filled, size - filled)) > 0)
            {
                filled += read;
                if (filled < size) continue;
                if (response.AddFragment(fragment)) HTTPManager.Post(Progress);
                fragment = new byte[size];
                filled = 0;
            }
            if (filled > 0)
            {
                var last = new byte[filled];
                Array.Copy(fragment, last, filled);
                response.AddFragment(last);
            }
        }

        private void Progress()
        {
            if (_aborted || _state >= HTTPRequestStates.Finished || _callback == null) return;
            _callback(this, Response);
        }

        /// <summary>From the worker: the final state and the callback are set on the main thread.</summary>
        private void End(HTTPRequestStates state, Exception error)
        {
            HTTPManager.Post(() =>
            {
                if (_aborted) state = HTTPRequestStates.Aborted;
                if (state != HTTPRequestStates.Finished) Response = null;
                else if (Response != null) Response.IsStreamingFinished = true;
                Exception = error;
                _state = state;
                if (_callback != null) _callback(this, Response);
            });
        }

        private static void SetHeader(HttpWebRequest web, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": web.ContentType = value; break;
                case "accept": web.Accept = value; break;
                case "user-agent": web.UserAgent = value; break;
                case "referer": web.Referer = value; break;
                case "host": web.Host = value; break;
                case "connection":
                    if (string.Equals(value, "close", StringComparison.OrdinalIgnoreCase)) web.KeepAlive = false;
                    break;
                case "range":
                    string from = value.StartsWith("bytes=") ? value.Substring(6).TrimEnd('-') : value;
                    long first;
                    if (long.TryParse(from, out first)) web.AddRange(first);
                    break;
                case "content-length": break;
                default: web.Headers.Add(name, value); break;
            }
        }
    }
}
