using System;
using BestHTTP;
using Newtonsoft.Json.Linq;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// The user-centre (UC) sign-in: which UC host and API version are used, signing in with a name and password, and
    /// the signed-in user's token and MAC key, with which requests are signed. The UC host of each environment is
    /// named in StreamingAssets/PriviZoNetwork/Network.json ("UCHosts": {"PROD": host, ...}).
    /// </summary>
    public class LoginModule
    {
        public enum UCHostVersion { v1, v2 }

        public enum UCHostEnvironment { DEV, DEBUG, PREPROD, PROD }

        private static LoginModule s_Instance;
        private static readonly object s_Locker = new object();
        private static string s_DeviceId;

        public static LoginModule Instance
        {
            get
            {
                lock (s_Locker)
                {
                    return s_Instance ?? (s_Instance = new LoginModule());
                }
            }
        }

        /// <summary>This machine's id, sent when a session is opened.</summary>
        public static string Device_id
        {
            get { return s_DeviceId ?? (s_DeviceId = Guid.NewGuid().ToString("N")); }
        }

        /// <summary>Called with { LoginData } once a sign-in succeeds.</summary>
        public UnityAction<object[]> onLoginComplete;
        /// <summary>Called with the failed request (its Response null when none came) and the request's args.</summary>
        public UnityAction<HTTPRequest, object[]> onLoginFailed;

        private UCHostVersion _version = UCHostVersion.v2;
        private UCHostEnvironment _environment = UCHostEnvironment.PROD;

        /// <summary>The signed-in user (null before a sign-in).</summary>
        public LoginData CurrentLoginData { get; private set; }

        public void SetUCHost(UCHostVersion version, UCHostEnvironment environment)
        {
            _version = version;
            _environment = environment;
        }

        public string GetUCHost()
        {
            var config = NetworkModule.Instance.Config;
            var hosts = config == null ? null : config["UCHosts"] as JObject;
            return hosts == null ? "" : (string)hosts[_environment.ToString()] ?? "";
        }

        /// <summary>The API version's path prefix, e.g. "/v2".</summary>
        public string GetUCVersion()
        {
            return "/" + _version;
        }

        public int GetUCEnvironmentType()
        {
            return (int)_environment;
        }

        public string GetUserId() { return CurrentLoginData == null ? "" : CurrentLoginData.user_id; }
        public string GetAccessToken() { return CurrentLoginData == null ? "" : CurrentLoginData.access_token; }
        public string GetMackey() { return CurrentLoginData == null ? "" : CurrentLoginData.mac_key; }

        /// <summary>The Authorization header of METHOD url on host, signed with loginData's token and MAC key.</summary>
        public string GetLoginSHeader(LoginData loginData, HTTPMethods method, string url, string host)
        {
            string nonce = MathMethods.GetNonce();
            string mac = MathMethods.Hmac(loginData.mac_key, nonce, method.ToString().ToUpperInvariant(), url, host);
            return MathMethods.Authorization(loginData.access_token, nonce, mac);
        }

        /// <summary>Signs in to the UC with a name and password (sent as LoginTool.EncryptPassword gives it) in org.</summary>
        public void CLogin(string userName, string password, string org)
        {
            var requestData = new LoginRequestData { login_name = userName, password = LoginTool.EncryptPassword(password), org_name = org };
            var request = new NetworkRequest(GetUCHost(), GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Login), OnLogin, HTTPMethods.Post);
            request.data = JsonConvert.ToJson(requestData);
            request.scheme = "https://";
            request.onRequestFinishedError = (r, args) =>
            {
                if (onLoginFailed != null) onLoginFailed(r, args);
            };
            request.Connect(requestData);
        }

        private void OnLogin(HTTPRequest request, object[] args)
        {
            var loginData = new LoginData("", "");
            var requestData = LoginTool.GetArg<LoginRequestData>(args, 0);
            loginData.loginRequestData = requestData;
            loginData.username = requestData == null ? null : requestData.login_name;
            loginData.ucHostVersion = (int)_version;
            loginData.ucHostEnvironment = (int)_environment;
            LoginTool.ParseLoginInfo(JsonConvert.ToObject<LoginResponseData>(request.Response.DataAsText), loginData);
            CurrentLoginData = loginData;
            Debug.Log("UC login of " + loginData.username + ": user " + loginData.user_id);
            if (onLoginComplete != null) onLoginComplete(new object[] { loginData });
        }
    }

    /// <summary>The sign-in request's fields.</summary>
    [Serializable]
    public class LoginRequestData
    {
        public string login_name;
        public string password;
        public string org_name;
    }
}
