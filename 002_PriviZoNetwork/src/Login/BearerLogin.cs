/*
 * Logs in with a fixed login name and password to get a bearer token. It POSTs a JSON body over
 * HTTPS to the UC host, and when the response arrives it turns it into a LoginData for the
 * caller's callback. The callback travels through NetworkRequest.Connect as the first element of
 * args. OnLoginBearerCall serves as both the success and the error handler, so it checks the
 * response itself to tell the two apart.
 */
using System;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    internal class BearerLogin
    {

        const string BearerTokenName = "YOUR_BEARER_LOGIN_NAME";
        const string BearerTokenPassword = "YOUR_BEARER_PASSWORD";

        /// <summary>
        /// Uses the class constants as credentials. The callback may be null, in which case the
        /// result is dropped.
        /// </summary>
        public void Init(UnityAction<LoginData> callback = null)
        {
            BearerTokenLogin(BearerTokenName, BearerTokenPassword, callback);
        }

        public void BearerTokenLogin(string loginName, string password, UnityAction<LoginData> callback = null)
        {
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), UrlManager.GetUrl(UrlManager.UriType.BearToken), OnLoginBearerCall, BestHTTP.HTTPMethods.Post);
            request.data = "{\"login_name\":\"" + loginName + "\",\"password\":\"" + password + "\"}";
            request.scheme = "https://";
            // Routing errors to the same handler means the callback is called with null on failure
            // rather than never being called.
            request.onRequestFinishedError = OnLoginBearerCall;
            request.Connect(callback);
        }

        private void OnLoginBearerCall(BestHTTP.HTTPRequest request, params object[] args)
        {
            var callback = LoginTool.GetArg<UnityAction<LoginData>>(args, 0);

            if (request.Response != null && request.Response.IsSuccess)
            {
                var loginData = new LoginData("", "");
                var resultJson = request.Response.DataAsText;
                try
                {
                    var loginResponseData = JsonConvert.ToObject<LoginResponseData>(resultJson);
                    loginData.ucHostVersion = 0;
                    loginData.ucHostEnvironment = LoginModule.Instance.GetUCEnvironmentType();
                    LoginTool.ParseLoginInfo(loginResponseData, loginData);
                    if (callback != null)
                    {
                        callback(loginData);
                    }
                }
                catch (Exception)
                {
                    throw;
                }

            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
    }
}
