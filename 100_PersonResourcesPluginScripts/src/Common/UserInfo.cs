/*
 * Holds the user id and nickname copied from the application bundle by LoginInfoMgr.
 */
using PersonResourcesPlugin.Scripts.Model;
using SqlPlugin.Scripts.Table;
using UnityEngine;
using UnityEngine.UI;

namespace PersonResourcesPlugin.Scripts.Common
{
    internal class UserInfo
    {
        public string userId;
        public string nickName;
    }
}
