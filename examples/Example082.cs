using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Welrazo.MessageHelper;

namespace Examples
{
    // mono out/UnityPlayer.exe --load LoginPlugin --start Examples.Example082 [ACCOUNT PASSWORD [ORG]]
    // The host's part around 082's login window: a button Canvas/Guest that sets up the guest account (ACCOUNT, PASSWORD
    // and ORG as the host would give them) and signs in as guest through the messages the plug-in listens to, and the
    // sign-in's broadcasts printed (OnUserInfoUpdate, LoginModule_Login with the user) with the context's values.
    public class Example082 : MonoBehaviour
    {
        void Start()
        {
            var args = new List<string>(System.Environment.GetCommandLineArgs());
            int at = args.IndexOf("Examples.Example082");
            string account = args.Count > at + 1 ? args[at + 1] : "guest";
            string password = args.Count > at + 2 ? args[at + 2] : "guest";
            string org = args.Count > at + 3 ? args[at + 3] : "";

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var guest = new GameObject("Guest", typeof(RectTransform), typeof(Image), typeof(Button));
            guest.transform.SetParent(canvas.transform, false);
            guest.GetComponent<Button>().onClick.AddListener(() =>
            {
                MessageHelper.BroadcastMsg("LoginPlugin_InitGuestAccount", account, password, org);
                MessageHelper.BroadcastMsg("LoginPlugin_OnGuestLoginClick");
            });

            MessageHelper.AddListener("OnUserInfoUpdate", () =>
            {
                var bundle = Context.ApplicationContext.Instance.GetBundle();
                Debug.Log("OnUserInfoUpdate: IsLoginSuc " + bundle.GetValue("IsLoginSuc") + ", UserId " + bundle.GetValue("UserInfo.UserId")
                    + ", UserName " + bundle.GetValue("UserInfo.UserName"));
            });
            MessageHelper.AddListener<string>("LoginModule_Login", user => Debug.Log("LoginModule_Login: " + user));
        }
    }
}
