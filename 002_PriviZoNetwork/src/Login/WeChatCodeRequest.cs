/*
 * Fetches user data from WeChat and Facebook. Each request class fills a URL template from
 * UrlManager with its arguments, and ThirdPlatRequest turns the full address into a GET
 * NetworkRequest. On success the response text is parsed from JSON into the typed data passed to
 * the caller's callback. Failures go to the error action as they are.
 */
using System;
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>Exchanges a WeChat authorization code for WeChat's access token and open id.</summary>
    public class WeChatCodeRequest
    {
        public void GetAccessToken(string appId, string appSecret, string code, Action<WeChatTokenResponseData> callback, UnityAction<HTTPRequest, object[]> error)
        {
            // The template's placeholders are filled in order: app id, app secret, code. These
            // values go in unescaped, unlike the Facebook token.
            var request = ThirdPlatRequest.Create(string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.WeChatAccessToken), appId, appSecret, code),
                r => callback(JsonConvert.ToObject<WeChatTokenResponseData>(r.Response.DataAsText)), error);
            request.Connect();
        }
    }

    /// <summary>Asks Facebook whose its access token is (the user's id and name).</summary>
    public class FacebookUserIDRequest
    {
        public void GetUserID(string accessToken, Action<FacebookUserResponseData> callback, UnityAction<HTTPRequest, object[]> error)
        {
            // A null token becomes an empty string so escaping does not throw. Escaping keeps
            // characters such as & or = in the token from breaking the query.
            var request = ThirdPlatRequest.Create(string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookUser), Uri.EscapeDataString(accessToken ?? "")),
                r => callback(JsonConvert.ToObject<FacebookUserResponseData>(r.Response.DataAsText)), error);
            request.Connect();
        }
    }

    internal static class ThirdPlatRequest
    {
        /// <summary>A GET of a third platform's whole address.</summary>
        public static NetworkRequest Create(string address, Action<HTTPRequest> success, UnityAction<HTTPRequest, object[]> error)
        {
            var uri = new Uri(address);
            var request = new NetworkRequest(uri.Authority, uri.PathAndQuery, (r, args) => { if (success != null) success(r); }, HTTPMethods.Get);
            request.scheme = uri.Scheme + "://";
            request.onRequestFinishedError = error;
            return request;
        }
    }
}
