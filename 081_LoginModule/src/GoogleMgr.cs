/*
 * Signs a user in through Google. Login exchanges the authorization code for tokens with a
 * blocking POST, GetUser reads the profile id through BestHTTP, and UcManager.ThirdLogin maps that
 * id to a UcUser. Unlike the other providers, ThirdLogin receives the id token rather than the
 * access token. orgName waits in the _orgName field between Login and the GetUser callback, and
 * results reach the caller only through delLoginResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using BestHTTP;
using LitJson;

namespace LoginModule
{
    #region google
    internal class GoogleMgr : ThirdLoginBase
    {
        #region sigleton implementation
        private static GoogleMgr _instance;

        public static GoogleMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GoogleMgr();
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Holds the organisation name from the latest Login until GetUser's callback reads it. A
        /// new Login before that callback runs replaces the value it will use.
        /// </summary>
        private string _orgName = "";
        /// <summary>
        /// The token exchange runs on the calling thread, so Login returns only after that response
        /// has been read. The profile lookup then finishes in a callback.
        /// </summary>
        public void Login(string code, string orgName, Action<InnerLoginResult> delLoginResult)
        {
            _orgName = orgName;
            LoginSetting setting = LoginSetting.GetInstance();
            string url = "https://www.googleapis.com/oauth2/v4/token";
            // These are the form fields for the authorization_code grant, posted in the request
            // body rather than the URL.
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("code", code);
            postData.Add("client_id", setting.GoogleAppId);
            postData.Add("client_secret", setting.GoogleSecret);
            postData.Add("redirect_uri", setting.GoogleRedirect);
            postData.Add("grant_type", "authorization_code");
            Encoding encoding = Encoding.GetEncoding("utf-8");
            try
            {
                // CreatePostHttpResponse is inherited. An exception from it, from reading the body
                // or from parsing the JSON lands in the catch below.
                HttpWebResponse response = CreatePostHttpResponse(url, postData, encoding);
                StreamReader myStreamReader = new StreamReader(response.GetResponseStream());
                string returnData = myStreamReader.ReadToEnd();
                JsonData jsonData = JsonMapper.ToObject(returnData);
                // Both tokens are needed: the access token fetches the profile, and the id token
                // is passed on to ThirdLogin.
                if (jsonData.ContainsKey("access_token") && jsonData.ContainsKey("id_token"))
                    GetUser(jsonData["access_token"].AsString, jsonData["id_token"].AsString, delLoginResult);
                else
                    delLoginResult(new InnerLoginResult(returnData));
            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, becomes the error reported to the
                // caller.
                delLoginResult(new InnerLoginResult(e.ToString()));
            }
        }

        private void GetUser(string accessToken, string idToken, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            // The profile lookup authenticates with the access token in the query string. A
            // response without an id sends its raw body back as the error.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://www.googleapis.com/plus/v1/people/me?access_token={0}", accessToken)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    JsonData json = JsonMapper.ToObject(reponseData.DataAsText);
                    if (json.ContainsKey("id"))
                    {
                        // The id token, not the access token, is sent as the credential, together
                        // with the stored _orgName and the provider tag google.
                        UcManager.Instance.ThirdLogin(json["id"].AsString,
                            LoginSetting.GetInstance().GoogleAppId, "google", idToken, _orgName,
                            delegate(UcUser ucUser, string error)
                            {
                                // A null user counts as failure even when the error string is
                                // empty.
                                if (ucUser == null || !String.IsNullOrEmpty(error))
                                {
                                    delLoginResult(new InnerLoginResult(error));
                                }
                                else
                                {
                                    delLoginResult(new InnerLoginResult(ucUser));
                                }
                            });
                    }
                    else
                    {
                        delLoginResult(new InnerLoginResult(reponseData.DataAsText));
                    }
                }
            });
            request.Send();
        }
    }
    #endregion
}
