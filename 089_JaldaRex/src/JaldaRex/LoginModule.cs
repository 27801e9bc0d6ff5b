/*
 * Signs in by posting an account and password hash as compact JSON to the login host and, when the
 * reply succeeds, keeps its access token and mac key for the getters. CLogin records the
 * credentials and starts the request; OnLogin, the request's callback, parses the answer, sets
 * isLogin and raises onLoginComplete. Awake has to run before CLogin, since it settles the host
 * the request goes to.
 */
using System;
using BestHTTP;
using Newtonsoft.Json.Linq;
using TempAPPCommon;

namespace JaldaRex
{
    /// <summary>
    /// The app's sign-in with the user centre: CLogin posts the account and password hash to
    /// http://login_prefix_host/v0.93/tokens ({"login_name","password"}) and keeps the answer's access_token and
    /// mac_key, with which requests are signed; onLoginComplete follows a successful sign-in.
    /// </summary>
    public class LoginModule : MonoSingletonBase<LoginModule>
    {
        public string login_prefix_host = "uc.example";
        public bool isLogin;
        public event Action onLoginComplete;

        private string _userName = string.Empty;
        private string _password = string.Empty;
        private string _accessToken = string.Empty;
        private string _macKey = string.Empty;

        private void Awake()
        {
            // Passes the inspector value through HostConfig.LoginHost and keeps what it returns as
            // the host.
            login_prefix_host = HostConfig.LoginHost(login_prefix_host);
        }

        public void CLogin(string account, string passwordHash)
        {
            // Stored before the request is sent, so GetUsername and GetPassword return them even
            // when sign-in fails.
            _userName = account;
            _password = passwordHash;
            var request = new NetworkRequest(login_prefix_host, "/v0.93/tokens", OnLogin, HTTPMethods.Post);
            request.data = new JObject { ["login_name"] = account, ["password"] = passwordHash }.ToString(Newtonsoft.Json.Formatting.None);
            request.Connect();
        }

        private void OnLogin(HTTPResponse response, params object[] args)
        {
            // A missing or failed response leaves isLogin and any token from an earlier sign-in as
            // they were.
            if (response == null || !response.IsSuccess)
                return;
            JObject answer = JObject.Parse(response.DataAsText);
            // A missing field casts to null and becomes empty, so a reply without access_token
            // leaves isLogin false.
            _accessToken = (string)answer["access_token"] ?? string.Empty;
            _macKey = (string)answer["mac_key"] ?? string.Empty;
            isLogin = _accessToken.Length > 0;
            // The event fires only when a non-empty token arrived; an empty mac_key does not stop
            // it.
            if (isLogin && onLoginComplete != null)
                onLoginComplete();
        }

        public string GetUsername() { return _userName; }
        public string GetPassword() { return _password; }
        public string GetAccessToken() { return _accessToken; }
        public string GetMackey() { return _macKey; }
    }
}
