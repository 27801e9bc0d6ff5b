// Company library HTTPClient, written from its callers (110 HttpClientAdapt and QUANONEXRequestInterface): the ND HTTP
// module. An NDHttpRequest is sent over BestHTTP: on a worker thread, its callback called once on the main thread.
using System;
using System.Collections.Generic;

namespace HTTPModule
{
    public enum HTTPMethods { Get, Post, Put, Delete }

    /// <summary>Finished and the states after it are final (same order as BestHTTP's).</summary>
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    /// <summary>Called once on the main thread when the request ends; response is null when no answer came.</summary>
    public delegate void OnRequestFinishedDelegate(NDHttpRequest originalRequest, NDHttpResponse response);

    /// <summary>The answer to a request.</summary>
    public class NDHttpResponse
    {
        private readonly BestHTTP.HTTPResponse _response;

        internal NDHttpResponse(BestHTTP.HTTPResponse response) { _response = response; }

        public int StatusCode { get { return _response.StatusCode; } }
        public string Message { get { return _response.Message; } }
        public bool IsSuccess { get { return _response.IsSuccess; } }
        public string DataAsText { get { return _response.DataAsText; } }
    }

    public class NDHttpRequest
    {
        private readonly OnRequestFinishedDelegate _callback;
        private readonly bool _keepAlive, _disableCache;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private BestHTTP.HTTPRequest _current;
        private bool _aborted;

        public NDHttpRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            MethodType = methodType;
            _keepAlive = isKeepAlive;
            _disableCache = disableCache;
            _callback = callback;
            ConnectTimeOut = TimeSpan.FromSeconds(20);
            TimeOut = TimeSpan.FromSeconds(60);
        }

        public Uri uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public Uri CurrentUri { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        /// <summary>The answer once the request has ended; null when none came.</summary>
        public NDHttpResponse response { get; private set; }
        public byte[] RawData { get; set; }
        public TimeSpan ConnectTimeOut { get; set; }
        public TimeSpan TimeOut { get; set; }

        /// <summary>Sets a header, replacing an earlier value of the same name.</summary>
        public void SetHeader(string name, string value) { _headers[name] = value; }

        public void Send() { NDHttpManager.Instance.SendRequest(this); }

        /// <summary>Stops the request: its end is reported as Aborted.</summary>
        public virtual void Abort()
        {
            _aborted = true;
            if (_current != null) _current.Abort();
        }

        protected bool Aborted { get { return _aborted; } }

        /// <summary>Starts the request (NDHttpManager.SendRequest).</summary>
        internal virtual void Start()
        {
            Transmit(null, RawData, () => { if (_callback != null) _callback(this, response); });
        }

        /// <summary>
        /// One exchange with the server at uri: fields (multipart when given) or body; when it ends, State, Exception,
        /// response and CurrentUri describe it and done runs on the main thread.
        /// </summary>
        protected void Transmit(Action<BestHTTP.HTTPRequest> addFields, byte[] body, Action done)
        {
            State = HTTPRequestStates.Queued;
            var request = new BestHTTP.HTTPRequest(uri, (BestHTTP.HTTPMethods)Enum.Parse(typeof(BestHTTP.HTTPMethods), MethodType.ToString()),
                (req, resp) =>
                {
                    State = (HTTPRequestStates)(int)req.State;
                    Exception = req.Exception;
                    CurrentUri = req.CurrentUri;
                    response = resp == null ? null : new NDHttpResponse(resp);
                    done();
                });
            foreach (var h in _headers) request.AddHeader(h.Key, h.Value);
            if (!_keepAlive) request.AddHeader("Connection", "close");
            request.DisableCache = _disableCache;
            request.ConnectTimeout = ConnectTimeOut;
            request.Timeout = TimeOut;
            if (addFields != null) addFields(request);
            else request.RawData = body;
            _current = request;
            if (_aborted) request.Abort();
            request.Send();
            State = HTTPRequestStates.Processing;
        }

        protected OnRequestFinishedDelegate Callback { get { return _callback; } }
    }

    /// <summary>Sends requests.</summary>
    public class NDHttpManager
    {
        private static readonly NDHttpManager s_Instance = new NDHttpManager();
        public static NDHttpManager Instance { get { return s_Instance; } }

        public void SendRequest(NDHttpRequest request) { request.Start(); }
    }
}
