/*
 * A lazily created singleton that holds the current Login in a static field. Login replaces that
 * instance with a new one. LogOut clears the shared context, logs the held instance out and
 * forgets it.
 */
using LoginModule;
using UnityEngine;


namespace LoginModulePlugin
{
    public class LoginInfoMgr
    {
          private static LoginInfoMgr mInstance = null;
            private static Login mLoginInfo;
            public static LoginInfoMgr GetInstance()
            {    
                if (mInstance == null)
                {
                    mInstance = new LoginInfoMgr();
                }
                return mInstance;
            }
            /// <summary>
            /// A null or empty language falls back to "zh-CN". The previous Login is replaced
            /// without its LogOut being called, so DlgLoginContainer calls LogOut before this.
            /// </summary>
            public Login Login(string language, string prefab)
            {
                 if (string.IsNullOrEmpty(language))
                    {
                        language = "zh-CN";
                    }
                mLoginInfo = new Login(language, prefab);
                return mLoginInfo;

            }
            public void LogOut()
            {
                ContextHelper.ClearContext();
                if (mLoginInfo != null)
                { 
                    mLoginInfo.LogOut();
                }
                mLoginInfo = null;
            }
       
    }
}
