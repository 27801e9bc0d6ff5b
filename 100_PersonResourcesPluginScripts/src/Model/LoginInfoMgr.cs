/*
 * Caches the current user's id and nickname read from the ApplicationContext bundle, and tracks a
 * login flag. UpdateUserInfo must run before the getters return anything. Until then, or after
 * ClearInfo, they return null and the flag is false. State lives in the single SingleTon instance.
 */
using Context;
using PersonResourcesPlugin.Scripts.Common;

namespace PersonResourcesPlugin.Scripts.Model
{
    public class LoginInfoMgr : SingleTon<LoginInfoMgr>
    {
        private const string UNLOGIN_ID = "10007216";
        private const string USER_ID = "UserInfo.UserId";
        private const string USER_NAME = "UserInfo.UserName";
        private const string NICK_NAME = "UserInfo.NickName";
        private bool isLoginIn;
        private UserInfo userInfo;

        /// <summary>
        ///     更新登录信息
        /// </summary>
        public void UpdateUserInfo()
        {
            // A new UserInfo is made on each call, so earlier values never survive a refresh.
            userInfo = new UserInfo();
            var info = ApplicationContext.Instance.GetBundle();
            if (info != null)
            {
                userInfo.userId = info.GetValue<string>(USER_ID);
                userInfo.nickName = info.GetValue<string>(NICK_NAME);
                isLoginIn = true;
            }

            // The user counts as logged in only when the bundle exists and holds a non-empty user
            // id. A bundle with an empty id resets the flag set just above.
            if (info == null || string.IsNullOrEmpty(userInfo.userId)) isLoginIn = false;
        }

        /// <summary>
        ///     获取UserId
        /// </summary>
        /// <returns></returns>
        public string GetUserId()
        {
            // Null before the first UpdateUserInfo call and after ClearInfo.
            if (userInfo == null)
                return null;
            return userInfo.userId;
        }


        /// <summary>
        ///     获取UseName
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            if (userInfo == null)
                return null;
            return userInfo.nickName;
        }

        /// <summary>
        ///     获取登录状态
        /// </summary>
        /// <returns></returns>
        public bool GetLoginStatu()
        {
            return isLoginIn;
        }


        /// <summary>
        ///     退出登录
        /// </summary>
        public void ClearInfo()
        {
            // Drops the cached user, so both getters return null until the next UpdateUserInfo
            // call.
            if (userInfo != null) userInfo = null;

            isLoginIn = false;
        }
    }
}
