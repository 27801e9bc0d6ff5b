using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;

namespace VoiceComponent
{
    /// <summary>
    /// The voice component as 072's assistant uses it: starts the speech helper program through a SpeechShell with
    /// the user's VoiceSetting, and hands each message the helper sends (JSON text with a "Header") to the message
    /// listeners on the frame loop; "Voice" messages (the recognised question) also go to the question callback,
    /// "Message" messages (the answer's semantics) to the answer callback.
    /// </summary>
    public class VoiceCompModule : MonoBehaviour
    {
        private static VoiceCompModule _instance;

        public static VoiceCompModule Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new GameObject(typeof(VoiceCompModule).Name).AddComponent<VoiceCompModule>();
                return _instance;
            }
        }

        private SpeechShell _shell;
        private UdpClient _window;
        private readonly Queue<string> _received = new Queue<string>();
        private Action<string> _listeners;
        private Action<string> _questionAction;
        private Action<string> _answerAction;

        /// <summary>
        /// Starts the helper at exePath. setting null: no session is passed and the helper's defaults hold.
        /// openMicrophone: the microphone is switched on once the helper's window is there. receiverHwnd: the window
        /// the helper sends its messages to; zero: a window of this component's own, whose messages reach the listeners.
        /// </summary>
        public void Initialize(string exePath, VoiceSetting setting, Action<string> questionAction, Action<string> answerAction, bool openMicrophone, IntPtr receiverHwnd)
        {
            _questionAction = questionAction;
            _answerAction = answerAction;
            ExternalExePlugin.Init();
            if (receiverHwnd == IntPtr.Zero)
            {
                _window = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                receiverHwnd = new IntPtr(((IPEndPoint)_window.Client.LocalEndPoint).Port);
                new Thread(Receive) { IsBackground = true, Name = "VoiceCompModule" }.Start(_window);
            }

            string args = "-hwnd " + receiverHwnd.ToInt64();
            if (setting != null)
            {
                args += Arg("appid", setting.appid) + Arg("env", setting.strEnv) + Arg("loginName", setting.loginName) +
                        Arg("accessToken", setting.accessToken) + Arg("mackey", setting.mackey) +
                        Arg("serverTime", setting.serverTime) + Arg("loginTime", setting.loginTime) + setting.GetCmdArgs();
            }
            _shell = new SpeechShell();
            _shell.Start(exePath, Path.GetFileNameWithoutExtension(exePath), args);
            if (openMicrophone)
                _shell.SetMicroPhoneEnable(true);
        }

        private static string Arg(string key, string value)
        {
            return " -" + key + " \"" + (value ?? "").Replace("\"", "") + "\"";
        }

        public void RegisterMessageListener(Action<string> listener)
        {
            _listeners += listener;
        }

        public void UnRegisterMessageListener(Action<string> listener)
        {
            _listeners -= listener;
        }

        /// <summary>Closes the helper and this component's window.</summary>
        public void Quit()
        {
            if (_shell != null) _shell.Close();
            _shell = null;
            if (_window != null) _window.Close();
            _window = null;
        }

        private void Receive(object window)
        {
            var client = (UdpClient)window;
            var from = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                for (;;)
                {
                    string message = Encoding.UTF8.GetString(client.Receive(ref from));
                    lock (_received) _received.Enqueue(message);
                }
            }
            catch (Exception)
            {
                // The window was closed.
            }
        }

        private void Update()
        {
            for (;;)
            {
                string message;
                lock (_received)
                {
                    if (_received.Count == 0) return;
                    message = _received.Dequeue();
                }
                Dispatch(message);
            }
        }

        private void Dispatch(string message)
        {
            if (_listeners != null) _listeners(message);
            JsonData json;
            try
            {
                json = JsonMapper.ToObject(message);
            }
            catch (JsonException)
            {
                return;
            }
            if (!json.IsObject || !json.ContainsKey("Header") || !json.ContainsKey("Value")) return;
            string header = json["Header"].ToString();
            if (header == "Voice" && _questionAction != null) _questionAction(json["Value"].ToString());
            else if (header == "Message" && _answerAction != null) _answerAction(json["Value"].ToJson());
        }

        private void OnDestroy()
        {
            Quit();
        }
    }
}
