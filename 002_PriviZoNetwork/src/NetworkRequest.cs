/*
 * Describes one HTTP call (host, path, scheme, method, body, headers and three callbacks) and
 * starts it by handing itself to NetworkModule.Instance.CHttp, run as a NetworkTask on a new
 * thread. The args given to Connect or AddArgs are stored and passed along, which is how handlers
 * receive values such as a caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Net;

using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network
{
    public class NetworkRequest
    {
        public UnityAction<HTTPRequest, object[]> onRequestFinished;
        public UnityAction<HTTPRequest, object[]> onRequestFinishedError;
        public UnityAction<HTTPRequest, object[]> onRequestFinishedFinal;
        public NetworkRequest() { }
        public NetworkRequest(string host, string url, UnityAction<HTTPRequest, object[]> callback, HTTPMethods method)
        {
            this.host = host;
            this.url = url;
            this.onRequestFinished = callback;
            this.method = method;
        }

		public string Authorization { get { return authorization; } }
        public string host;
        public string url;
        Dictionary<string, string> headers;
        /// <summary>
        /// Created on first read, so callers can Add headers without setting the dictionary first.
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get
            {
                if (headers == null)
                {
                    headers = new Dictionary<string, string>();
                }
                return headers;
            }
            set
            {
                this.headers = value;
            }
        }

        public HTTPMethods method;
        public string data;
        /// <summary>
        /// Defaults to plain http; the login and password requests set https explicitly.
        /// </summary>
        public string scheme = "http://";
        private NetworkTask task;
        private string authorization;
        public NetworkTask Connect(params object[] args)
        {
            this.args = args;
            task = NetworkTask.CreateTask(NetworkModule.Instance.CHttp(this, args), runOnNewthread: true);
            return task;
        }

		/// <summary>
		/// Reuses args from an earlier Connect or AddArgs, and passes null if neither was called.
		/// </summary>
		public NetworkTask Connect()
		{
            task = NetworkTask.CreateTask(NetworkModule.Instance.CHttp(this, args), runOnNewthread: true);
            return task;
		}

        public bool errorActionHasCalled = false;
        public void AddArgs(params object[] args)
		{
            this.args = args;
		}

        /// <summary>
        /// Stops the task created by the last Connect, so Connect must have been called first.
        /// </summary>
        public void Stop()
		{
            task.Stop();
		}

        internal void SetAuthorization(string str)
		{
            this.onRequestFinished = null;
            this.onRequestFinishedFinal = null;
            this.authorization = str;
		}

        internal object[] args;
        private Action onGetIdentifyCode;
        private HTTPMethods get;
    }
}
