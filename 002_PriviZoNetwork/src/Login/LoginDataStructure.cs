/*
 * Serializable data holders for login. LoginResponseData is the token set the server returns, and
 * the TP types wrap it with a nickname for third-party logins. ThirdTokenRequestData carries the
 * fields of a third-party token exchange. LoginData gathers request, response and local values for
 * one user. The types hold state only; other code fills and reads them.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class LoginData
    {
        //登录数据
        public string nickName;
        public LoginRequestData loginRequestData;
        public LoginResponseData loginResponseData;
        public LoginData(string username, string password)
        {
        }

        //请求数据
        public string username;
        public string password;

        //响应数据
        public string user_id;
        public string auth_id;
        public string auth_items;
        public string access_token;
        public string refresh_token;
        public string mac_key;
        public string mac_algorithm;
        public string expires_at;
        public string server_time;

        //原始UC服务器版本
        public int ucHostVersion;

        /// <summary>
        /// Filled from LoginModule's UC environment type after a bearer login.
        /// </summary>
        public int ucHostEnvironment;
        /// <summary>
        /// Reads org_name from loginRequestData, so that field must be set first; if it is null,
        /// the getter throws NullReferenceException.
        /// </summary>
        public string orgname
        {
            get
            {
                return loginRequestData.org_name;
            }
        }
        /// <summary>
        /// Free-form extras keyed by name, created with each instance so callers can add to it
        /// without a null check. FacebookLogin stores the profile picture URL here under
        /// "user_picture".
        /// </summary>
        public Dictionary<string, object> args = new Dictionary<string, object>();
    }

    /// <summary>
    /// 登录返回的数据封装
    /// </summary>
    [Serializable]
    public class LoginResponseData
    {
        public string user_id;
        public string access_token;
        public string expires_at;
        public string refresh_token;
        public string mac_key;
        public string mac_algorithm;
        public string server_time;
        //零时token
        public string auth_id;
        public string auth_items;

        public string region;//zone值(暂时对照使用，换地区要改)
        public string warninig_code;//总是为0
        public string user_items;//用户自定义_邀请码
    }

    [Serializable]
    public class TPLoginData
    {
        public LoginResponseData token;
        public TPLoginInfo info;
    }

    [Serializable]
    public class TPLoginInfo
    {
        public string nick_name;
    }

    [Serializable]
    public class ThirdTokenRequestData
    {
        public string open_id;
        public string app_id;
        public string source_plat;
        public string third_access_token;
        public string org_name;
        public string default_register_org_name;
        public int node;
        public string imei;
        public string realm;
        public string device_type;
        public string device_desc;
    }
}
