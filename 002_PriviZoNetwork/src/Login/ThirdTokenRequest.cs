/*
 * Builds, but does not send, a third-platform sign-in request: the caller must Connect it. On
 * success the answer's token fields are copied into the given LoginData (or a new one), and the
 * result is passed to callback. Failures go straight to the caller's error handler.
 */
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>Signs in to the user centre with a third platform's token (POST {version}/third_tokens).</summary>
    public class ThirdTokenRequest
    {
        /// <summary>The request, ready to Connect: its answer (a TPLoginData) fills logindata, which goes to callback.</summary>
        public NetworkRequest ThirdToken(ThirdTokenRequestData requestData, LoginData logindata, UnityAction<LoginData> callback, UnityAction<HTTPRequest, object[]> error)
        {
            // Host and version are read when the request is built, so a later SetUCHost does not
            // change it.
            var host = LoginModule.Instance.GetUCHost();
            var url = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.ThirdToken);
            var request = new NetworkRequest(host, url, (r, args) =>
            {
                // With a null logindata a fresh one is filled, so callback never gets null.
                var data = logindata ?? new LoginData("", "");
                var answer = JsonConvert.ToObject<TPLoginData>(r.Response.DataAsText);
                data.ucHostEnvironment = LoginModule.Instance.GetUCEnvironmentType();
                LoginTool.ParseLoginInfo(answer.token, data);
                // A nickname the caller already set wins over the platform's nick_name.
                if (answer.info != null && string.IsNullOrEmpty(data.nickName)) data.nickName = answer.info.nick_name;
                if (callback != null) callback(data);
            }, HTTPMethods.Post);
            LoginTool.AddHeaders(request);
            request.scheme = "https://";
            request.data = JsonConvert.ToJson(requestData);
            // NetworkModule.CHttp calls this at most once per request, guarded by
            // errorActionHasCalled.
            request.onRequestFinishedError = error;
            return request;
        }
    }
}
