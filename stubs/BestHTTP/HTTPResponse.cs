// Stand-in for the BestHTTP library, written from its callers: HTTPResponse, the answer to an HTTPRequest
// (status, reason, headers, body as text, or the body's fragments for a streamed request).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly WebHeaderCollection _headers;
        private List<byte[]> _fragments = new List<byte[]>();

        internal HTTPResponse(int statusCode, string message, WebHeaderCollection headers)
        {
            StatusCode = statusCode;
            Message = message;
            _headers = headers;
        }

        public int StatusCode { get; private set; }
        /// <summary>The status line's reason ("OK", "Not Found"...).</summary>
        public string Message { get; private set; }
        /// <summary>2xx, or 304 Not Modified.</summary>
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
        public byte[] Data;

        /// <summary>The body as UTF-8 text (a leading byte-order mark is dropped).</summary>
        public string DataAsText
        {
            get
            {
                if (Data == null) return null;
                int skip = Data.Length >= 3 && Data[0] == 0xEF && Data[1] == 0xBB && Data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(Data, skip, Data.Length - skip);
            }
        }

        public string GetFirstHeaderValue(string name)
        {
            string v = _headers == null ? null : _headers[name];
            return v == null ? null : v.Split(',')[0].Trim();
        }

        /// <summary>The Content-Range the server answered with, or null when it sent the whole body.</summary>
        public HTTPRange GetRange()
        {
            string v = GetFirstHeaderValue("Content-Range");
            return string.IsNullOrEmpty(v) ? null : new HTTPRange(v);
        }

        /// <summary>Streaming: the fragments received since the last call, or null when there are none.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            lock (this)
            {
                if (_fragments.Count == 0) return null;
                var taken = _fragments;
                _fragments = new List<byte[]>();
                return taken;
            }
        }

        /// <summary>Streaming: true in the last call of the callback, once the whole body has been read.</summary>
        public bool IsStreamingFinished { get; internal set; }

        /// <summary>Adds a fragment; true when it is the first one not yet taken.</summary>
        internal bool AddFragment(byte[] fragment)
        {
            lock (this)
            {
                _fragments.Add(fragment);
                return _fragments.Count == 1;
            }
        }
    }

    /// <summary>A Content-Range header ("bytes FIRST-LAST/LENGTH"); callers only ask whether there is one.</summary>
    public sealed class HTTPRange
    {
        internal readonly string Value;

        internal HTTPRange(string value) { Value = value; }
    }
}
