/*
 * Copies a successful login's user details into the shared application context bundle under fixed
 * "UserInfo.*" keys plus an "IsLoginSuc" flag, and resets them on logout. Each method fetches the
 * bundle, changes it and then passes it back through SetBundle, so the change is stored instead of
 * resting on the fetched object.
 */
using LoginModule;

namespace LoginModulePlugin
{
    public class ContextHelper
    {
        
        /// <summary>
        /// Does nothing when the bundle or the user info is null, so a login without user info
        /// leaves any earlier values in place.
        /// </summary>
        public static void WriteContext(LoginData data)
        {
            UcUserInfo info = data.UserInfo;
            Context.Bundle bundle = Context.ApplicationContext.Instance.GetBundle();
            if (bundle != null && info != null)
            {
                bundle.PutValue("IsLoginSuc", true);
                bundle.PutValue("UserInfo.AccessToken", info.AccessToken);
                bundle.PutValue("UserInfo.MacKey", info.MacKey);
                bundle.PutValue("UserInfo.ServerTime", info.ServerTime);
                bundle.PutValue("UserInfo.UserId", info.UserId);
                bundle.PutValue("UserInfo.UserName", info.UserName);
                bundle.PutValue("UserInfo.NickName", info.NickName);
                Context.ApplicationContext.Instance.SetBundle(bundle);
            }
        }
        /// <summary>
        /// Resets the same six user keys to null and the flag to false, so readers of the bundle
        /// see no stale user after logout.
        /// </summary>
        public static void ClearContext()
        {
            Context.Bundle bundle = Context.ApplicationContext.Instance.GetBundle();
            if (bundle != null)
            {
                bundle.PutValue("IsLoginSuc", false);
                bundle.PutValue("UserInfo.AccessToken", null);
                bundle.PutValue("UserInfo.MacKey", null);
                bundle.PutValue("UserInfo.ServerTime", null);
                bundle.PutValue("UserInfo.UserId", null);
                bundle.PutValue("UserInfo.UserName", null);
                bundle.PutValue("UserInfo.NickName", null);
                Context.ApplicationContext.Instance.SetBundle(bundle);
            }
        }
    

    }
}
