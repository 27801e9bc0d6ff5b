/*
 * Runs the login plugin against a local server process. Each test points the plugin's host config
 * at the server, listens for the login message, and opens the dialog the way the plugin does at
 * start. The plugin is initialized once per process, and later tests reopen its window by message,
 * because the static flag outlives the test instances. Dispose undoes every step, closing the
 * window, restoring the config and stopping the server, so each test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LoginModulePlugin;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.LoginPluginTests
{
    /// <summary>082's login window as the shell runs it: opened at the module's start, driven by its messages.</summary>
    public class LoginPluginTests : IDisposable
    {
        /// <summary>
        /// Static, so Initialize runs once for all tests in the process.
        /// </summary>
        private static bool s_Initialized;
        private readonly LocalServerProcess _server = new LocalServerProcess();
        private readonly string _hostConfig = Path.Combine(Application.streamingAssetsPath, "LoginModule", "HostConfig.json");
        private readonly string _shipped;
        private readonly List<string> _logins = new List<string>();
        private readonly MessageHandler<string> _onLogin;

        public LoginPluginTests()
        {
            _shipped = File.ReadAllText(_hostConfig);
            // The shipped config text stays in memory while the server's URL replaces the default
            // host; Dispose writes the shipped text back.
            File.WriteAllText(_hostConfig, _shipped.Replace("http://localhost:8081/", _server.Url));
            // Kept in a field so Dispose can remove the same delegate it added.
            _onLogin = user => _logins.Add(user);
            MessageHelper.AddListener("LoginModule_Login", _onLogin);
            // A new bundle per test, so context values from an earlier login don't leak into the
            // next one.
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
        }

        public void Dispose()
        {
            MessageHelper.RemoveListener("LoginModule_Login", _onLogin);
            // Closes any window a test left open before the config is restored and the server
            // stops.
            MessageHelper.BroadcastMsg("LoginPlugin_CloseWnd");
            File.WriteAllText(_hostConfig, _shipped);
            _server.Dispose();
            PlayerLoopRunner.RunFrames(2);
        }

        private static DlgLoginContainer OpenAtStart()
        {
            if (!s_Initialized)
            {
                new LoginPlugin().Initialize(null);   // PluginConfig.json opens the window at start
                s_Initialized = true;
            }
            else MessageHelper.BroadcastMsg("LoginPlugin_OpenWnd");
            PlayerLoopRunner.RunFrames(2);
            // Null here means the window did not open within two frames.
            var dlg = FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>();
            Assert.NotNull(dlg);
            return dlg;
        }

        private static GameObject Find(Component root, string name)
        {
            // true includes inactive objects; First throws if no object has that name.
            return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        }

        private static object Ctx(string key) { return Context.ApplicationContext.Instance.GetBundle().GetValue(key); }

        [Fact]
        public void LoginThroughTheWindowFillsTheContextAndClosesIt()
        {
            var dlg = OpenAtStart();
            Assert.Equal("LoginModule", dlg.transform.Find("LoginModule").name);
            InputField.SimulateTyping(Find(dlg, "L_UsernameInputField").GetComponent<InputField>(), "carol");
            InputField.SimulateTyping(Find(dlg, "L_PasswordInputField").GetComponent<InputField>(), "secret");
            UnityEngine.EventSystems.EventSystem.SimulateClick(Find(dlg, "L_LoginBtn"));
            // Runs frames until the plugin has broadcast the login message.
            Assert.True(ObservableWait.Frames(() => _logins.Count > 0));

            // A successful login puts the flag, the user name and a non-empty token in the
            // context, and the message payload is JSON that names the user.
            Assert.Equal(true, Ctx("IsLoginSuc"));
            Assert.Equal("carol", Ctx("UserInfo.UserName"));
            Assert.False(string.IsNullOrEmpty((string)Ctx("UserInfo.AccessToken")));
            Assert.Contains("\"UserName\":\"carol\"", _logins[0]);
            PlayerLoopRunner.RunFrames(2);
            // Two more frames pass, and the window has closed itself.
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>());

            // log out: the context loses the user
            MessageHelper.BroadcastMsg("LoginPlugin_LogOut");
            Assert.Equal(false, Ctx("IsLoginSuc"));
            Assert.Null(Ctx("UserInfo.AccessToken"));
        }

        [Fact]
        public void GuestMessagesSignInTheGuestThroughTheOpenWindowOnly()
        {
            // no window: dropped
            MessageHelper.BroadcastMsg("LoginPlugin_CloseWnd");
            // With the window closed these messages reach nothing, so no login is broadcast even
            // after five frames.
            MessageHelper.BroadcastMsg("LoginPlugin_InitGuestAccount", "guest01", "guestpwd", "");
            MessageHelper.BroadcastMsg("LoginPlugin_OnGuestLoginClick");
            PlayerLoopRunner.RunFrames(5);
            Assert.Empty(_logins);

            OpenAtStart();
            MessageHelper.BroadcastMsg("LoginPlugin_InitGuestAccount", "guest01", "guestpwd", "");
            MessageHelper.BroadcastMsg("LoginPlugin_OnGuestLoginClick");
            Assert.True(ObservableWait.Frames(() => _logins.Count > 0));
            Assert.Equal("guest01", Ctx("UserInfo.UserName"));
        }
    }
}
