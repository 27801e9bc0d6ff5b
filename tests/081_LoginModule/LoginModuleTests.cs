using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using LoginModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.LoginModuleTests
{
    /// <summary>081's sign-in panel driven as a user does (type, click) against the user centre's stand-in.</summary>
    public class LoginModuleTests : IDisposable
    {
        private readonly LocalServerProcess _server = new LocalServerProcess();
        private readonly string _client = Path.Combine(Path.GetTempPath(), "login-client-" + Guid.NewGuid().ToString("N"));
        private readonly string _user = Path.Combine(Path.GetTempPath(), "login-user-" + Guid.NewGuid().ToString("N"));
        private GameObject _canvas;

        public LoginModuleTests()
        {
            // the shipped configs, with the hosts pointing at this test's server
            string shipped = Path.Combine(Application.streamingAssetsPath, "LoginModule");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(_client, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            foreach (string config in new[] { "HostConfig.json", "LoginConfig.json" })
                File.WriteAllText(Path.Combine(_client, config), File.ReadAllText(Path.Combine(shipped, config)).Replace("http://localhost:8081/", _server.Url));
        }

        public void Dispose()
        {
            if (_canvas != null) UnityEngine.Object.DestroyImmediate(_canvas);
            _server.Dispose();
            Directory.Delete(_client, true);
            if (Directory.Exists(_user)) Directory.Delete(_user, true);
        }

        private LoginModule.LoginBehaviour Open(Action<LoginData> done)
        {
            _canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var login = new Login("zh-CN", "LoginModule/Prefabs/DlgLoginPanel", _client, _user);
            var behaviour = login.Init((ok, error) => Assert.True(ok, error), done, _canvas.transform);
            login.SetRegisterAccounts(new List<string> { "Lannerex" });   // after Init, as the reader (031's LoginHelper) does
            Assert.NotNull(behaviour);
            PlayerLoopRunner.RunFrames(2);
            return behaviour;
        }

        private GameObject Find(string name)
        {
            return _canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        [Fact]
        public void AccountLoginHandsTheSignedInUserToTheCaller()
        {
            LoginData data = null;
            Open(d => data = d);
            InputField.SimulateTyping(Find("L_UsernameInputField").GetComponent<InputField>(), "alice");
            InputField.SimulateTyping(Find("L_PasswordInputField").GetComponent<InputField>(), "secret");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            Assert.True(ObservableWait.Frames(() => data != null));

            Assert.Equal("alice", data.UserInfo.UserName);
            Assert.False(string.IsNullOrEmpty(data.UserInfo.AccessToken));
            Assert.False(string.IsNullOrEmpty(data.UserInfo.MacKey));
            Assert.Equal(UcManager.Instance.GetMacToken().UserId, data.UserInfo.UserId);
            Assert.Equal("zh-CN", data.LanguageType);
            // remembered for the next start
            Assert.Contains("alice", File.ReadAllText(Path.Combine(_user, "RememberSetting.json")));
        }

        // A remembered sign-in whose stored clock offset cannot be read fails as expired; the password sign-in then still goes.
        [Fact]
        public void ExpiredRememberedSignInLeavesThePasswordSignInOpen()
        {
            LoginData data = null;
            Open(d => data = d);
            InputField.SimulateTyping(Find("L_UsernameInputField").GetComponent<InputField>(), "alice");
            InputField.SimulateTyping(Find("L_PasswordInputField").GetComponent<InputField>(), "secret");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_RememberPwdToggle"));
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            Assert.True(ObservableWait.Frames(() => data != null));
            string remember = Path.Combine(_user, "RememberSetting.json");
            File.WriteAllText(remember, Regex.Replace(File.ReadAllText(remember), "\"TimeSpan\":\"[^\"]*\"", "\"TimeSpan\":\"bad\""));
            UnityEngine.Object.DestroyImmediate(_canvas);

            data = null;
            Open(d => data = d);
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            PlayerLoopRunner.RunFrames(2);
            InputField.SimulateTyping(Find("L_PasswordInputField").GetComponent<InputField>(), "secret");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            Assert.True(ObservableWait.Frames(() => data != null));
        }

        // Edmodo's page passes its token (copy data); a refused token fails with a toast, and the user's next try signs in.
        [Fact]
        public void EdmodoSignInGoesOnAfterARefusedToken()
        {
            LoginData data = null;
            var behaviour = Open(d => data = d);
            string error = null;
            UcManager.Instance.Login("bob", "secret", "", false, (u, e) => error = e ?? "");
            Assert.True(ObservableWait.Frames(() => error != null));
            var token = UcManager.Instance.GetMacToken();
            var choose = typeof(LoginModule.LoginBehaviour).GetMethod("OnLoginMethodChange", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Action<string> pass = macKey =>
            {
                choose.Invoke(behaviour, new object[] { true, "Edmodo" });
                var request = new Newtonsoft.Json.Linq.JObject { ["access_token"] = token.AccessToken, ["mac_key"] = macKey, ["server_time"] = "2024-01-01T00:00:00.000 0800", ["user_id"] = token.UserId };
                var eventData = new Newtonsoft.Json.Linq.JObject { ["passToken"] = true, ["request"] = request };
                _canvas.GetComponentInChildren<CEF.PelmeTia>(true).OnReceiveCopyData.Invoke(0, new Newtonsoft.Json.Linq.JObject { ["eventData"] = eventData.ToString() }.ToString());
            };

            pass("wrong");
            Assert.True(ObservableWait.Frames(() => Find("ToastGroup").activeSelf));
            pass(token.MacKey);
            Assert.True(ObservableWait.Frames(() => data != null));
            Assert.Equal("bob", data.UserInfo.UserName);
        }

        // Facebook's page hands back its code; a token request that fails (here no connection) ends with a toast.
        [Fact]
        public void FacebookSignInShowsAFailedTokenRequest()
        {
            var behaviour = Open(d => { });
            typeof(LoginModule.LoginBehaviour).GetMethod("OnLoginMethodChange", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(behaviour, new object[] { true, "Facebook" });
            _canvas.GetComponentInChildren<CEF.PelmeTia>(true).OnUrlResponse.Invoke(new CEF.UrlResponse(null, true, CEF.ResponseAct.UrlChange, "{\"eventData\":\"https://cb.invalid/facebook?code=abc\"}"));
            Assert.True(ObservableWait.Frames(() => Find("ToastGroup").activeSelf));
        }

        // Job 3: registration by mobile (the text-message code the user centre sent), then the new account signed in with its password.
        [Fact]
        public void RegisteringByMobileSignsTheNewAccountIn()
        {
            LoginData data = null;
            Open(d => data = d);
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_RegisterBtn"));
            InputField.SimulateTyping(Find("Mobi_TelInputField").GetComponent<InputField>(), "13800138000");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("Mobi_GetVerificationBtn"));
            string smses = Path.Combine(_server.Data, "uc", "smses.json");
            // the countdown starts once the user centre has answered, after it stored the code
            Assert.True(ObservableWait.Frames(() => !Find("Mobi_GetVerificationBtn").GetComponent<Button>().interactable));
            InputField.SimulateTyping(Find("Mobi_VerificationCodeInputField").GetComponent<InputField>(),
                (string)Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(smses))[0]["code"]);
            RegisterAndExpectSignedIn("Mobi_", "13800138000", () => data);
        }

        // The e-mail tab (the register tabs are one toggle group, each keeping its words): POST users with the e-mail, the picture code's field hidden with its group.
        [Fact]
        public void RegisteringByEmailSignsTheNewAccountIn()
        {
            LoginData data = null;
            Open(d => data = d);
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_RegisterBtn"));
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("MailToggle"));
            Assert.False(Find("Mail_VerificationInputField").activeInHierarchy);
            PlayerLoopRunner.RunFrames(1);
            // each tab shows its words: the chosen one its Label, the other its Label-inActive
            Assert.Equal(new[] { "手机注册", "邮箱注册" }, new[] { "MobileToggle", "MailToggle" }.Select(t => Find(t).GetComponentsInChildren<Text>().Single().text));
            InputField.SimulateTyping(Find("Mail_MailInputField").GetComponent<InputField>(), "carol@example.com");
            RegisterAndExpectSignedIn("Mail_", "carol@example.com", () => data);
        }

        /// <summary>The password typed twice on the tab whose fields start with PREFIX, then RegisterBtn: the account is kept and signed in.</summary>
        private void RegisterAndExpectSignedIn(string prefix, string name, Func<LoginData> data)
        {
            InputField.SimulateTyping(Find(prefix + "PasswordInputField").GetComponent<InputField>(), "secret1");
            InputField.SimulateTyping(Find(prefix + "ReEnterPasswordInputField").GetComponent<InputField>(), "secret1");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("RegisterBtn"));
            Assert.True(ObservableWait.Frames(() => data() != null));

            Assert.True(data().IsFromRegister);
            Assert.Equal(name, data().UserInfo.UserName);
            Assert.Contains("\"" + data().UserInfo.UserId + "\"", File.ReadAllText(Path.Combine(_server.Data, "uc", "users.json")));
            // the new account's default avatar (the shipped DefaultLogo.png) went to the content service first
            Assert.Single(Directory.GetFiles(_server.Data, data().UserInfo.UserId + ".jpg", SearchOption.AllDirectories));
        }

        // The e-mail registration's picture code: the panel shows the picture of the user centre's session.
        [Fact]
        public void EmailRegistrationShowsThePictureCode()
        {
            Open(d => { });
            typeof(LoginModule.LoginBehaviour).GetMethod("RefreshEmailVerifyCode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(_canvas.GetComponentInChildren<LoginModule.LoginBehaviour>(true), null);
            Assert.True(ObservableWait.Frames(() => Find("Mail_VerificationGroup").activeSelf));
            Assert.True(Find("Mail_VerificationImg").GetComponent<RawImage>().texture.width > 2);
        }

        // Job 4: "forgot password" opens the user centre's page for a forgotten password.
        [Fact]
        public void ForgotPasswordOpensTheUserCentresPage()
        {
            Open(d => { });
            var opened = new StringWriter();
            var console = Console.Out;
            Console.SetOut(opened);
            try { UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_ForgetPwdBtn")); }
            finally { Console.SetOut(console); }
            // LoginSetting reads LoginConfig.json once a process: the address is on the server of the first test that ran
            string url = Regex.Match(opened.ToString(), "OpenURL: (\\S+)").Groups[1].Value;
            Assert.Matches("^http://localhost:[0-9]+/uc/v0.93/retrieve_password$", url);
            Assert.Contains("<title>Retrieve password</title>", new System.Net.WebClient().DownloadString(_server.Url + new Uri(url).PathAndQuery.Substring(1)));
        }

        [Fact]
        public void EmptyAccountOrPasswordIsRefusedBeforeAnyRequest()
        {
            LoginData data = null;
            Open(d => data = d);
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            Assert.True(Find("L_LoginErrorGroup").activeSelf);

            InputField.SimulateTyping(Find("L_UsernameInputField").GetComponent<InputField>(), "alice");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));
            Assert.True(Find("L_PasswordErrorGroup").activeSelf);
            PlayerLoopRunner.RunFrames(5);
            Assert.Null(data);
            Assert.False(File.Exists(Path.Combine(_server.Data, "uc", "tokens.json")));
        }

        /// <summary>The panel's texts are the words of its table (the prefab's texts name their keys through
        /// Localize): the sign-in page, its error tip and the registration page show no key.</summary>
        [Fact]
        public void PanelShowsTheTablesWordsNotItsKeys()
        {
            Open(d => { });
            var keys = new HashSet<string>(File.ReadAllLines(Path.Combine(_client, "Localization", "Localization_LoginModule.csv")).Select(l => l.Split(',')[0]));
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_LoginBtn"));   // no account: its tip shows
            PlayerLoopRunner.RunFrames(2);
            string[] login = _canvas.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find("L_RegisterBtn"));
            PlayerLoopRunner.RunFrames(2);
            string[] register = _canvas.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

            Assert.Contains("登录", login);
            Assert.Contains("请输入账号", login);
            Assert.Contains("99U账号", login);
            Assert.Contains("获取验证码", register);
            Assert.Empty(login.Concat(register).Where(t => keys.Contains(t) || Regex.IsMatch(t, @"^\w+_\w+$")));
        }

        [Fact]
        public void UserRequestsAreSignedWithTheTokensMacKey()
        {
            UcManager.Instance.SetUcHost(_server.Url + "uc/v0.93");
            UcUser user = null;
            string error = null;
            bool done = false;
            UcManager.Instance.Login("bob", "secret", "", false, (u, e) => { user = u; error = e; done = true; });
            Assert.True(ObservableWait.Frames(() => done));
            Assert.Null(error);
            Assert.Equal("bob", user.UserName);

            // the same token with a wrong MAC key: the user centre refuses the signature
            var token = UcManager.Instance.GetMacToken();
            UcManager.Instance.SetUcMacToken(new UcMacToken { UserId = token.UserId, AccessToken = token.AccessToken, MacKey = "wrong", ServerTime = token.ServerTime });
            done = false;
            UcManager.Instance.GetUser((u, e) => { user = u; error = e; done = true; });
            Assert.True(ObservableWait.Frames(() => done));
            Assert.Null(user);
            Assert.Equal("UC/AUTH_INVALID_TOKEN", error);
        }

        [Fact]
        public void PasswordsGoOutAsMd5()
        {
            Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", UcManager.EncryptPassword("secret"));
        }
    }
}
