/*
 * Signs a user in through Facebook with two chained HTTP calls and then the user-center login.
 * Login trades the authorization code for an access token, GetUser uses that token to read the
 * account id from /me, and UcManager.ThirdLogin maps the id to a UcUser. Every outcome reaches the
 * caller only through delLoginResult, carrying either error text or the user. The isLoging flag on
 * the shared singleton blocks any new Login until one of the ending branches clears it.
 */
using System;
using System.Web;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace LoginModule
{
    #region facebook
    internal class FacebookMgr : ThirdLoginBase
    {
        #region sigleton implementation
        private static FacebookMgr _instance;

        /// <summary>
        /// Created on first read and reused afterwards, so every caller shares the same isLoging
        /// flag.
        /// </summary>
        public static FacebookMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new FacebookMgr();
                return _instance;
            }
        }
        #endregion

        //是否正在登陆
        private bool isLoging = false;
        /// <summary>
        /// code is the authorization code from the redirect, and orgName is passed unchanged to
        /// ThirdLogin. A call made while another is in flight returns at once, and its callback is
        /// never invoked.
        /// </summary>
        public void Login(string code, string orgName, Action<InnerLoginResult> delLoginResult)
        {
            if (isLoging)
            {
                return;
            }
            // Set before sending. Each failure branch below and the ThirdLogin callback reset it,
            // so the flag stays set until one of them runs.
            isLoging = true;
            LoginSetting setting = LoginSetting.GetInstance();
            // The redirect is URL-encoded because it is itself a URL placed inside a query
            // parameter.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://graph.facebook.com/v3.3/oauth/access_token?client_id={0}&redirect_uri={1}&client_secret={2}&code={3}", setting.FacebookAppId,HttpUtility.UrlEncode(setting.FacebookRedirect),setting.FacebookSecret,code)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    isLoging = false;
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    // A parsed body without access_token, such as an error object, is reported
                    // with its raw text as the error.
                    JsonData jsonResult = JsonMapper.ToObject(reponseData.DataAsText);
                    if (jsonResult.ContainsKey("access_token"))
                    {
                        // The flag stays set here; GetUser's callbacks clear it.
                        GetUser(orgName, jsonResult["access_token"].AsString, delLoginResult);
                    }
                    else
                    {
                        isLoging = false;
                        delLoginResult(new InnerLoginResult(reponseData.DataAsText));
                    }
                }
            });
            request.Send();
        }

        private void GetUser(string orgName, string accessToken, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://graph.facebook.com/me?access_token={0}", accessToken)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    isLoging = false;
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    JsonData json = JsonMapper.ToObject(reponseData.DataAsText);
                    if (json.ContainsKey("id"))
                    {
                        // The account id becomes the third-party id, sent with the app id, the
                        // provider tag facebook and the access token.
                        UcManager.Instance.ThirdLogin(json["id"].AsString, LoginSetting.GetInstance().FacebookAppId, "facebook",accessToken, orgName, delegate(UcUser ucUser, string error)
                        {
                            // Cleared before reporting, so the caller's callback can start a new
                            // Login.
                            isLoging = false;
                            // A null user counts as failure even when error is empty; the result
                            // then carries that empty text.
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
                        isLoging = false;
                        delLoginResult(new InnerLoginResult(reponseData.DataAsText));
                    }
                }
            });
            request.Send();
        }
    }
    #endregion
}
