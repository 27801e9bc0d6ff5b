/*
 * Signs a user in through Weibo in four callback-chained steps. Login trades the authorization
 * code for an access token, and GetUser reads the uid from get_uid.json. UcManager.ThirdLogin then
 * maps that uid to a UcUser under the provider tag sinawb, and MergeUserInfo reads users/show.json
 * before success is delivered. Any HTTP error or missing key ends the chain through
 * delLoginResult, with the error text or the raw body. orgName reaches ThirdLogin through the
 * _orgName field rather than as a parameter, so it holds whatever the latest Login stored.
 */
using System;
using BestHTTP;
using LitJson;

namespace LoginModule
{
    #region weibo
    internal class WeiboMgr : ThirdLoginBase
    {
        #region sigleton implementation
        private static WeiboMgr _instance;

        public static WeiboMgr Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new WeiboMgr();
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Holds the orgName from the latest Login. A second Login before GetUser's callback runs
        /// changes the value passed to ThirdLogin.
        /// </summary>
        private string _orgName = "";
        public void Login(string code, string orgName, Action<InnerLoginResult> delLoginResult)
        {
            _orgName = orgName;
            LoginSetting setting = LoginSetting.GetInstance();
            // The token request carries all values in the query with grant_type
            // authorization_code, and they are not URL-encoded.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://api.weibo.com/oauth2/access_token?client_id={0}&client_secret={1}&code={2}&redirect_uri={3}&grant_type=authorization_code", setting.WeiboAppId
                , setting.WeiboSecret, code, setting.WeiboRedirect)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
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
                        // Only a parsed access_token moves the chain on; any other parsed body is
                        // reported as the error text.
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
            // The uid lookup needs only the token, because the token already identifies the
            // account.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://api.weibo.com/2/account/get_uid.json?access_token={0}", accessToken)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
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
                    if (json.ContainsKey("uid"))
                    {
                        // uid serves both as the third-party id for ThirdLogin and as the key of
                        // the profile request in MergeUserInfo.
                        string uid = json["uid"].AsString;
                        UcManager.Instance.ThirdLogin(uid,
                            LoginSetting.GetInstance().WeiboAppId, "sinawb", accessToken, _orgName,
                            delegate(UcUser ucUser, string error)
                            {
                                if (ucUser == null || !String.IsNullOrEmpty(error))
                                {
                                    delLoginResult(new InnerLoginResult(error));
                                }
                                else
                                {
                                    // Success waits for the profile request; a failure there
                                    // reports an error even though ThirdLogin succeeded.
                                    MergeUserInfo(accessToken, uid, ucUser, delLoginResult);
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

        private void MergeUserInfo(string accessToken, string uid, UcUser ucUser, Action<InnerLoginResult> delLoginResult)
        {
            if (String.IsNullOrEmpty(accessToken))
            {
                return;
            }
            // Reads the profile of uid with the same access token that was used for the uid
            // lookup.
            HTTPRequest request = new HTTPRequest(new Uri(String.Format("https://api.weibo.com/2/users/show.json?access_token={0}&uid={1}", accessToken,uid)), delegate(HTTPRequest sendData, HTTPResponse reponseData)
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
                    //还有 weihao,地区,粉丝数,关注数,地区,创建时间等等,还有自己的认证信息
                    //nikeName,sex,headUrl
                    string nikeName = "";
                    // Stays 0 when gender is missing or is neither m nor f.
                    int sex = 0;
                    string headUrl = "";
                    if (jsonResult.ContainsKey("screen_name"))
                    {
                        nikeName = jsonResult["screen_name"].AsString;
                    }
                    if (jsonResult.ContainsKey("gender"))
                    {
                        string wbsex = jsonResult["gender"].AsString;
                        // The text "m" gives 1 and "f" gives 2, matching the 1 and 2 codes the QQ
                        // profile path produces.
                        if (wbsex == "m")
                        {
                            sex = 1;
                        }
                        if (wbsex == "f")
                        {
                            sex = 2;
                        }
                    }
                    // The head image comes from profile_image_url only; an empty string remains
                    // when it is absent.
                    if (jsonResult.ContainsKey("profile_image_url"))
                    {
                        headUrl = jsonResult["profile_image_url"].AsString;
                    }
                    ThirdUser thirdUser = new ThirdUser(nikeName, sex, headUrl);
                    // This is the only success exit of the Weibo chain. It carries the UcUser from
                    // ThirdLogin, after both the uid and profile requests have succeeded.
                    delLoginResult(new InnerLoginResult(ucUser));
                }
            });
            request.Send();
        }
    }
    #endregion
}
