/*
 * Sets up the login module: the constructors resolve every config file path, and Init validates
 * those paths, loads and parents the login panel prefab, and starts the shared singletons in a
 * fixed order. Read-only configs default to Application.streamingAssetsPath/LoginModule, while the
 * user files that get written default to Application.persistentDataPath/LoginModule. Init reports
 * failures through initFinishAction and returns null; on success it returns the panel's
 * LoginBehaviour, which hands each LoginData to loginFinishAction. LogOut, SetRegisterAccounts and
 * SetUserNickName then work on that state or on shared statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using Localization.Loc;
using LoginModule;
using UIModule;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace LoginModule
{
    public class Login
    {
        private UIDropDown _dpLanguageSelect; //语言类型下拉选择器
        private InputField _inputAccount;
        private InputField _inputPassword;
        private string _prefabPath;
        private string _loginSettingConfigPath;
        private string _userSettingConfigPath;
        private string _rememberSettingConfigPath;
        private string _priorityLanguageConfigPath;
        private string _languageTypeConfigPath;
        private string _hostConfigPath;
        private string _csvConfigPath;
        
        private LoginBehaviour _loginBehaviour;
        
        /// <summary>
        /// The shorter constructors all chain here with defaults, for example language "zh-CN" and
        /// prefab "LoginModule/Prefabs/DlgLoginPanel".
        /// </summary>
        public Login()
            : this("zh-CN", "LoginModule/Prefabs/DlgLoginPanel",
                Application.streamingAssetsPath + "/LoginModule",
                Application.persistentDataPath + "/LoginModule")
        {
        }

        public Login([NotNull] string defaultLanguageCode)
            : this(defaultLanguageCode, "LoginModule/Prefabs/DlgLoginPanel",
                Application.streamingAssetsPath + "/LoginModule",
                Application.persistentDataPath + "/LoginModule")
        {
        }


        public Login([NotNull] string defaultLanguageCode, [NotNull] string prefabPath)
            : this(defaultLanguageCode, prefabPath, Application.streamingAssetsPath + "/LoginModule",
                Application.persistentDataPath + "/LoginModule")
        {
        }

        public Login([NotNull] string defaultLanguageCode, [NotNull] string prefabPath,
            [NotNull] string clientLoginModulePath, [NotNull] string userLoginModulePath)
        {
            // Writes the language into static LocalizationConfig right away, so it affects global
            // state before Init runs, and Init later applies it.
            LocalizationConfig.LanguageCode = defaultLanguageCode;

            _prefabPath = prefabPath;
            _loginSettingConfigPath = clientLoginModulePath + "/LoginConfig.json";
            _priorityLanguageConfigPath = clientLoginModulePath + "/PriorityLanguage.json";
            _hostConfigPath = clientLoginModulePath + "/HostConfig.json";
            _csvConfigPath = clientLoginModulePath + "/Localization/Localization_LoginModule.csv";
            _languageTypeConfigPath = clientLoginModulePath + "/LanguageType.json";

            // Only these two files live under the user folder; CheckConfig makes sure their
            // directory exists because they are written back at runtime.
            _userSettingConfigPath = userLoginModulePath + "/UserSetting.json";
            _rememberSettingConfigPath = userLoginModulePath + "/RememberSetting.json";
        }

        public LoginBehaviour Init([NotNull] Action<bool, string> initFinishAction,
            [NotNull] Action<LoginData> loginFinishAction, Transform mainCanvas)
        {
            // Path validation comes before any loading, so a bad configuration fails without
            // instantiating the panel.
            if (!CheckConfig(initFinishAction))
            {
                return null;
            }

            GameObject loginPanel = BuildLoginPanel(initFinishAction);
            if (loginPanel == null)
            {
                return null;
            }

            // Order matters from here: the localization module must be registered before
            // InitAndroidWxSdk reads a localized string, and LoginSetting must be initialized
            // before it reads WeixinAppId and WeixinSecret.
            HostSetting.Instance.Init(_hostConfigPath);

            LocalizationManager.RegisterModule("LoginModule", _csvConfigPath);
            LocalizationManager.SetLanguageByCode(LocalizationConfig.LanguageCode);

            LoginSetting.GetInstance().Init(_loginSettingConfigPath,_userSettingConfigPath);
            RememberSetting.GetInstance().Init(_rememberSettingConfigPath);
            PriorityLanguageManager.Instance.Init(_priorityLanguageConfigPath);
            LanguageTypeConfig.GetInstance().Init(_languageTypeConfigPath);

            InitAndroidWxSdk();

            // Reuses a LoginBehaviour already on the prefab, otherwise adds one, so prefabs with
            // or without the component both work.
            _loginBehaviour = loginPanel.GetComponent<LoginBehaviour>();
            if (_loginBehaviour == null)
            {
                _loginBehaviour = loginPanel.AddComponent<LoginBehaviour>();
            }

            // Wraps the caller's callback so every returned LoginData is also logged as JSON
            // before it is passed on.
            _loginBehaviour.Init((loginData) =>
            {
                Debug.Log("Return data: " + JsonMapper.ToJson(loginData));
                loginFinishAction.Invoke(loginData);
            }, mainCanvas);

            // Reparenting can change local position and scale, so both are reset afterwards to
            // center the panel at unit scale in mainCanvas.
            loginPanel.transform.SetParent(mainCanvas);
            loginPanel.transform.localPosition = Vector3.zero;
            loginPanel.transform.localScale = Vector3.one;

            // The rect is read after reparenting, so its width and height are measured under
            // mainCanvas before being written into sizeDelta.
            RectTransform rectTransform = loginPanel.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.localPosition = Vector3.zero;
                float width = rectTransform.rect.width;
                float height = rectTransform.rect.height;
                rectTransform.sizeDelta = new Vector2(width, height);
            }

            return _loginBehaviour;
        }

        /// <summary>
        /// 设置登录渠道
        /// </summary>
		/// <param name="registerAccounts">登录渠道名称</param>
        public void SetRegisterAccounts(List<string> registerAccounts)
        {
            // Stores the list by reference in the static AccountType.EnableRegisterAccounts, so it
            // is shared by every Login instance.
            AccountType.EnableRegisterAccounts = registerAccounts;
        }


        /// <summary>
        /// 退出登录
        /// </summary>
        public void LogOut()
        {
            if (_loginBehaviour != null)
            {
                // Only the LoginBehaviour component is destroyed, not the panel GameObject; once
                // destroyed, Unity's null check makes a second call do nothing.
                UnityEngine.Object.DestroyImmediate(_loginBehaviour);
            }
        }

        /// <summary>
        /// 设置网站显示的nickname
        /// </summary>
        /// <param name="nickName"></param>
        /// <param name="callback">为空代表成功</param>
        public void SetUserNickName(String nickName, Action<string> callback)
        {
            // The returned user is ignored; only the error string reaches the caller, and per the
            // doc comment an empty one means success.
            UcManager.Instance.SetUser(nickName, (user, error) =>
            {
                callback.Invoke(error);
            });
        }

        private GameObject BuildLoginPanel(Action<bool, string> initFinishAction)
        {
            // Each failure reports a distinct message and returns null, which Init turns into its
            // own null return.
            if (string.IsNullOrEmpty(_prefabPath))
            {
                initFinishAction.Invoke(false, "登录预制不存在 _prefabPath: " + _prefabPath);
                return null;
            }

            // Resources.Load needs a path relative to a Resources folder without a file extension.
            GameObject loginPrefab = Resources.Load<GameObject>(_prefabPath);
            if (loginPrefab == null)
            {
                initFinishAction.Invoke(false, "登录预制不正确 _prefabPath : " + _prefabPath);
                return null;
            }

            GameObject loginPanel = UnityEngine.Object.Instantiate(loginPrefab);
            if (loginPanel == null)
            {
                initFinishAction.Invoke(false, "登录预制不正确 2 _prefabPath : " + _prefabPath);
                return null;
            }

            // The clone's "(Clone)" suffix is replaced with a fixed name.
            loginPanel.name = "LoginModule";

            return loginPanel;
        }

        /// <summary>
        /// 检查初始化参数是否正确
        /// </summary>
        /// <param name="initFinishAction"></param>
        /// <returns></returns>
        private bool CheckConfig(Action<bool, string> initFinishAction)
        {
            // Checks run in a fixed order and stop at the first problem, so the caller sees one
            // message at a time.
            if (string.IsNullOrEmpty(_loginSettingConfigPath))
            {
                initFinishAction.Invoke(false, "LoginConfig未配置");
                return false;
            }

            if (string.IsNullOrEmpty(_userSettingConfigPath))
            {
                initFinishAction.Invoke(false, "UserSetting路径未配置");
                return false;
            }

            try
            {
                // A missing file is fine, but its parent directory is created here so later writes
                // can succeed; the FileInfo constructor throws on malformed paths, which the catch
                // turns into a failure report.
                FileInfo fileInfo = new FileInfo(_userSettingConfigPath);
                if (!fileInfo.Exists)
                {
                    // DirectoryName is null for a root path, and that leaves no folder to create.
                    if (string.IsNullOrEmpty(fileInfo.DirectoryName))
                    {
                        initFinishAction.Invoke(false, "UserSetting路径不合法");
                        return false;
                    }

                    if (!Directory.Exists(fileInfo.DirectoryName))
                    {
                        Directory.CreateDirectory(fileInfo.DirectoryName);
                    }
                }
            }
            catch (Exception e)
            {
                initFinishAction.Invoke(false, "UserSetting路径不合法, e :" + e);
                return false;
            }

            if (string.IsNullOrEmpty(_rememberSettingConfigPath))
            {
                initFinishAction.Invoke(false, "RememberSetting路径未配置");
                return false;
            }

            try
            {
                // Same check and directory creation as for UserSetting, applied to the remember
                // file.
                FileInfo fileInfo = new FileInfo(_rememberSettingConfigPath);
                if (!fileInfo.Exists)
                {
                    if (string.IsNullOrEmpty(fileInfo.DirectoryName))
                    {
                        initFinishAction.Invoke(false, "RememberSetting路径不合法");
                        return false;
                    }

                    if (!Directory.Exists(fileInfo.DirectoryName))
                    {
                        Directory.CreateDirectory(fileInfo.DirectoryName);
                    }
                }
            }
            catch (Exception e)
            {
                initFinishAction.Invoke(false, "RememberSetting路径不合法, e :" + e);
                return false;
            }

            if (string.IsNullOrEmpty(_priorityLanguageConfigPath))
            {
                initFinishAction.Invoke(false, "PriorityLanguage路径未配置");
                return false;
            }

            if (string.IsNullOrEmpty(_hostConfigPath))
            {
                initFinishAction.Invoke(false, "HostSetting路径未配置");
                return false;
            }

            if (string.IsNullOrEmpty(_csvConfigPath))
            {
                initFinishAction.Invoke(false, "多语言文件路径未配置");
                return false;
            }

            if (string.IsNullOrEmpty(_languageTypeConfigPath))
            {
                initFinishAction.Invoke(false, "多语言类型文件路径未配置");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 初始化安卓微信SDK
        /// </summary>
        private void InitAndroidWxSdk()
        {
            // Runs only on Android; on other platforms the method does nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    // Gets the current Android activity through Unity's player class, because the
                    // Java module's OnInit needs it.
                    AndroidJavaObject activityObj =
                        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>(
                            "currentActivity");
                    AndroidJavaClass wxModule = new AndroidJavaClass("com.nd.ebook.wxapi.WxModule");

                    string noWeixinAP = LocalizationManager.Get("LoginModule", "Login_NoWeixinApp");

                    // Sends the app id and secret from LoginSetting, then a localized message
                    // string; any exception, such as a missing Java class, is swallowed so Init
                    // still continues.
                    wxModule.CallStatic("OnInit", activityObj, LoginSetting.GetInstance().WeixinAppId,
                        LoginSetting.GetInstance().WeixinSecret);
                    wxModule.CallStatic("SetWinxinTip", noWeixinAP);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
