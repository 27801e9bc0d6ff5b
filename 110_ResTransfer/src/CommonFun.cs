/*
 * Maps the running Unity platform to a lowercase platform name by lowering the name of a
 * ResPlatform member. For example, Android gives ResPlatform.ANDROID, whose name "ANDROID" becomes
 * "android".
 */
using System;
using UnityEngine;

namespace ResTransfer
{
    static class CommonFun
    {
        public static string GetCurrentPlatform()
        {
            string platform = "";
            if (Application.platform == RuntimePlatform.Android)
            {
                platform = ResPlatform.ANDROID.ToString().ToLower();
            }
            else if (Application.platform == RuntimePlatform.PS4)
            {
                platform = ResPlatform.PSVR.ToString().ToLower();
            }
            else if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                platform = ResPlatform.WEB.ToString().ToLower();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                platform = ResPlatform.IOS.ToString().ToLower();
            }
            else
            {
                platform = ResPlatform.PC.ToString().ToLower();
            }
            return platform;
        }


    }
}
