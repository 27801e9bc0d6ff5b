/*
 * A MonoBehaviour harness that, on Start, builds a Login with zh-CN and the default prefab path,
 * initializes it with its own transform as the canvas, and enables only the Lannerex account for
 * registration. Init failures are logged as errors and successful logins are ignored.
 */
using System.Collections.Generic;
using UIModule;
using UnityEngine;
using UnityEngine.UI;

namespace LoginModule
{
    internal class Test : MonoBehaviour
    {
        private void Awake()
        {
        }

        // Use this for initialization
        private void Start()
		{
            Login login = new Login("zh-CN", "LoginModule/Prefabs/DlgLoginPanel");
            // The return value is not kept, so LogOut cannot be exercised from here.
            login.Init(InitCallback, loginSuccessCallback, this.transform);
            List<string> registerAccounts = new List<string>();
            registerAccounts.Add("Lannerex");
            login.SetRegisterAccounts(registerAccounts);
        }

        private void loginSuccessCallback(LoginData loginData)
        {
        }

        /// <summary>
        /// 初始化回调
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="errorMsg"></param>
        private void InitCallback(bool isSuccess, string errorMsg)
        {
            if (!isSuccess)
            {
                Debug.LogError(errorMsg);
            }
        }
    }
}
