// The user-centre (UC) client of the company library HTTPClient, in the namespace 081 calls it from (LoginModule), written from 081's calls: UcManager signs in against the UC host
// set with SetUcHost (e.g. http://localhost:PORT/uc/v0.93), keeps the answer's MAC token (UcMacToken) and signs later
// requests with it (VLAuthorization); UcUser is the user's profile. Callbacks run on the main thread (BestHTTP's).
// A password goes to the UC only as the lower-case hex MD5 of its UTF-8 text (as 002's LoginTool sends it).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LoginModule
{
    /// <summary>Where a sign-in stands; LoginBehaviour's Update acts on it on the main thread.</summary>
    public enum LoginStatus { None, Failed, Success, RegisterSuccess, Over }

    public class UcMacToken
    {
        public string UserId;
        public string AccessToken;
        public string MacKey;
        public DateTime ExpiresAt;
        public DateTime ServerTime;
    }

    public class UcUser
    {
        public string UserId;
        public string UserName;
        public string NickName;
        public string NickNameFull;
        public string NickNameShort;
        public string Email;
        public string Mobile;
        public DateTime CreateTime;
        public Dictionary<string, string> RealmExinfo;
        public Dictionary<string, object> OrgExinfo;
        public string SourcePlat;
        public string RealName;
        public string Gender;
    }

    public class UcManager
    {
        private static readonly UcManager s_Instance = new UcManager();
        public static UcManager Instance { get { return s_Instance; } }

        private string _host = string.Empty;
        private UcMacToken _token;
        private string _sessionId;

        public void SetUcHost(string host) { _host = (host ?? string.Empty).TrimEnd('/'); }

        public UcMacToken GetMacToken() { return _token; }

        /// <summary>Takes the token as the caller's and makes it the process-wide signer.</summary>
        public void SetUcMacToken(UcMacToken token)
        {
            _token = token;
            if (token != null)
                VLAuthorization.Authorization.Instance.Init(token.AccessToken, token.MacKey,
                    token.ServerTime == default(DateTime) ? DateTime.Now : token.ServerTime, DateTime.Now);
        }

        public void ClearSession() { _sessionId = null; }

        /// <summary>Signs in with name and password in org; a guest is signed in the same way, with the guest account.</summary>
        public void Login(string account, string password, string orgName, bool isGuest, Action<UcUser, string> callback)
        {
            var body = new JObject { ["login_name"] = account, ["password"] = EncryptPassword(password) };
            if (!string.IsNullOrEmpty(orgName)) body["org_name"] = orgName;
            Send(HTTPMethods.Post, "/tokens", body, false, (json, error) =>
            {
                if (error != null) { callback(null, error); return; }
                SetUcMacToken(ParseToken(json));
                GetUser(callback);
            });
        }

        /// <summary>Signs in again with a remembered token: the token is kept and the user fetched with it.</summary>
        public void LoginByToken(string macKey, string accessToken, Action<UcUser, string> callback)
        {
            var token = new UcMacToken { MacKey = macKey, AccessToken = accessToken, ServerTime = DateTime.Now };
            SetUcMacToken(token);
            Send(HTTPMethods.Get, "/tokens/" + accessToken, null, true, (json, error) =>
            {
                if (error != null) { _token = null; callback(null, error); return; }
                token.UserId = (string)json["user_id"];
                GetUser(callback);
            });
        }

        public void ThirdLogin(string openId, string appId, string sourcePlat, string accessToken, string orgName, Action<UcUser, string> callback)
        {
            var body = new JObject { ["open_id"] = openId, ["third_app_id"] = appId, ["source_plat"] = sourcePlat,
                ["third_access_token"] = accessToken, ["org_name"] = orgName };
            Send(HTTPMethods.Post, "/third_tokens", body, false, (json, error) =>
            {
                if (error != null) { callback(null, error); return; }
                SetUcMacToken(ParseToken((JObject)json["token"]));
                GetUser(callback);
            });
        }

        /// <summary>The signed-in user's profile (GET users/{id}, signed).</summary>
        public void GetUser(Action<UcUser, string> callback)
        {
            if (_token == null) { callback(null, "UC/AUTH_TOKEN_NOT_FOUND"); return; }
            Send(HTTPMethods.Get, "/users/" + _token.UserId, null, true, (json, error) =>
            {
                if (error != null) { callback(null, error); return; }
                callback(ParseUser(json), null);
            });
        }

        public void SetUser(string nickName, Action<UcUser, string> callback)
        {
            if (_token == null) { callback(null, "UC/AUTH_TOKEN_NOT_FOUND"); return; }
            Send(HTTPMethods.Patch, "/users/" + _token.UserId, new JObject { ["nick_name"] = nickName }, true, (json, error) =>
                callback(error == null ? ParseUser(json) : null, error));
        }

        public void MobileSmses(string mobile, string orgName, string countryCode, Action<UcMacToken, string> callback)
        {
            WithSession(error =>
            {
                if (error != null) { callback(null, error); return; }
                var body = new JObject { ["session_id"] = _sessionId, ["mobile"] = mobile, ["op_type"] = 0, ["country_code"] = countryCode, ["org_name"] = orgName };
                Send(HTTPMethods.Post, "/smses", body, false, (json, e) => callback(null, e));
            });
        }

        public void RegisterByMobile(string mobile, string password, string smsCode, string orgName, string countryCode, Action<UcMacToken, string> callback)
        {
            var body = new JObject { ["mobile"] = mobile, ["password"] = EncryptPassword(password), ["sms_code"] = smsCode,
                ["org_name"] = orgName, ["country_code"] = countryCode, ["session_id"] = _sessionId };
            Register(body, callback);
        }

        public void RegisterByEmail(string email, string password, string orgName, string deviceId, string verifyCode, Action<UcMacToken, string> callback)
        {
            var body = new JObject { ["email"] = email, ["password"] = EncryptPassword(password), ["org_name"] = orgName,
                ["device_id"] = deviceId, ["identify_code"] = verifyCode, ["session_id"] = _sessionId };
            Register(body, callback);
        }

        /// <summary>A picture code for the e-mail registration (the session's), as a texture.</summary>
        public void RequestVerifyCode(Action<Texture2D> callback)
        {
            WithSession(error =>
            {
                if (error != null) return;
                var request = new HTTPRequest(new Uri(_host + "/session/" + _sessionId + "/identify_code"), HTTPMethods.Get, (req, resp) =>
                {
                    if (resp == null || !resp.IsSuccess) return;
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(resp.Data);
                    callback(texture);
                });
                request.Send();
            });
        }

        private void Register(JObject body, Action<UcMacToken, string> callback)
        {
            Send(HTTPMethods.Post, "/users", body, false, (json, error) =>
            {
                if (error != null) { callback(null, error); return; }
                var token = ParseToken(json);
                SetUcMacToken(token);
                callback(token, null);
            });
        }

        private void WithSession(Action<string> done)
        {
            if (!string.IsNullOrEmpty(_sessionId)) { done(null); return; }
            var body = new JObject { ["session_type"] = 1, ["device_id"] = SystemInfo.deviceUniqueIdentifier };
            Send(HTTPMethods.Post, "/session", body, false, (json, error) =>
            {
                if (error == null) _sessionId = (string)json["session_id"];
                done(error);
            });
        }

        /// <summary>A JSON request to the UC; signed with the MAC token when asked. An error answer gives its code.</summary>
        private void Send(HTTPMethods method, string path, JObject body, bool signed, Action<JObject, string> done)
        {
            Uri uri;
            if (!Uri.TryCreate(_host + path, UriKind.Absolute, out uri)) { done(null, "UC/HOST_NOT_SET"); return; }
            var request = new HTTPRequest(uri, method, (req, resp) =>
            {
                if (resp == null) { done(null, "UC/NETWORK_ERROR"); return; }
                JObject json = null;
                try { json = JObject.Parse(resp.DataAsText); } catch (Exception) { }
                if (!resp.IsSuccess)
                {
                    string code = json == null ? null : (string)json["code"];
                    done(null, string.IsNullOrEmpty(code) ? "UC/HTTP_" + resp.StatusCode : code);
                    return;
                }
                done(json ?? new JObject(), null);
            });
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Accept", "application/json");
            if (signed && _token != null)
                request.AddHeader("Authorization", VLAuthorization.Authorization.Instance.GetAuthorization(method.ToString().ToUpperInvariant(), uri.PathAndQuery, uri.Host));
            if (body != null) request.RawData = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
            request.Send();
        }

        public static string EncryptPassword(string password)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        private static UcMacToken ParseToken(JObject json)
        {
            return new UcMacToken
            {
                UserId = (string)json["user_id"],
                AccessToken = (string)json["access_token"],
                MacKey = (string)json["mac_key"],
                ExpiresAt = ParseTime(json["expires_at"]),
                ServerTime = ParseTime(json["server_time"]),
            };
        }

        private static DateTime ParseTime(JToken value)
        {
            DateTime time;
            if (value == null) return DateTime.MinValue;
            if (value.Type == JTokenType.Date) return ((DateTime)value).ToLocalTime();
            return DateTime.TryParse((string)value, out time) ? time : DateTime.MinValue;
        }

        private static UcUser ParseUser(JObject json)
        {
            var user = new UcUser
            {
                UserId = (string)json["user_id"],
                UserName = (string)json["user_name"],
                NickName = (string)json["nick_name"],
                NickNameFull = (string)json["nick_name_full"],
                NickNameShort = (string)json["nick_name_short"],
                Email = (string)json["email"],
                Mobile = (string)json["mobile"],
                CreateTime = ParseTime(json["create_time"]),
                SourcePlat = (string)json["source_plat"],
                RealName = (string)json["real_name"],
                Gender = (string)json["gender"],
            };
            if (json["realm_exinfo"] is JObject realm) user.RealmExinfo = realm.ToObject<Dictionary<string, string>>();
            if (json["org_exinfo"] is JObject org) user.OrgExinfo = org.ToObject<Dictionary<string, object>>();
            return user;
        }
    }
}
