/*
 * Helpers for third-party login calls. One sends a blocking form-encoded POST with HttpWebRequest,
 * and another turns a failed BestHTTP request into a logged message. ThirdUser holds the nickname,
 * gender and avatar from such a login.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using UnityEngine;
using BestHTTP;

namespace LoginModule
{
    /// <summary>
    /// 调用第三方登录的基类
    /// </summary>
    internal class ThirdLoginBase
    {
        /// <summary>
        /// Blocks the calling thread until the response arrives. With null or empty parameters it
        /// still sends a POST, but with no body. HttpWebRequest's GetResponse throws WebException
        /// for error status codes, and the caller must dispose the returned response.
        /// </summary>
        protected static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, Encoding charset)
        {
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";

            //如果需要POST数据   
            if (!(parameters == null || parameters.Count == 0))
            {
                StringBuilder builder = new StringBuilder();
                int i = 0;
                // Keys and values are URL encoded before joining, so '&', '=' and '+' stay inside
                // their field.
                foreach (var key in parameters.Keys)
                {
                    if (i > 0)
                        builder.Append('&');
                    // A null value becomes an empty field, so a key a mapped to null is posted as
                    // a=.
                    builder.AppendFormat("{0}={1}", Uri.EscapeDataString(key), Uri.EscapeDataString(parameters[key] ?? string.Empty));
                    i++;
                }
                // charset only chooses the byte encoding; after escaping, the text is all ASCII
                // characters.
                byte[] data = charset.GetBytes(builder.ToString());
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            return req.GetResponse() as HttpWebResponse;
        }

        /// <summary>
        /// Returns an empty string when a response arrived with a success status. Otherwise the
        /// message gives either the exception text or the status code and message, ends with the
        /// request's current URL, and is also logged.
        /// </summary>
        protected static string HttpError(HTTPRequest request)
        {
            var error = string.Empty;
            if (request.Response == null)
            {
                if (request.Exception != null)
                    error = request.Exception.Message + ", url:" + request.CurrentUri;
                else
                    error = "service error, url:" + request.CurrentUri;
            }
            else if (!request.Response.IsSuccess)
                error = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
            if (!string.IsNullOrEmpty(error))
                Debug.LogError(error);
            return error;
        }
    }

    /// <summary>
    /// A plain holder filled only through the constructor or the public setters, with no checks on
    /// any value.
    /// </summary>
    internal class ThirdUser
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nickName">昵称</param>
        /// <param name="gender">性别 0 男 1女</param>
        /// <param name="userLogo">用户头像</param>
        public ThirdUser(string nickName, int gender, string userLogo)
        {
            this.NickName = nickName;
            this.Gender = gender;
            this.UserLogo = userLogo;
        }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Gender { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserLogo { get; set; }
    }
}
