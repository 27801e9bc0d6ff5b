/*
 * Holds what one HTTP call needs: the address parts, the method, a JSON body, headers, and the
 * success and error callbacks. Connect runs NetworkModule.CHttp on this object inside a Task.
 * CHttp reads Headers while it builds the request, so headers, including the one added by
 * AddLoginHeader, must be in place by then.
 */
using System.Collections.Generic;
using BestHTTP;
using TempAPPCommon;

namespace JaldaRex
{
    public class NetworkRequest
    {
        public OnRequestFinished onRequestFinished;
        public OnRequestFinished onRequestFinishedError;
        public string scheme = "http://";
        public string host;
        public string url;
        private Dictionary<string, string> headers;
        public HTTPMethods method = HTTPMethods.Get;
        public string data;
        private Task task;

        public NetworkRequest() { }

        public NetworkRequest(string host, string url, OnRequestFinished callback, HTTPMethods method)
        {
            this.host = host;
            this.url = url;
            onRequestFinished = callback;
            this.method = method;
        }

        public Dictionary<string, string> Headers
        {
            get
            {
                // The getter creates the dictionary on first access. Only the setter can leave it
                // null.
                if (headers == null)
                {
                    headers = new Dictionary<string, string>();
                }
                return headers;
            }
            set
            {
                headers = value;
            }
        }

        public Task Connect(params object[] args)
        {
            task = Task.CreateTask(NetworkModule.Instance.CHttp(this, args), true);
            return task;
        }

        public void Stop()
        {
            // This stops the task from the most recent Connect.
            task.Stop();
        }

        public void AddLoginHeader()
        {
            if (LoginModule.Instance.isLogin)
            {
                string nonce = MathMethods.GetNonce();
                // Every method except Post is signed as "GET".
                string m = method == BestHTTP.HTTPMethods.Post ? "POST" : "GET";
                string mac = MathMethods.Hmac(LoginModule.Instance.GetMackey(), nonce, m, this.url, this.host);
                // Dictionary.Add throws if "Authorization" is already present, so calling this
                // twice on one request fails.
                Headers.Add("Authorization", MathMethods.Authorization(LoginModule.Instance.GetAccessToken(), nonce, mac));
            }
        }

        public delegate void OnRequestFinished(HTTPResponse response, params object[] args);
    }
}
