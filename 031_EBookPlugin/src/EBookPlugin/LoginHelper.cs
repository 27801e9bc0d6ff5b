/*
 * Adds a guest entry to the login window of LoginModulePlugin. LogOut opens the login container,
 * while AddGuestLogin uses one that is already open. Both set the guest account, move the
 * Temp_GuestLogin object into ThirdLoginGroup, and hook its Toggle to OnGuestLoginClick.
 * AddRegisterAccounts forwards the list to the open container, if there is one.
 */
using System.Collections.Generic;
using LoginModulePlugin;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin {
    public class LoginHelper {
        /// <summary>
        /// This set is static, so it remembers every toggle that already has the guest listener for
        /// as long as the app runs.
        /// </summary>
        static readonly HashSet<Toggle> guestToggles = new HashSet<Toggle> ();

        public static void LogOut () {
            var loginContainer = FrameworkUIManager.GetInstance ().OpenWnd<DlgLoginContainer> () as DlgLoginContainer;
            AddGuestLogin (loginContainer);
        }

        public static void AddGuestLogin () {
            var loginContainer = FrameworkUIManager.GetInstance ().GetPDType<DlgLoginContainer> ();
            AddGuestLogin (loginContainer);
        }

        public static void AddRegisterAccounts (List<string> registerAccounts) {
            var loginContainer = FrameworkUIManager.GetInstance ().GetPDType<DlgLoginContainer> ();
            if (loginContainer != null) {
                loginContainer.SetRegisterAccounts (registerAccounts);
            }
        }

        static void AddGuestLogin (DlgLoginContainer loginContainer) {
            if (loginContainer) {
                /// 获取游客账号
                loginContainer.InitGuestAccount ("<GUEST_ACCOUNT_ID>", "<GUEST_ACCOUNT_PASSWORD>", "nd");

                var loginBind = new FrameworkUIBind (loginContainer.transform);
                var thirdLoginGroup = loginBind.GetGameObject ("ThirdLoginGroup");
                var guestButton = loginBind.GetGameObject ("Temp_GuestLogin");
                if (thirdLoginGroup == null || guestButton == null) {
                    return;
                }

                // The local transform is reset after reparenting so that the button sits at the
                // group's origin with unit scale and no rotation, whatever it had before.
                guestButton.transform.SetParent (thirdLoginGroup.transform);
                guestButton.transform.localPosition = Vector3.zero;
                guestButton.transform.localScale = Vector3.one;
                guestButton.transform.localRotation = Quaternion.identity;

                var toggle = guestButton.GetComponent<Toggle> ();
                // The guest account setup and the reparenting above run on every call; only adding
                // the listener is guarded by this check.
                if (toggle == null || !guestToggles.Add (toggle)) {
                    return;
                }
                // Starts guest login only when the toggle turns on. Each toggle gets one listener.
                toggle.onValueChanged.AddListener ((changed) => {
                    if (!changed) {
                        return;
                    }
                    loginContainer.OnGuestLoginClick ();

                });
            }
        }
    }
}
