/*
 * Signs a user in through Weixin with a single HTTP call. The code exchange returns both the
 * access token and the openid, so its result goes straight to UcManager.ThirdLogin under the
 * provider tag weixin. The callback captures the orgName parameter instead of storing it in a
 * field, so overlapping logins each keep their own value. MergeUserInfo is a separate step that
 * reads the profile for a token and openid, then reports the given UcUser once that request
 * succeeds.
 */
using System;
using BestHTTP;
using LitJson;

namespace LoginModule
{
    #region weixin
    internal class WeixinMgr : ThirdLoginBase
    {
        #region sigleton implementation
        private static WeixinMgr _instance;

        public static WeixinMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new WeixinMgr();
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// code is the authorization code from the redirect. The app id and secret come from
        /// LoginSetting and are sent as query parameters.
        /// </summary>
        public void Login(string code, string orgName, Action<InnerLoginResult> delLoginResult)
        {
            LoginSetting setting = LoginSetting.GetInstance();
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://api.weixin.qq.com/sns/oauth2/access_token?grant_type=authorization_code&appid={0}&secret={1}&code={2}", setting.WeixinAppId, setting.WeixinSecret, code)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    JsonData jsonResult = JsonMapper.ToObject(reponseData.DataAsText);
                    // Both keys must be present; a body missing either, such as an error object,
                    // is returned raw as the error text.
                    if (jsonResult.ContainsKey("access_token")
                        && jsonResult.ContainsKey("openid"))
                    {
                        string token = jsonResult["access_token"].AsString;
                        string openID = jsonResult["openid"].AsString;
                        // The openid is sent as the third-party id and the access token as the
                        // credential.
                        UcManager.Instance.ThirdLogin(openID,
                            LoginSetting.GetInstance().WeixinAppId, "weixin", token, orgName,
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
        

        /// <summary>
        /// Needs a token and an openid from a prior code exchange; an empty token makes it return
        /// without sending a request.
        /// </summary>
        private void MergeUserInfo(string accessToken,string openid, UcUser ucUser, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}", accessToken,openid)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
            {
                string httpError = LoginModule.ThirdLoginBase.HttpError(sendData);
                if (!String.IsNullOrEmpty(httpError))
                {
                    //有错误
                    delLoginResult(new InnerLoginResult(httpError));
                }
                else
                {
                    JsonData jsonResult = JsonMapper.ToObject(reponseData.DataAsText);
                    // These defaults remain when a field is absent: an empty name, sex 0 and an
                    // empty head URL.
                    string nikeName = "";
                    int sex = 0;
                    string headUrl = "";
                    if (jsonResult.ContainsKey("nickname"))
                    {
                        nikeName = jsonResult["nickname"].AsString;
                    }
                    if (jsonResult.ContainsKey("sex"))
                    {
                        // The sex value is read as an integer straight from the response, so
                        // whatever number the service sends is kept as it is.
                        sex = jsonResult["sex"].AsInt;
                    }
                    if (jsonResult.ContainsKey("headimgurl"))
                    {
                        headUrl = jsonResult["headimgurl"].AsString;
                    }
                    ThirdUser thirdUser = new ThirdUser(nikeName, sex, headUrl);
                    // Success is reported only after the profile request succeeds, and it carries
                    // the UcUser passed in.
                    delLoginResult(new InnerLoginResult(ucUser));
                }
            });
            request.Send();

        }
    }
    #endregion

}
