/*
 * Builds the authentication data for REST calls on top of the shared Authorization singleton.
 * InitAuthorization must run first: it seeds the singleton with the token, MAC and both clocks,
 * and sets IsInit. The header builders read IsInit and add the signed Authorization value only
 * after that. The signature is computed per request from the HTTP method, the path with query, and
 * the host, so every request needs its own call. getAuthentication and GetAuthentication skip the
 * IsInit check and call the singleton directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using VLAuthorization;
using Newtonsoft.Json;
using BestHTTP;
using BestHTTP.Forms;
using Retrofit;

namespace PririNia.RestClient
{
    public static class Authentication
    {

        /// <summary>
        /// Stays false until InitAuthorization runs, and nothing here resets it; the header
        /// builders check it.
        /// </summary>
        private static bool IsInit = false;

        /// <summary>
        /// Both times go to the singleton together, so signatures can account for the gap between
        /// the server clock and the client clock.
        /// </summary>
        public static void InitAuthorization(string accessToken,string Mac, DateTime serverTime, DateTime clientTime)
        {
            Authorization.Instance.Init(accessToken, Mac, serverTime, clientTime);
            IsInit = true;
        }

        /// <summary>
        /// 报文请求参数
        /// </summary>
        /// <param name="method"></param>
        /// <param name="url"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        public static WWWForm getAuthentication(string method,string url,string host)
        {
            // Puts the values into Unity WWWForm fields rather than request headers, and does this
            // whatever IsInit is.
            WWWForm form = new WWWForm();
            //将认证信息添加到WWWForm
            form.AddField("Authorization", Authorization.Instance.GetAuthorization(method, url, host));
            form.AddField("Accept", "application/json");
            form.AddField("bysyskey", "YOUR_BYSYS_KEY");
            return form;
        }

        public static string GetAuthentication(string method, string url, string host)
        {
            return Authorization.Instance.GetAuthorization(method, url, host);
        }


        /// <summary>
        /// 报文请求header
        /// </summary>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getHeader(string method, Uri uri)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Before initialization the result is an empty dictionary, so the request goes out
            // with no auth or Accept header.
            if (IsInit)
            {
                // The signature uses PathAndQuery and Host. For a URI with path /v1/items and
                // query ?page=2, it signs "/v1/items?page=2" plus a host name without scheme or
                // port.
                headers.Add("Authorization", Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host));
                headers.Add("Accept", "application/json");
                headers.Add("bysyskey", "YOUR_BYSYS_KEY");
            }
            return headers;
        }


        /// <summary>
        /// 报文请求headerJson
        /// </summary>
        /// <param name="method"></param>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getJsonHeader(string method, Uri uri)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            if (IsInit)
            {
                headers.Add("Authorization",
                    Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host));
                headers.Add("Accept", "application/json");
                headers.Add("Content-Type", "application/json");
                headers.Add("bysyskey", "YOUR_BYSYS_KEY");
            }
            else
            {
                // Before initialization only the JSON content type is sent, so bodies can still be
                // posted without signing.
                headers.Add("Content-Type", "application/json");
            }

            return headers;
        }
    }
}
