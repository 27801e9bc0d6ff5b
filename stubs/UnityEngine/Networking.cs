// Part of the Unity engine stand-in: WWW, WWWForm and Networking.UnityWebRequest doing real HTTP (System.Net) and file:// reads.
// A request runs on a worker thread: isDone turns true as soon as it finishes (code may poll it), events fire on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP or file transfer.</summary>
    internal sealed partial class Transfer
    {
        public string Method = "GET", Url;
        public Dictionary<string, string> RequestHeaders = new Dictionary<string, string>();
        public byte[] Body;
        public int TimeoutSeconds;
        public long ResponseCode;
        public Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>();
        public byte[] Data;
        public string Error;
        public bool NetworkError;
        public volatile bool Done;
        public float Progress;

        /// <summary>The local path of a file URL ("file:///C:/x", "file:////abs", "/abs"), or null for a remote URL.</summary>
        internal static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string p = url.Substring(5);
                p = Uri.UnescapeDataString(p);
                if (p.Length > 3 && p[0] == '/' && p[1] == '/' && p[2] == '/' && char.IsLetter(p[3]) && p.Length > 4 && p[4] == ':') return p.Substring(3);
                while (p.StartsWith("//")) p = p.Substring(1);
                return p;
            }
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) return LocalPath(url.Substring(4).Split('!')[0]);
            if (url.Contains("://")) return null;
            return url;
        }

        public void Run()
        {
            try
            {
                string local = LocalPath(Url);
                if (local != null)
                {
                    if (!File.Exists(local)) { Error = "Cannot connect to destination host"; NetworkError = true; Data = new byte[0]; }
                    else Data = File.ReadAllBytes(local);
                    return;
                }
                if (Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) { RunHttp(new Uri(Url), Method, Body, 10); return; }
                var req = (HttpWebRequest)WebRequest.Create(Url);
                req.Method = Method;
                // (https only.) A connection a request: parts of one pack fetched at once queue on a host's two
                // connections, and a kept-alive one the server has dropped would hold the next request until its time-out.
                req.KeepAlive = false;
                if (TimeoutSeconds > 0) { req.Timeout = TimeoutSeconds * 1000; req.ReadWriteTimeout = TimeoutSeconds * 1000; }
                foreach (var h in RequestHeaders)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                    else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                    else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
                    else req.Headers[h.Key] = h.Value;
                }
                if (Body != null && Method != "GET" && Method != "HEAD")
                {
                    req.ContentLength = Body.Length;
                    using (var s = req.GetRequestStream()) s.Write(Body, 0, Body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse) { resp = (HttpWebResponse)we.Response; }
                using (resp)
                {
                    ResponseCode = (long)resp.StatusCode;
                    foreach (string k in resp.Headers.AllKeys) ResponseHeaders[k] = resp.Headers[k];
                    var ms = new MemoryStream();
                    using (var s = resp.GetResponseStream()) if (s != null) s.CopyTo(ms);
                    Data = ms.ToArray();
                    if (ResponseCode >= 400) Error = "HTTP/1.1 " + ResponseCode + " " + resp.StatusDescription;
                }
            }
            catch (WebException e) { Error = e.Status == WebExceptionStatus.Timeout ? "Request timeout" : "Cannot connect to destination host"; NetworkError = true; Data = Data ?? new byte[0]; }
            catch (IOException e) when (e.InnerException is System.Net.Sockets.SocketException) { Error = ((System.Net.Sockets.SocketException)e.InnerException).SocketErrorCode == System.Net.Sockets.SocketError.TimedOut ? "Request timeout" : "Cannot connect to destination host"; NetworkError = true; Data = Data ?? new byte[0]; }
            catch (System.Net.Sockets.SocketException) { Error = "Cannot connect to destination host"; NetworkError = true; Data = Data ?? new byte[0]; }
            catch (Exception e) { Error = e.Message; NetworkError = true; Data = Data ?? new byte[0]; }
            finally { Progress = 1f; Done = true; }
        }

        public void Start(Action finished)
        {
            // A thread of its own, as Unity's transfers run on native threads: a request blocked on a slow server must
            // not hold a pool thread that the sockets' own completions need.
            new Thread(() => { Run(); if (finished != null) finished(); }) { IsBackground = true, Name = "UnityWebRequest" }.Start();
        }
    }

    public partial class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public bool isDone { get; internal set; }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText()
        {
            var d = GetData();
            return d == null ? null : TextAsset.Utf8Text(d);
        }
        /// <summary>Receives the whole response (called once the transfer is done).</summary>
        internal virtual void Receive(byte[] data) { m_Data = data; isDone = true; }
        public virtual void Dispose() { }
    }
    public sealed partial class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
    }
    public sealed partial class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;
        public DownloadHandlerFile(string path) { m_Path = path; }
        public bool removeFileOnAbort { get; set; }
        internal override void Receive(byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_Path)));
            File.WriteAllBytes(m_Path, data ?? new byte[0]);
            isDone = true;
        }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
    }
    public sealed partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { if (m_Texture == null && m_Data != null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(m_Data); } return m_Texture; } }
        public static Texture2D GetContent(UnityWebRequest www) { var h = www.downloadHandler as DownloadHandlerTexture; return h != null ? h.texture : null; }
    }

    public partial class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }
    public sealed partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        readonly Transfer m_Transfer = new Transfer();
        UnityWebRequestAsyncOperation m_Op;
        bool m_Sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get { return m_Transfer.Url; } set { m_Transfer.Url = value; } }
        public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
        public string method { get { return m_Transfer.Method; } set { m_Transfer.Method = value; } }
        public int timeout { get { return m_Transfer.TimeoutSeconds; } set { m_Transfer.TimeoutSeconds = value; } }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>
        /// Both dispose flags default to false in this stub, whereas Unity's default to true, so
        /// Dispose here leaves the handlers undisposed unless a flag is set.
        /// </summary>
        public bool disposeDownloadHandlerOnDispose { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; }
        public bool chunkedTransfer { get; set; }
        /// <summary>
        /// Defaults to false in this stub; Unity's default is true.
        /// </summary>
        public bool useHttpContinue { get; set; }
        /// <summary>
        /// Defaults to 0 in this stub; Unity's default redirect limit is 32.
        /// </summary>
        public int redirectLimit { get; set; }

        public bool isDone { get { return m_Transfer.Done; } }
        public string error { get { return m_Transfer.Done ? m_Transfer.Error : null; } }
        public bool isNetworkError { get { return m_Transfer.Done && m_Transfer.NetworkError; } }
        public bool isHttpError { get { return m_Transfer.Done && m_Transfer.ResponseCode >= 400; } }
        public Result result
        {
            get
            {
                // Only InProgress, ConnectionError, ProtocolError or Success come out here: a
                // download handler failure sets error but gives no result of its own, where Unity
                // reports DataProcessingError.
                if (!m_Transfer.Done) return Result.InProgress;
                if (m_Transfer.NetworkError) return Result.ConnectionError;
                return m_Transfer.ResponseCode >= 400 ? Result.ProtocolError : Result.Success;
            }
        }
        public long responseCode { get { return m_Transfer.ResponseCode; } }
        /// <summary>
        /// Stays at 0 from send until done in this stub (uploadProgress too), whereas Unity reports
        /// the fraction transferred so far.
        /// </summary>
        public float downloadProgress { get { return m_Transfer.Done ? 1f : (m_Sent ? 0f : -1f); } }
        public float uploadProgress { get { return m_Transfer.Done ? 1f : (m_Sent ? 0f : -1f); } }
        public ulong downloadedBytes { get { return m_Transfer.Data == null ? 0UL : (ulong)m_Transfer.Data.Length; } }

        public void SetRequestHeader(string name, string value) { m_Transfer.RequestHeaders[name] = value; }
        public string GetRequestHeader(string name) { string v; return m_Transfer.RequestHeaders.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name)
        {
            foreach (var p in m_Transfer.ResponseHeaders) if (string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
            return null;
        }
        public Dictionary<string, string> GetResponseHeaders() { return m_Transfer.Done ? new Dictionary<string, string>(m_Transfer.ResponseHeaders) : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin a request more than once.");
            m_Sent = true;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (uploadHandler != null)
            {
                m_Transfer.Body = uploadHandler.m_Data;
                if (uploadHandler.contentType != null && GetRequestHeader("Content-Type") == null) SetRequestHeader("Content-Type", uploadHandler.contentType);
            }
            var op = m_Op;
            m_Transfer.Start(() =>
            {
                if (downloadHandler != null)
                {
                    try { downloadHandler.Receive(m_Transfer.Data); }
                    catch (Exception e) { m_Transfer.Error = e.Message; }
                }
                op.CompleteFromWorker();
            });
            return m_Op;
        }
        [Obsolete] public AsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Empty in this stub: the transfer still runs to its end and completes normally, while
        /// Unity's Abort halts the request as soon as it can.
        /// </summary>
        public void Abort() { }
        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWWTranscoder.URLEncode(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" });
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var p in formFields) form.AddField(p.Key, p.Value);
            return Post(uri, form);
        }
        public static string EscapeURL(string s) { return WWWTranscoder.URLEncode(s); }
        /// <summary>
        /// The encoding argument is ignored here and UTF-8 is always used, whereas Unity escapes
        /// with the encoding given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return WWWTranscoder.URLEncode(s); }
        public static string UnEscapeURL(string s) { return WWWTranscoder.URLDecode(s); }
        public static string UnEscapeURL(string s, Encoding e) { return WWWTranscoder.URLDecode(s); }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null); }
        /// <summary>
        /// The nonReadable flag is ignored in this stub; Unity makes the downloaded texture
        /// non-readable when it is true.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
    }

    internal static class WWWTranscoder
    {
        /// <summary>Form encoding as Unity does it: spaces become '+'.</summary>
        public static string URLEncode(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string URLDecode(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>An HTML form: fields url-encoded, or multipart when binary data is added.</summary>
    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        bool m_Multipart;
        readonly string m_Boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }
        void Add(string name, byte[] v, string file, string type) { m_Fields.Add(new KeyValuePair<string, byte[]>(name, v)); m_FileNames.Add(file); m_Types.Add(type); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } }; }
        }
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        if (i > 0) w("&");
                        w(WWWTranscoder.URLEncode(m_Fields[i].Key) + "=" + WWWTranscoder.URLEncode(Encoding.UTF8.GetString(m_Fields[i].Value)));
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    w("--" + m_Boundary + "\r\n");
                    w("Content-Disposition: form-data; name=\"" + m_Fields[i].Key + "\"" + (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"" : "") + "\r\n");
                    w("Content-Type: " + (m_Types[i] ?? "text/plain; charset=\"utf-8\"") + "\r\n\r\n");
                    ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
                    w("\r\n");
                }
                w("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>The old download class: a CustomYieldInstruction that is done when the transfer is.</summary>
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer m_Transfer = new Transfer();
        Texture2D m_Texture;

        public WWW(string url) { m_Transfer.Url = url; Begin(); }
        public WWW(string url, WWWForm form)
        {
            m_Transfer.Url = url; m_Transfer.Method = "POST"; m_Transfer.Body = form.data;
            foreach (var h in form.headers) m_Transfer.RequestHeaders[h.Key] = h.Value;
            Begin();
        }
        public WWW(string url, byte[] postData)
        {
            m_Transfer.Url = url;
            if (postData != null) { m_Transfer.Method = "POST"; m_Transfer.Body = postData; m_Transfer.RequestHeaders["Content-Type"] = "application/x-www-form-urlencoded"; }
            Begin();
        }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Transfer.Url = url;
            if (postData != null) { m_Transfer.Method = "POST"; m_Transfer.Body = postData; }
            if (headers != null) foreach (var h in headers) m_Transfer.RequestHeaders[h.Key] = h.Value;
            Begin();
        }
        /// <summary>A file is read at once; an HTTP request runs on a worker thread.</summary>
        void Begin()
        {
            if (Transfer.LocalPath(m_Transfer.Url) != null) m_Transfer.Run();
            else m_Transfer.Start(null);
        }

        public string url { get { return m_Transfer.Url; } }
        public bool isDone { get { return m_Transfer.Done; } }
        /// <summary>
        /// Jumps from 0 to 1 in this stub, unlike Unity's WWW, which reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress { get { return m_Transfer.Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Transfer.Done ? 1f : 0f; } }
        public int bytesDownloaded { get { return m_Transfer.Data == null ? 0 : m_Transfer.Data.Length; } }
        public override bool keepWaiting { get { return !m_Transfer.Done; } }
        public string error { get { return m_Transfer.Done ? m_Transfer.Error : null; } }
        public Dictionary<string, string> responseHeaders { get { return m_Transfer.Done ? new Dictionary<string, string>(m_Transfer.ResponseHeaders) : new Dictionary<string, string>(); } }
        public byte[] bytes { get { return m_Transfer.Done ? (m_Transfer.Data ?? new byte[0]) : new byte[0]; } }
        public string text { get { return TextAsset.Utf8Text(bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); }
                return m_Texture;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
        public void Dispose() { }

        public static string EscapeURL(string s) { return WWWTranscoder.URLEncode(s); }
        /// <summary>
        /// The encoding is ignored here too, as in UnityWebRequest.EscapeURL.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return WWWTranscoder.URLEncode(s); }
        public static string UnEscapeURL(string s) { return WWWTranscoder.URLDecode(s); }
        public static string UnEscapeURL(string s, Encoding e) { return WWWTranscoder.URLDecode(s); }
    }
}
