/*
 * Caches the current user's id and nickname from the application context bundle and tracks whether
 * a user counts as logged in. UpdateUserInfo must run before the getters return anything;
 * ClearInfo drops the cache and resets the status.
 */
using Context;
using PublicResourcesPlugin.Scripts.Common;
using UnityEngine;

namespace PublicResourcesPlugin.Scripts.Model
{
    public class LoginInfoMgr : SingleTon<LoginInfoMgr>
    {
        private const string UNLOGIN_ID = "10007216";
        private const string USER_ID = "UserInfo.UserId";
        private const string USER_NAME = "UserInfo.UserName";
        private const string NICK_NAME = "UserInfo.NickName";
        private bool isLoginIn = false;
        private UserInfo userInfo;//用来缓存一下当前用户信息
        public void UpdateUserInfo()
        {
            userInfo = new UserInfo();
            Bundle bundle = ApplicationContext.Instance.GetBundle();
            if (bundle != null)
            {
                userInfo.userId = bundle.GetValue<string>(USER_ID);
                userInfo.nickName = bundle.GetValue<string>(NICK_NAME);
                isLoginIn = true;
            }
            // Login needs both a bundle and a non-empty id: a bundle with an empty UserInfo.UserId
            // sets the flag back to false, while userInfo keeps that empty id.
            if (bundle == null || string.IsNullOrEmpty(userInfo.userId))
            {
                isLoginIn = false;
            }
        }

        public string GetUserId()
        {
            if (userInfo == null) return null;
            return userInfo.userId;
        }

        public string GetUserName()
        {
            if (userInfo == null) return null;
            return userInfo.nickName;
        }

        public bool GetLoginStatu()
        {
            return isLoginIn;
        }

        public void ClearInfo()
        {
            if (userInfo != null) {
                userInfo = null;
            }
            isLoginIn = false;
        }
    }
}
