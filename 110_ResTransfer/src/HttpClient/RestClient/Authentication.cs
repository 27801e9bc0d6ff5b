using System;
using System.Collections.Generic;
using VLAuthorization;

namespace ResTransfer.HttpClient.RestClient
{
    /// <summary>
    /// Headers of a signed JSON request to the resource services: the MAC Authorization of the user's token
    /// (VLAuthorization, set by UCManager.SetMacToken) over the method, the path with query and the host, plus the
    /// JSON Accept and Content-Type. Callers add them only when UCManager has a token.
    /// </summary>
    public class Authentication
    {
        public static Dictionary<string, string> getJsonHeader(string method, Uri uri)
        {
            return new Dictionary<string, string>
            {
                { "Authorization", Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host) },
                { "Accept", "application/json" },
                { "Content-Type", "application/json" },
            };
        }
    }
}
