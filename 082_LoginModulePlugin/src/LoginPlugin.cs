/*
 * The module entry point. On Initialize it registers the localization CSV and subscribes to
 * MessageHelper messages that open, close, log out or drive the login dialog, then may open the
 * dialog at once. Handlers that target the dialog look up its open instance and do nothing when
 * none is found, so a message such as LoginPlugin_InitGuestAccount sent while the dialog is closed
 * is dropped.
 */
using System.Collections.Generic;
using Tomato.Modularity;
using UnityEngine;
using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;
using Localization.Loc;
using Newtonsoft.Json;
using Welrazo.MessageHelper;

namespace LoginModulePlugin
{
    [Module(ModuleName = "LoginPlugin", OnDemand = true)]
    public class LoginPlugin : IModule
    {
        /// <summary>
        /// A framework menu entry that opens the same login dialog as the "LoginPlugin_OpenWnd"
        /// message.
        /// </summary>
        [FrameworkMenuItem("登录/打开登录窗口")]
        public static void OnMenuResClassify()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgLoginContainer>();
        }

        /// <summary>
        /// The localization module is registered first, so its texts are available before the
        /// dialog can be opened at the end of this method.
        /// </summary>
        public void Initialize(object parameter)
        {
            string csvPath = PluginConfigMgr.GetInstance().GetCsvPath();
            LocalizationManager.RegisterModule("LoginModule", csvPath);

            MessageHelper.AddListener("LoginPlugin_OpenWnd", OpenWnd);
            MessageHelper.AddListener("LoginPlugin_CloseWnd", CloseWnd);
            MessageHelper.AddListener("LoginPlugin_LogOut", LogOut);
            MessageHelper.AddListener<List<string>>("LoginPlugin_SetRegisterAccounts", SetRegisterAccounts);
            // The three string arguments arrive in the order account, password, organization name.
            MessageHelper.AddListener<string, string, string>("LoginPlugin_InitGuestAccount", InitGuestAccount);
            MessageHelper.AddListener("LoginPlugin_OnGuestLoginClick", OnGuestLoginClick);
            if (PluginConfigMgr.GetInstance().IsOpenDlgAfterInited())
            {
                FrameworkUIManager.GetInstance().OpenWnd<DlgLoginContainer>();
            }
        }
        private void InitGuestAccount(string account, string pwd, string orgName)
        {
            // Unity's object truth test also skips a dialog that has been destroyed.
            DlgLoginContainer loginContainer = FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>();
            if (loginContainer)
            {
                loginContainer.InitGuestAccount(account, pwd, orgName);
            }
        }
        private void OnGuestLoginClick()
        {
            DlgLoginContainer loginContainer = FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>();
            if (loginContainer)
            {
                loginContainer.OnGuestLoginClick();
            }
        }
     
        private void SetRegisterAccounts(List<string> registerAccounts)
        {
            DlgLoginContainer loginContainerraise = FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>();
            if (loginContainerraise != null)
            {
                loginContainerraise.SetRegisterAccounts(registerAccounts);
            }
        }
        private void OpenWnd()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgLoginContainer>();
        }
        private void CloseWnd() {
            FrameworkUIManager.GetInstance().CloseWnd<DlgLoginContainer>();
        }
        /// <summary>
        /// Logging out does not close the dialog; it only clears the context and the current Login.
        /// </summary>
        private void LogOut()
        {
            LoginInfoMgr.GetInstance().LogOut();
        }

    }
}
