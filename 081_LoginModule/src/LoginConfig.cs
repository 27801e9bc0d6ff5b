/*
 * Describes the shape of the login settings file. LoginSetting.Init turns the JSON it read back
 * into text, fills this class with JsonUtility, and then copies the values into its own fields.
 * Field names must therefore match the JSON keys exactly, and the nested classes carry
 * [Serializable] so that JsonUtility fills them as well.
 */
using System;
using System.Collections.Generic;

namespace LoginModule
{
    /// <summary>
    /// 登录设置配置
    /// </summary>
    [Serializable]
    internal class LoginConfig
    {
        public bool OpenAllArea;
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

        public string ModifyPwdUrl = "";

        public List<string> CountryCodes = new List<string>();

        /// <summary>
        /// RetrievePasswordUrl matches each entry's Method against "&lt;area name&gt;_&lt;account
        /// type&gt;".
        /// </summary>
        public List<RPassWordUrl> RetrievePwdUrl = new List<RPassWordUrl>();
        /// <summary>
        /// LoginSetting drops areas and methods whose IsEnable is false when it builds its area
        /// list.
        /// </summary>
        public List<Area> Areas = new List<Area>();

        [Serializable]
        public class RPassWordUrl
        {
            public string Method;
            public string Url;
        }

        [Serializable]
        public class Area
        {
            public bool IsEnable;
            public string AreaType = string.Empty;
            public string AreaName = string.Empty;
            public string Logo = string.Empty;
            public bool OpenBirthdayRegister;
            public int AgeLimit;

            public string LawUrl = "";
            public string PrivacyUrl = "";

            public List<LoginMethod> Methods = new List<LoginMethod>();

            [Serializable]
            public class LoginMethod
            {
                public bool IsEnable;

                public bool EnableRegister;
                public bool EnableForgotPsw;
                /// <summary>
                /// Copied into LoginMethod.Name.
                /// </summary>
                public string Method = string.Empty;
                public string AccountSuffix = string.Empty;
            }
        }
    }
}
