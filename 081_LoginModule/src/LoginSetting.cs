/*
 * Turns the login settings file into a ready-to-use singleton. Init runs once: it loads the user
 * settings, reads the login config, copies the provider values into public fields, builds
 * LoginArea and LoginMethod objects from the enabled entries, and picks CurrentArea. The saved
 * area name decides the area when there is one; otherwise the first area is chosen at once, and an
 * IP lookup may switch it later and raise AreaChangeAction. AreaChange switches the area on demand
 * and passes the name to UserSetting. RetrievePasswordUrl finds a reset link for the current area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

namespace LoginModule
{
    /// <summary>
    /// 登录设置
    /// </summary>
    internal class LoginSetting
    {
        #region 单例对象
        //直接实例化单例对象，相对于懒汉式属于饿汉式
        private static LoginSetting instance = new LoginSetting();
        #endregion

        #region 字段
        /// <summary>
        /// Set only at the end of a full Init. Early exits leave it false, so a later Init call can
        /// try again.
        /// </summary>
        public bool IsInit;       
        public bool IsOpenAllArea;
        /// <summary>
        /// Null until Init finds at least one enabled area.
        /// </summary>
        public LoginArea CurrentArea;
        private LoginConfig _loginConfig;
        #endregion

        #region 属性
        public string TwitterAppId = "";
        public string TwitterSecret = "";
        public string TwitterRedirect = "";

        public string FacebookAppId = "";
        public string FacebookSecret = "";
        public string FacebookRedirect = "";
        public int FacebookPerfectWidth = 400;
        public int FacebookPerfectHeight = 480;

        public string GoogleAppId = "";
        public string GoogleSecret = "";
        public string GoogleRedirect = "";

        public string QQAppId = "";
        public string QQSecret = "";
        public string QQRedirect = "";

        public string WeixinAppId = "";
        public string WeixinSecret = "";
        public string WeixinRedirect = "";
        public int WeixinPerfectWidth = 400;
        public int WeixinPerfectHeight = 600;

        public string WeiboAppId = "";
        public string WeiboSecret = "";
        public string WeiboRedirect = "";

        public string AsiaEdmodoRedirect = "";
        public string AwscaEdmodoRedirect = "";
        public int EdmodoPerfectWidth = 400;
        public int EdmodoPerfectHeight = 480;

        public string ModifyPwdUrl = string.Empty;
        /// <summary>
        /// Raised with the new area name only when the IP lookup changes CurrentArea; AreaChange
        /// does not raise it.
        /// </summary>
        public Action<string> AreaChangeAction;

        public List<string> CountryCodes = new List<string>();

        /// <summary>
        /// Holds only enabled areas, in file order, each with only its enabled methods.
        /// </summary>
        public List<LoginArea> LoginAreas = new List<LoginArea>();
        #endregion

        /// <summary>
        /// 提供对单例对象的访问
        /// </summary>
        /// <returns></returns>
        public static LoginSetting GetInstance()
        {
            return instance;
        }

        
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="loginSettingConfigPath"></param>
        /// <param name="userSettingConfigPath"></param>
        public void Init(string loginSettingConfigPath, string userSettingConfigPath)
        {
            // Once Init has succeeded, later calls do nothing and the paths passed to them are
            // ignored.
            if (IsInit || String.IsNullOrEmpty(loginSettingConfigPath))
            {
                return;
            }
            // User settings load first because the area choice below reads the saved area name.
            UserSetting.GetInstance().Init(userSettingConfigPath);
            JsonData loginSettingConfig = JsonDataUtil.ReadFromFile(loginSettingConfigPath);
            if (loginSettingConfig.IsEmpty())
            {
                return;
            }
            if (loginSettingConfig.GetJsonType() != JsonType.Object)
            {
                return;
            }
            // The parsed JsonData is turned back into text because JsonUtility reads JSON strings.
            _loginConfig = JsonUtility.FromJson<LoginConfig>(loginSettingConfig.ToJson());
            if (_loginConfig == null)
            {
                return;
            }

            //data
            IsOpenAllArea = _loginConfig.OpenAllArea;
            FacebookAppId = _loginConfig.FacebookAppId;
            FacebookSecret = _loginConfig.FacebookSecret;
            FacebookRedirect = _loginConfig.FacebookRedirect;
            FacebookPerfectWidth = _loginConfig.FacebookPerfectWidth;
            FacebookPerfectHeight = _loginConfig.FacebookPerfectHeight;
            GoogleAppId = _loginConfig.GoogleAppId;
            GoogleSecret = _loginConfig.GoogleSecret;
            GoogleRedirect = _loginConfig.GoogleRedirect;
            QQAppId = _loginConfig.QQAppId;
            QQSecret = _loginConfig.QQSecret;
            QQRedirect = _loginConfig.QQRedirect;
            WeixinAppId = _loginConfig.WeixinAppId;
            WeixinSecret = _loginConfig.WeixinSecret;
            WeixinRedirect = _loginConfig.WeixinRedirect;
            WeixinPerfectWidth = _loginConfig.WeixinPerfectWidth;
            WeixinPerfectHeight = _loginConfig.WeixinPerfectHeight;
            WeiboAppId = _loginConfig.WeiboAppId ;
            WeiboSecret = _loginConfig.WeiboSecret;
            WeiboRedirect =_loginConfig.WeiboRedirect;
            AsiaEdmodoRedirect = _loginConfig.AsiaEdmodoRedirect;
            AwscaEdmodoRedirect = _loginConfig.AwscaEdmodoRedirect;
            EdmodoPerfectWidth = _loginConfig.EdmodoPerfectWidth;
            EdmodoPerfectHeight = _loginConfig.EdmodoPerfectHeight;
            ModifyPwdUrl = _loginConfig.ModifyPwdUrl;
            // Assigns the same list instance that _loginConfig holds.
            CountryCodes = _loginConfig.CountryCodes;
            foreach (LoginConfig.Area area in _loginConfig.Areas)
            {
                if (!area.IsEnable)
                {
                    continue;
                }
                List<LoginMethod> methods = new List<LoginMethod>();
                foreach (LoginConfig.Area.LoginMethod method in area.Methods)
                {
                    if (method.IsEnable)
                    {
                        methods.Add(new LoginMethod(method.Method, method.EnableRegister,
                            method.EnableForgotPsw, method.AccountSuffix));
                    }
                }
                // The configured area name becomes LoginArea.Name, which the lookups below and in
                // AreaChange match against.
                LoginArea loginArea = new LoginArea(area.AreaType, area.AreaName, area.Logo, methods);
                loginArea.OpenBirthdayRegister = area.OpenBirthdayRegister;
                loginArea.AgeLimit = area.AgeLimit;
                loginArea.LawUrl = area.LawUrl;
                loginArea.PrivacyUrl = area.PrivacyUrl;
                LoginAreas.Add(loginArea);
            }

            //choice area
            if (LoginAreas.Count > 0)
            {
                // A saved area name takes priority. If it matches no enabled area, the first
                // enabled area is used.
                UserSettingConfig userSetting = UserSetting.GetInstance().GetUserSettingConfig();
                LoginArea loginArea = LoginAreas[0];
                if (userSetting != null && !String.IsNullOrEmpty(userSetting.CurrrentAreaName))
                {
                    loginArea = LoginAreas.FirstOrDefault(o => o.Name == userSetting.CurrrentAreaName) ?? LoginAreas[0];
                }
                else
                {
                    // The IP check runs asynchronously: CurrentArea is set to the first area on
                    // the next line and may be replaced when the response arrives.
                    CheckIpAddress();
                }
                CurrentArea = loginArea;
            }


            IsInit = true;
        }

        /// <summary>
        /// 判断ip地址
        /// </summary>
        private void CheckIpAddress()
        {
            // No lookup is made when the host setting has no IP check address.
            string url = HostSetting.Instance.IpCheckApi;
            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new Uri(url),
                BestHTTP.HTTPMethods.Get, (sendData, reponseData) =>
                {
                    string error = HttpError(sendData);
                    if (!String.IsNullOrEmpty(error))
                    {
                        Debug.LogError("IpCheckApi error :" + error);
                        return;
                    }
                    // Expects a response shaped like {"data":{"country":...}}; a missing key
                    // leaves the area as it is.
                    JsonData jsonData = JsonMapper.ToObject(sendData.Response.DataAsText);
                    if (jsonData == null || !jsonData.ContainsKey("data"))
                    {
                        return;
                    }
                    JsonData data = jsonData["data"];
                    if (data.ContainsKey("country"))
                    {
                        string countryName = data["country"].AsString;
                        string areaName = "";
                        // Only these three country names map to an area; any other country leaves
                        // CurrentArea unchanged.
                        switch (countryName)
                        {
                            case "中国":
                                areaName = "Area_China";
                                break;
                            case "香港":
                                areaName = "Area_HongKong";
                                break;
                            case "美国":
                                areaName = "Area_USA";
                                break;
                        }
                        if (!String.IsNullOrEmpty(areaName))
                        {
                            // Nothing changes if the mapped area is not among the enabled ones.
                            // The choice is not saved to user settings here.
                            LoginArea ipArea = LoginAreas.FirstOrDefault(o => o.Name == areaName);
                            if (ipArea == null)
                            {
                                return;
                            }
                            CurrentArea = ipArea;
                            if (AreaChangeAction != null)
                            {
                                AreaChangeAction(areaName);
                            }
                        }
                    }
                });
            request.Send();
        }
        /// <summary>
        /// 获取找回密码的URL
        /// </summary>
        /// <param name="accuntType"></param>
        /// <returns></returns>
        public string RetrievePasswordUrl(string accuntType)
        {
            string url = "";
            // Example: current area "Area_China" and type "Phone" give the key "Area_China_Phone",
            // and the first RetrievePwdUrl entry whose Method equals it supplies the URL; with no
            // match the result is empty. This reads CurrentArea and _loginConfig, so it needs a
            // completed Init with at least one area.
            string accuntTypeKey = GetInstance().CurrentArea.Name + "_" +  accuntType;
            if (_loginConfig.RetrievePwdUrl != null)
            {
                LoginConfig.RPassWordUrl rPassWordUrl = null;
                for (int i = 0; i < _loginConfig.RetrievePwdUrl.Count; i++)
                {
                    rPassWordUrl = _loginConfig.RetrievePwdUrl[i];
                    // The match is exact and case-sensitive.
                    if (rPassWordUrl != null && rPassWordUrl.Method.Equals(accuntTypeKey))
                    {
                        url = rPassWordUrl.Url;
                        break;
                    }
                }
            }
            return url;
        }

        /// <summary>
        /// Area Change
        /// </summary>
        /// <param name="areaName"></param>
        public void AreaChange(string areaName)
        {
            if (GetInstance().LoginAreas == null)
            {
                return;
            }
            LoginArea loginArea = null;
            // An empty name, or one that matches no area, leaves CurrentArea as it is.
            if (!String.IsNullOrEmpty(areaName))
            {
                loginArea = LoginAreas.FirstOrDefault(o => o.Name == areaName);
            }
            if (loginArea != null)
            {
                GetInstance().CurrentArea = loginArea;
            }
            // The name is passed on even when no area matched it.
            UserSetting.GetInstance().AreaChange(areaName);
        }

        #region Help
        /// <summary>
        /// Returns an empty string when a successful response arrived. Otherwise it returns text
        /// built from the exception or from the status code and message, and logs that text.
        /// </summary>
        private string HttpError(BestHTTP.HTTPRequest request)
        {

            string error = string.Empty;
            if (request.Response == null)
            {

                if (request.Exception != null)
                {
                    error = request.Exception.Message + ", url:" + request.CurrentUri;
                }
                else
                {
                    error = "service error, url:" + request.CurrentUri;
                }
            }
            else if (!request.Response.IsSuccess)
            {
                error = "error code :" + request.Response.StatusCode + ", message : " + request.Response.Message + ", url:" + request.CurrentUri;
            }
             
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError(error);
            }

            return error;

        }
        #endregion
    }
    /// <summary>
    /// 登录区域
    /// </summary>
    internal class LoginArea
    {
        /// <summary>
        /// Built by LoginSetting.Init from an enabled config area; Name holds the configured area
        /// name that every area lookup compares against.
        /// </summary>
        public string AreaType;
        public string Name;
        public string LogoName;
        public bool OpenBirthdayRegister;
        public int AgeLimit;
        public string LawUrl = "";
        public string PrivacyUrl = "";
        /// <summary>
        /// Holds only the methods enabled in the config, in file order.
        /// </summary>
        public List<LoginMethod> Methods;
        public LoginArea(string areaType, string name, string logo, List<LoginMethod> methods)
        {
            AreaType = areaType;
            Name = name;
            LogoName = logo;
            Methods = methods;
        }
    }
    /// <summary>
    /// 登录方式
    /// </summary>
    internal class LoginMethod
    {
        /// <summary>
        /// The Method string from the config.
        /// </summary>
        public string Name;
        public bool EnableRegister;
        public bool EnableForgotPsw;
        public string AccountSuffix;
        public LoginMethod(string name, bool enableRegister, bool enableForgotPsw, string accountSuffix)
        {
            Name = name;
            EnableRegister = enableRegister;
            EnableForgotPsw = enableForgotPsw;
            AccountSuffix = accountSuffix;
        }
    }    
}
