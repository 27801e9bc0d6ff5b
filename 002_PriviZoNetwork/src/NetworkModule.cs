using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PriviZo.Network
{
    /// <summary>
    /// Sends the network layer's requests. The hosts the code names (the user centre's per environment, the AI services')
    /// are reached where StreamingAssets/PriviZoNetwork/Network.json's "Hosts" table sends them: a host listed there
    /// is replaced, with the request's scheme, by the base address given (e.g. "http://localhost:8002/uc"); other
    /// hosts are asked as named.
    /// </summary>
    public class NetworkModule
    {
        private static NetworkModule s_Instance;
        private static readonly object s_Locker = new object();

        public static NetworkModule Instance
        {
            get
            {
                lock (s_Locker)
                {
                    return s_Instance ?? (s_Instance = new NetworkModule());
                }
            }
        }

        /// <summary>host as the code names it → base address it is served at.</summary>
        public readonly Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Network.json as read (null when there is none).</summary>
        public JObject Config { get; private set; }

        private NetworkModule()
        {
            string file = Path.Combine(Application.streamingAssetsPath, "PriviZoNetwork/Network.json");
            if (!File.Exists(file)) return;
            Config = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
            var hosts = Config["Hosts"] as JObject;
            if (hosts == null) return;
            foreach (var p in hosts.Properties()) Hosts[p.Name] = (string)p.Value;
        }

        /// <summary>The address a request goes to: scheme, host and url, or the host's base address and url.</summary>
        public string GetAddress(string scheme, string host, string url)
        {
            string mapped;
            if (host != null && Hosts.TryGetValue(host, out mapped)) return mapped.TrimEnd('/') + url;
            return scheme + host + url;
        }

        /// <summary>
        /// Sends one request and reports to its callbacks once the answer is in: a success status to onRequestFinished,
        /// an error status or no answer to onRequestFinishedError; onRequestFinishedFinal hears every outcome. The extra
        /// args go to the callbacks unchanged.
        /// </summary>
        public IEnumerator CHttp(NetworkRequest netRequest, params object[] args)
        {
            string lurl = GetAddress(netRequest.scheme, netRequest.host, netRequest.url);
            var request = new HTTPRequest(new Uri(lurl), netRequest.method, (req, resp) => NetworkException.Instance.CatchException(req, resp));
            request.AddHeader("Accept", "application/json");
            bool contentType = false;
            foreach (var item in netRequest.Headers)
            {
                request.AddHeader(item.Key, item.Value);
                contentType |= string.Equals(item.Key, "Content-Type", StringComparison.OrdinalIgnoreCase);
            }
            if (!contentType) request.AddHeader("Content-Type", "application/json");
            if (netRequest.Authorization != null) request.AddHeader("Authorization", netRequest.Authorization);
            request.Timeout = TimeSpan.FromSeconds(80);
            if (netRequest.data != null && netRequest.method != HTTPMethods.Get && netRequest.method != HTTPMethods.Head)
            {
                request.RawData = Encoding.UTF8.GetBytes(netRequest.data);
            }
            request.Send();
            yield return request;

            var response = request.Response;
            if (response != null && response.IsSuccess)
            {
                if (netRequest.onRequestFinished != null) netRequest.onRequestFinished(request, args);
            }
            else
            {
                Debug.Log("C" + netRequest.method + " " + lurl + " failed: "
                    + (response != null ? response.StatusCode + " " + response.DataAsText : request.State.ToString()));
                if (netRequest.onRequestFinishedError != null && !netRequest.errorActionHasCalled)
                {
                    netRequest.errorActionHasCalled = true;
                    netRequest.onRequestFinishedError(request, args);
                }
            }
            if (netRequest.onRequestFinishedFinal != null) netRequest.onRequestFinishedFinal(request, args);
        }
    }
}
