/*
 * Assembles a request Uri: the constructor makes the base URL end in a slash, SetFunName and
 * AddParam gather the path segment and escaped query pairs, and GetUri concatenates them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace ResTransfer.Common.HttpClient
{
    class RequestUrlHelper
    {
        /// <summary>
        /// Entries are escaped and ampersand-prefixed, kept in insertion order.
        /// </summary>
        List<string> m_listParam = new List<string>();
        Dictionary<string, string> m_dicHead = new Dictionary<string, string>();
        string m_strRequestUrl = "";
        string m_strRequestFun = "";

        public RequestUrlHelper(string baseUrl)
        {
            m_strRequestUrl = CheckUrl(baseUrl);
        }
        ~RequestUrlHelper()
        {

        }
        public void SetFunName(string funName)
        {
            m_strRequestFun = funName;
        }
        public void AddParam(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // A null value becomes empty, so key a gives &a=.
            var val = "&" + key + "=" + Uri.EscapeDataString(value ?? "");
            m_listParam.Add(val);
        }
        public void AddHead(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
        }
        public System.Uri GetUri()
        {
            string param = "";
            foreach (var v in m_listParam)
            {
                param += v;
            }
            // Turns the leading ampersand into a question mark: &a=1&b=2 becomes ?a=1&b=2; without
            // params no query is added.
            if (param.StartsWith("&"))
            {
                param = "?" + param.Substring(1);
            }
            return new System.Uri(m_strRequestUrl + m_strRequestFun + param);
        }
        string CheckUrl(string url)
        {
            // Keeps the function name a separate path segment.
            if (!url.EndsWith("/"))
            {
                url = url + "/";
            }
            return url;
        }
    };
}
