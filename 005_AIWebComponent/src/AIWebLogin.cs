/*
 * Static wrapper around the LoginModule singleton. It exposes that module's MAC key, access token
 * and user ID as properties, and runs a login that reports success or failure through a single
 * bool callback.
 */
using UnityEngine;
using System;
using PriviZo.Network.Login;

namespace AIWebComponent
{
    /// <summary>
    /// 登录信息
    /// </summary>
    internal static class AIWebLogin
    {
        public static bool HASHLOGIN = false;
        public static string MacKey
        {
            get
            {
                return LoginModule.Instance.GetMackey();
            }
        }

        public static string AccessToken
        {
            get
            {
                return LoginModule.Instance.GetAccessToken();
            }
        }

        public static string UserID
        {
            get
            {
                return LoginModule.Instance.GetUserId();
            }
        }

        public static void Login(string userName, string password, LoginModule.UCHostEnvironment env, string org, Action<bool> callback)
        {
            LoginModule.Instance.SetUCHost(LoginModule.UCHostVersion.v2, env);
            // The handlers are assigned rather than added, so each Login call replaces the
            // completion and failure handlers left by an earlier call on the shared instance.
            LoginModule.Instance.onLoginComplete = (objs) =>
            {

                if (callback != null)
                {
                    callback(true);
                }
            };
            LoginModule.Instance.onLoginFailed = (request, error) =>
            {
                if (callback != null)
                {
                    callback(false);
                }
            };
            // A null or empty org falls back to a default that depends on env: PREPROD gets the
            // preprod organization, and every other environment gets the prod one.
            if (string.IsNullOrEmpty(org))
            {
              org = (env == LoginModule.UCHostEnvironment.PREPROD ? "ORG_ESP_APP_PREPROD" : "ORG_ESP_APP_PROD");
            }
            LoginModule.Instance.CLogin(userName, password, org);
        }
    }

}
