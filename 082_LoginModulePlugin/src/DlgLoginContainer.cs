/*
 * A dialog that ends any earlier session and starts a new login flow as soon as it wakes, with the
 * panel prefab chosen by platform. When the login succeeds it publishes the user info and closes
 * itself. The LoginBehaviour returned by Login.Init is moved under this dialog's transform. Later
 * calls for guest login, register accounts and the WeChat app response are forwarded to it, or to
 * the current Login, only when it exists.
 */
using LoginModule;
using Newtonsoft.Json;
using Welrazo.MessageHelper;
using NDPluginsKit.UISystem;
using System.Collections.Generic;
using UnityEngine;
using Localization.Loc;



namespace LoginModulePlugin
{
    [UIResource("/LoginModule/Prefabs/DlgLoginContainer")]
    public sealed class DlgLoginContainer : FrameworkBaseDlg
    {
        private FrameworkUIBind mUiBind;
        private LoginBehaviour mLoginBehaviour;
        private Login mCurLogin = null;
        /// <summary>
        /// The login flow starts before the UI bind is fetched, so the login panel exists by the
        /// time the bind is read.
        /// </summary>
        private void Awake()
        {
           
            OpenLoginWnd();
           
            mUiBind = FrameworkUIUtil.GetUiBind(transform);
             initPrefab();
           
            gameObject.name = "DlgLoginContainer";
        }
        public void SetRegisterAccounts(List<string> registerAccounts)
        {
            if (mCurLogin != null)
            {
                mCurLogin.SetRegisterAccounts(registerAccounts);
            }
        }
        public void WxAppResponse(string resp)
        {
            if (mLoginBehaviour != null)
            {
                mLoginBehaviour.WxAppResponse(resp);
            }
        }
        /// <summary>
        /// Logging out first clears the context bundle and drops the previous Login, so each
        /// opening starts from an empty session.
        /// </summary>
        public void OpenLoginWnd()
        {
            LoginInfoMgr.GetInstance().LogOut();

            // iOS and Android players use the mobile prefab path, and every other platform, the
            // editor included, uses the desktop path.
            if (Application.platform == RuntimePlatform.IPhonePlayer
              || Application.platform == RuntimePlatform.Android)
            {
                mCurLogin = LoginInfoMgr.GetInstance().Login(LocalizationManager.CurrentLanguageCode, PluginConfigMgr.GetInstance().GetMobilePrefabPath());
            }
            else {

                mCurLogin = LoginInfoMgr.GetInstance().Login(LocalizationManager.CurrentLanguageCode, PluginConfigMgr.GetInstance().GetPrefabPath());
            }
            // The success callback ignores results without user info. Otherwise it writes the
            // context, broadcasts "OnUserInfoUpdate", then broadcasts "LoginModule_Login" with the
            // user info as JSON, and closes this dialog.
            mLoginBehaviour = mCurLogin.Init(InitCallback,  (data) => {
                if (data == null || data.UserInfo == null)
                {
                    return;
                }
                UcUserInfo info = data.UserInfo;

                ContextHelper.WriteContext(data);

                MessageHelper.BroadcastMsg("OnUserInfoUpdate");

                MessageHelper.BroadcastMsg("LoginModule_Login", JsonConvert.SerializeObject(info));
                FrameworkUIManager.GetInstance().CloseWnd<DlgLoginContainer>();
            }, transform.parent);

            // Unity's object truth test skips a null or destroyed behaviour. Reparenting makes the
            // behaviour a child of this dialog, so it is destroyed together with it.
            if (mLoginBehaviour)
            {
                
                mLoginBehaviour.transform.SetParent(transform);
            }
            
        }
        public void InitGuestAccount(string account, string pwd, string orgName)
        {
            if (mLoginBehaviour)
            {
                mLoginBehaviour.InitGuestAccount(account, pwd, orgName);
            }
        }
        public void OnGuestLoginClick()
        {
            if (mLoginBehaviour)
            {
                mLoginBehaviour.OnGuestLoginClick();
            }
        }
        /// <summary>
        /// On an init failure the error is logged and the dialog closes itself, and a success needs
        /// no action here.
        /// </summary>
        private void InitCallback(bool isSuccess, string errorMsg)
        {
            if (isSuccess == false)
            {
                Debug.LogError(errorMsg);
                FrameworkUIManager.GetInstance().CloseWnd<DlgLoginContainer>();
            }
        }
        private void initPrefab()
        {
          
        }


    }
}
