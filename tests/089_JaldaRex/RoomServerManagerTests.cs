/*
 * Drives RoomServerManager through registration, controller pairing, heartbeat and unregistering
 * against the local server's room service. The constructor points the host config at the server
 * and destroys any LoginModule, so a new one comes up with that config. It also subscribes to
 * every manager event, so each test can assert the exact order of _events. The server side is
 * checked through its roomserver.log lines and pptshells.json. Dispose destroys the manager,
 * restores the config text read at construction and stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JaldaRex;
using LocalServer;
using UnityEngine;
using Xunit;

namespace Tests.JaldaRexTests
{
    using LoginModule = JaldaRex.LoginModule;

    /// <summary>
    /// 089's remote control against the local server: HostConfig.json points the room manager and the user centre at
    /// it (restored after); the controller app is the local server's RoomController. Each test starts from a fresh
    /// RoomServerManager and LoginModule, which read the config when they wake.
    /// </summary>
    public sealed class RoomServerManagerTests : IDisposable
    {
        private static readonly string Config = Path.Combine(Application.streamingAssetsPath, HostConfig.File);
        /// <summary>
        /// Read in the field initializer, before the constructor overwrites the file, so Dispose
        /// can write the original back.
        /// </summary>
        private readonly string _shipped = File.ReadAllText(Config);
        private readonly LocalServerProcess _server = new LocalServerProcess();
        private readonly string _host;
        private readonly RoomServerManager _manager;
        private readonly List<string> _events = new List<string>();
        private string _url;

        public RoomServerManagerTests()
        {
            // The config needs host and port without a scheme; /room and /uc are appended below.
            _host = _server.Url.Substring("http://".Length).TrimEnd('/');
            File.WriteAllText(Config, "{\"RoomManagerHost\":\"" + _host + "/room\",\"LoginHost\":\"" + _host + "/uc\"}");
            UnityEngine.Object.DestroyImmediate(LoginModule.Instance.gameObject);
            _manager = RoomServerManager.Instance;
            // _url doubles as the signal that registration finished, and Register waits for it.
            _manager.onPPTShellRegisterSuccuss += url => { _url = url; _events.Add("registered"); };
            _manager.onControllerRegisterSuccess += (ok, message) => _events.Add("controller " + ok + " " + message.UserName);
            _manager.onTransferDentryIdData += id => _events.Add("dentry " + id);
            _manager.onControllerDisconnect += () => _events.Add("controller gone");
            _manager.onPPTShellUnRegisterSuccuss += () => _events.Add("unregistered");
        }

        public void Dispose()
        {
            // Destroying the manager's object makes the next test's RoomServerManager.Instance a
            // new one.
            if (_manager != null) UnityEngine.Object.DestroyImmediate(_manager.gameObject);
            File.WriteAllText(Config, _shipped);
            _server.Dispose();
        }

        static void RunFramesUntil(Func<bool> done)
        {
            // Up to 2000 frames with a 5 ms sleep each, about ten seconds of wall time. It returns
            // quietly on timeout.
            for (int i = 0; i < 2000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }

        private string[] ServerLog()
        {
            string log = Path.Combine(_server.Data, "room", "roomserver.log");
            // The log exists only after the server has written to it, so an empty array stands for
            // none yet.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        private void Register()
        {
            _manager.GetServerVerificationInfo();
            RunFramesUntil(() => _url != null);
            // After registering, "registered" must be the only event, so each test's later event
            // list starts from it.
            Assert.Equal(new[] { "registered" }, _events);
        }

        [Fact]
        public void RegistersThisPcThenAControllerPairsSendsADentryAndLeaves()
        {
            Register();
            string machineKey = RegeditTool.GetRegisterValue(@"SOFTWARE\DefaultCompany\3DPPT", "Machine_Key", RegeditTool.RegistryKeyRoot.CurrentUser);
            // The shell id is everything after ppt_shell_id= in the URL. It must match the id in
            // the server's first log line, the PREG entry.
            string shellId = _url.Substring(_url.IndexOf("ppt_shell_id=", StringComparison.Ordinal) + "ppt_shell_id=".Length);
            Assert.StartsWith("http://ppt-webuploader.example/#/?ppt_shell_id=", _url);
            // The machine key from the registry must appear, quoted, in the server's record of
            // registered shells.
            Assert.Contains("\"" + machineKey + "\"", File.ReadAllText(Path.Combine(_server.Data, "room", "pptshells.json")));
            Assert.StartsWith("PREG " + shellId + " ", ServerLog()[0]);
            Assert.True(_manager.IsPPTShellRegister);

            uint registered = 0, acked = 0;
            // The controller app's calls run on a worker thread, so the main thread can keep
            // running frames for the manager while they are under way.
            var phone = System.Threading.Tasks.Task.Run(() =>
            {
                using (var app = new RoomController(_server.Url + "room/", _url, "phone-1"))
                {
                    registered = app.Register("teacher", "token");
                    acked = app.Transfer("dentry-42");
                }
            });
            // Waits for the worker to end and for the manager to see the controller leave.
            // phone.Wait then rethrows anything the worker threw.
            RunFramesUntil(() => phone.IsCompleted && _events.Contains("controller gone"));
            phone.Wait();

            // Register and Transfer must each return 1.
            Assert.Equal(new[] { 1u, 1u }, new[] { registered, acked });
            Assert.Equal(new[] { "registered", "controller True teacher", "dentry dentry-42", "controller gone" }, _events);
            Assert.False(_manager.IsConnectController);
        }

        [Fact]
        public void AnsweredHeartbeatKeepsTheRegistration()
        {
            Register();
            // The heartbeat goes 60 s of frame time after registering and its answer has 3 s to come back: frames at
            // full speed up to shortly before, then at about real pace.
            float start = Time.time;
            while (Time.time < start + 59f)
                PlayerLoopRunner.RunFrame();
            // An HRT line in the server log shows the heartbeat arrived.
            RunFramesUntil(() => ServerLog().Any(l => l.StartsWith("HRT ")));
            // 240 more frames with short sleeps give the heartbeat answer time to come back and be
            // handled before the state is checked.
            for (int i = 0; i < 4 * 60; i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }

            Assert.True(_manager.IsPPTShellRegister);
            Assert.DoesNotContain(ServerLog(), l => l.StartsWith("PUNREG"));
        }

        [Fact]
        public void UnregisterIsAnsweredAndDestroyingTheManagerSendsPunreg()
        {
            Register();
            // The explicit unregister must raise onPPTShellUnRegisterSuccuss and clear
            // IsPPTShellRegister.
            _manager.PPTShellUnRegister();
            RunFramesUntil(() => _events.Contains("unregistered"));
            Assert.False(_manager.IsPPTShellRegister);

            UnityEngine.Object.DestroyImmediate(_manager.gameObject);
            // Two PUNREG lines are expected: one from the explicit unregister, and one sent when
            // the manager is destroyed even though it had already unregistered.
            RunFramesUntil(() => ServerLog().Count(l => l.StartsWith("PUNREG ")) == 2);
            Assert.Equal(2, ServerLog().Count(l => l.StartsWith("PUNREG ")));
            // Destroying the manager raises no further event.
            Assert.Equal(new[] { "registered", "unregistered" }, _events);
        }
    }
}
