/*
 * Turns a WeChat authorization code or a Facebook access token into a UC login. Each class first
 * asks the third-party platform for the user's identity. In that callback it copies the identity
 * into the ThirdTokenRequestData, sets source_plat and sends the third-party token request, which
 * ends in the caller's LoginData callback. Callbacks and LoginData are kept in fields between the
 * two steps, so a second call before the first finishes overwrites them. Errors from either step
 * go to the same error callback.
 */
using System;
using System.Security.Cryptography;
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class WeChatTokenResponseData
    {
        public string access_token;
        public string expires_in;
        public string refresh_token;
        public string openid;
        public string scope;
        public string unionid;
    }

    [Serializable]
    public class FacebookUserResponseData
    {
        public string name;
        public string id;
    }

    public class WeChatLogin
    {
        private LoginData _logindata;
        private UnityAction<LoginData> _callback;
        private UnityAction<HTTPRequest, object[]> _error;

        /// <summary>
        /// The code and appSecret are exchanged for an access token under requestData.app_id, and
        /// only then does the UC request start.
        /// </summary>
        public void UCWeChatLogin(string code, string appSecret, ThirdTokenRequestData requestData,LoginData logindata = null, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            _logindata = logindata;
            _callback = callback;
            _error = error;
            WeChatCodeRequest codeObj = new WeChatCodeRequest();
            codeObj.GetAccessToken(requestData.app_id,
                appSecret,
                code
                ,(data)=> {
                    OnUCWeChatLogin(data, requestData);
                }
                , error);

        }

        private void OnUCWeChatLogin(WeChatTokenResponseData data, ThirdTokenRequestData requestData)
        {
            ThirdTokenRequest uc = new ThirdTokenRequest();
            // requestData is changed in place, so the caller's object also ends up holding the
            // openid and the WeChat access token.
            requestData.open_id = data.openid;
            requestData.third_access_token = data.access_token;
            requestData.source_plat = "weixin";
            var request = uc.ThirdToken(requestData, _logindata, _callback, _error);
            request.Connect();
        }
    }

    public class FacebookLogin
    {
        private LoginData _logindata;
        private UnityAction<LoginData> _callback;
        private UnityAction<HTTPRequest, object[]> _error;

        public void UCFacebookLogin(string access_token,ThirdTokenRequestData requestData, LoginData logindata = null, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            _logindata = logindata;
            _callback = callback;
            _error = error;

            FacebookUserIDRequest request = new FacebookUserIDRequest();
            request.GetUserID(access_token, (a) => { OnUCFacebookLogin(a, requestData); }, error);
        }

        private void OnUCFacebookLogin(FacebookUserResponseData data, ThirdTokenRequestData requestData)
        {
            ThirdTokenRequest uc = new ThirdTokenRequest();
            requestData.open_id = data.id;
            requestData.source_plat = "facebook";
            // Creates an empty LoginData when none was given, so the Facebook name and picture
            // have somewhere to go.
            if (_logindata == null) _logindata = new LoginData("", "");
            _logindata.nickName = data.name;
            // Replaces an existing entry instead of calling Add, which would throw on a duplicate
            // key. The URL template receives the Facebook user id as its only argument.
            if (_logindata.args.ContainsKey("user_picture"))
            {
                _logindata.args["user_picture"] = string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookUserPicture), data.id);
            }
            else
            {
                _logindata.args.Add("user_picture", string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookUserPicture), data.id));
            }
            var request = uc.ThirdToken(requestData, _logindata, _callback, _error);
            request.Connect();
        }
    }


}
