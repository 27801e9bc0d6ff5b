/*
 * Cache of the current user's id and nickname, filled by LoginInfoMgr.UpdateUserInfo.
 */
namespace PublicResourcesPlugin.Scripts.Common
{
    class UserInfo
    {
        public string userId;
        public string nickName;
    }
}
