/*
 * Signs a user in through QQ in four steps chained by callbacks. Login exchanges the code for an
 * access token, GetUser asks oauth2.0/me for the openid, UcManager.ThirdLogin maps the openid to a
 * UcUser, and MergeUserInfo then reads the QQ profile before the success result is delivered. An
 * error at any step ends the chain: delLoginResult receives the HTTP error text or the raw
 * response body. The organisation name travels through the _orgName field, set in Login and read
 * in GetUser's callback. Success is reported only after the profile request succeeds, so a failure
 * there ends the chain with an error even though ThirdLogin completed.
 */
using System;
using System.IO;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace LoginModule
{
    #region qq
    internal class QQMgr : ThirdLoginBase
    {
        #region sigleton implementation
        private static QQMgr _instance;

        public static QQMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new QQMgr();
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Holds the orgName from the latest Login. A second Login before GetUser's callback runs
        /// changes the value that callback passes to ThirdLogin.
        /// </summary>
        private string _orgName = "";
        /// <summary>
        /// No flag guards against overlapping calls; each call runs its own chain of requests.
        /// </summary>
        public void Login(string code, string orgName, Action<InnerLoginResult> delLoginResult)
        {
            _orgName = orgName;
            LoginSetting setting = LoginSetting.GetInstance();
            // The code and the settings values are formatted into the query as they are, without
            // URL encoding.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://graph.qq.com/oauth2.0/token?grant_type=authorization_code&client_id={0}&client_secret={1}&code={2}&redirect_uri={3}", setting.QQAppId, setting.QQSecret, code, setting.QQRedirect)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    // Only a parsed object holding access_token moves on to GetUser; any other
                    // parsed body is returned as error text.
                    JsonData jsonResult = JsonMapper.ToObject(reponseData.DataAsText);
                    if(jsonResult.ContainsKey("access_token"))
                        GetUser(jsonResult["access_token"].AsString, delLoginResult);
                    else
                        delLoginResult(new InnerLoginResult(reponseData.DataAsText));
                }
            });
            request.Send();
        }

        private void GetUser(string accessToken, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            //QQ的user openID在这里返回
            string url = String.Format("https://graph.qq.com/oauth2.0/me?access_token={0}", accessToken);
            HTTPRequest request = new HTTPRequest(new Uri(url), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    delLoginResult(new InnerLoginResult(httpError));
                        // Only the scheme, host and path are logged, because
                        // GetLeftPart(UriPartial.Path) drops the query that carries the access
                        // token.
                        Debug.Log("!httpError!!! url:" + new Uri(url).GetLeftPart(UriPartial.Path));
                }
                else
                {
                    JsonData json = JsonMapper.ToObject(reponseData.DataAsText);
                    if (json.ContainsKey("openid"))
                    {
                        // The openid is the only user id this chain gets, so it must be read
                        // before ThirdLogin and MergeUserInfo can run.
                        string openid = json["openid"].AsString;
                        // The openid is sent as the third-party id and the access token as the
                        // credential, under the tag qq.
                        UcManager.Instance.ThirdLogin(openid,
                            LoginSetting.GetInstance().QQAppId, "qq", accessToken, _orgName,
                            delegate(UcUser ucUser, string error)
                            {
                                if (ucUser == null || !String.IsNullOrEmpty(error))
                                {
                                    delLoginResult(new InnerLoginResult(error));
                                }
                                else
                                {
                                    // The chain does not end here: MergeUserInfo must finish
                                    // before the caller receives the user.
                                    MergeUserInfo(accessToken, openid, ucUser, delLoginResult);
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

        private void MergeUserInfo(string accessToken, string openid, UcUser ucUser, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            //根据access_token和openid来获取用户资料
            string url = String.Format("https://graph.qq.com/user/get_user_info?access_token={0}&openid={1}&oauth_consumer_key={2}", accessToken, openid, LoginSetting.GetInstance().QQAppId);
            // The profile call needs the token, the openid and the app id, sent as
            // oauth_consumer_key.
            HTTPRequest request = new HTTPRequest(new Uri(url), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                        Debug.Log("!httpError!!! url:" + new Uri(url).GetLeftPart(UriPartial.Path));
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    //有用的输入参数有nikeName,sex,headUrl
                    JsonData jsonResult = JsonMapper.ToObject(reponseData.DataAsText);

                    // These defaults stay when a field is absent: an empty name, sex 0 and an
                    // empty head URL.
                    string nikeName = "";
                    int sex = 0;
                    string headUrl = "";
                    if (jsonResult.ContainsKey("nickname"))
                    {
                        nikeName = jsonResult["nickname"].AsString;
                    }
                    if (jsonResult.ContainsKey("gender"))
                    {
                        // Gender arrives as text. The literal "男" maps to 1 and any other present
                        // value maps to 2, so 0 remains only when the field is missing.
                        sex = (jsonResult["gender"].AsString == "男" ? 1 : 2);
                    }
                    if (jsonResult.ContainsKey("figureurl_qq_1"))
                    {
                        // The avatar is taken from figureurl_qq_1 only.
                        headUrl = jsonResult["figureurl_qq_1"].AsString;
                    }
                    ThirdUser thirdUser = new ThirdUser(nikeName, sex, headUrl);
                    // This is the only success exit of the QQ chain. It is reached after the
                    // profile request and carries the UcUser from ThirdLogin.
                    delLoginResult(new InnerLoginResult(ucUser));
                }
            });
            request.Send();
        }
    }
    #endregion
}
