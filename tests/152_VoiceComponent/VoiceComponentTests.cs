using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using VoiceComponent;
using Xunit;

namespace Tests.VoiceComponentTests
{
    /// <summary>
    /// The speech and TTS stand-ins on a free port, the speech helper's config (StreamingAssets/NatureLanProcess)
    /// pointed at them with a microphone folder of its own, and TTSConfig.json at the TTS service; restored after.
    /// </summary>
    public sealed class SpeechSetup : IDisposable
    {
        public readonly LocalServerProcess Server = new LocalServerProcess();
        /// <summary>
        /// A fresh folder per fixture, so files spoken by an earlier run are never seen.
        /// </summary>
        public readonly string Microphone = Path.Combine(Path.GetTempPath(), "microphone-" + Guid.NewGuid().ToString("N"));
        public static readonly string Helper = Application.streamingAssetsPath + "/NatureLanProcess/NatureLanProcess.exe";
        private static readonly string HelperConfig = Application.streamingAssetsPath + "/NatureLanProcess/NatureLanProcess.json";
        private static readonly string TtsConfig = Application.streamingAssetsPath + "/Text2Audio/TTSConfig.json";
        /// <summary>
        /// Field initializers run before the constructor body, so both original config texts are
        /// captured before the constructor overwrites them; Dispose writes them back.
        /// </summary>
        private readonly string _helperConfig = File.ReadAllText(HelperConfig);
        private readonly string _ttsConfig = File.ReadAllText(TtsConfig);

        public SpeechSetup()
        {
            Directory.CreateDirectory(Microphone);
            File.WriteAllText(HelperConfig, "{\"servers\":{\"release\":\"" + Server.Url + "speech/\"},\"microphone\":\"" + Microphone + "\"}");
            SetTtsUrl(Server.Url + "tts/text2audio");
        }

        /// <summary>
        /// Rewrites the whole TTS config with a single url key; any other keys of the original file
        /// are absent until Dispose restores it.
        /// </summary>
        public void SetTtsUrl(string url)
        {
            File.WriteAllText(TtsConfig, "{\"url\":\"" + url + "\"}");
        }

        /// <summary>Puts a 0.5 s 16-bit WAV of the given level into the microphone folder (whole at once).</summary>
        public void Speak(string name, float level = 0.5f)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // 8000 mono samples at 16000 Hz give 0.5 s; at 2 bytes per sample the data chunk is
            // 16000 bytes.
            int samples = 8000;
            // RIFF size is the 36 header bytes that follow it plus the data bytes: 36 + 16000 =
            // 16036.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // fmt chunk: 16-byte body, PCM format 1, one channel, 16000 Hz, byte rate 16000 × 2 =
            // 32000, block align 2, 16 bits per sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
            // A sine whose peak is level × full scale; with level 0.5 the peak is about 16383,
            // which the tests expect back as a volume value of "0.5".
            for (int i = 0; i < samples; i++) w.Write((short)(level * 32767 * Math.Sin(i * 0.1)));
            // Written under a .part name first and then renamed, so the final .wav name appears
            // only once all bytes are on disk.
            string temp = Path.Combine(Microphone, name + ".part");
            File.WriteAllBytes(temp, ms.ToArray());
            File.Move(temp, Path.Combine(Microphone, name));
        }

        public void Dispose()
        {
            // Configs are restored before the server goes away; the microphone folder is deleted
            // recursively with whatever the tests left in it.
            File.WriteAllText(HelperConfig, _helperConfig);
            File.WriteAllText(TtsConfig, _ttsConfig);
            Server.Dispose();
            Directory.Delete(Microphone, true);
        }
    }

    [Collection("NativeStandIns")]
    public class VoiceComponentTests : IClassFixture<SpeechSetup>
    {
        private readonly SpeechSetup _setup;

        public VoiceComponentTests(SpeechSetup setup)
        {
            _setup = setup;
            // Each test starts from an empty scene, since the fixture itself is shared.
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>The module starts the helper with the user's session; what the microphone hears comes back as messages.</summary>
        [Fact]
        public void ModuleStartsTheHelperAndPassesOnWhatItHears()
        {
            var messages = new List<string>();
            var questions = new List<string>();
            var answers = new List<string>();
            var setting = new VoiceSetting { appid = "app", strEnv = "release", loginName = "ann", accessToken = "t" };
            VoiceCompModule.Instance.RegisterMessageListener(messages.Add);
            try
            {
                // The question and answer callbacks collect what the module reports; the listener
                // registered above receives the raw messages.
                VoiceCompModule.Instance.Initialize(SpeechSetup.Helper, setting, questions.Add, answers.Add, true, IntPtr.Zero);
                _setup.Speak("read the poem.wav");
                // Pumps frames until an answer arrives; Assert.True fails if ObservableWait gives
                // up first.
                Assert.True(ObservableWait.Frames(() => answers.Count > 0));

                // The recognized question is expected to be the file name without its extension.
                Assert.Equal(new[] { "read the poem" }, questions);
                Assert.Equal(3, messages.Count);
                // The first message is the volume of the spoken file, matching the level 0.5
                // passed to Speak.
                Assert.Equal("{\"Header\":\"Volume\",\"Value\":\"0.5\"}", messages[0]);
                Assert.Contains("\"intent\":\"read\"", answers[0]);
                Assert.True(File.Exists(Path.Combine(_setup.Server.Data, "speech", "read the poem.wav")));
            }
            finally
            {
                // Unregistered with the same delegate target and method before Quit, so a later
                // test's module does not call into this test's list.
                VoiceCompModule.Instance.UnRegisterMessageListener(messages.Add);
                VoiceCompModule.Instance.Quit();
            }
        }

        /// <summary>The shell's commands reach the helper's window: device count, microphone off and on, volume messages.</summary>
        [Fact]
        public void ShellSwitchesTheHelpersMicrophoneAndVolumeMessages()
        {
            // Port 0 lets the OS choose a free loopback port; the socket stands in for the
            // helper's window and receives its UDP messages.
            using (var window = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint)window.Client.LocalEndPoint).Port;
                ExternalExePlugin.Init();
                var shell = new SpeechShell();
                // The helper starts with microphone and volume sending off; GetCmdArgs supplies
                // those switches after the -hwnd port.
                shell.Start(SpeechSetup.Helper, "NatureLanProcess", "-hwnd " + port + new VoiceSetting { microPhoneEnable = false, volSenderEnable = false }.GetCmdArgs());
                try
                {
                    shell.QueryDeviceNum();
                    Assert.Equal("{\"Header\":\"DeviceNum\",\"Value\":\"1\"}", Receive(window));

                    _setup.Speak("unheard.wav");
                    // The pause gives the helper time to see "unheard.wav" while the microphone is
                    // still off, so the file is skipped rather than picked up late.
                    System.Threading.Thread.Sleep(1000);
                    shell.SetMicroPhoneEnable(true);
                    shell.SetVolumeSender(true);
                    _setup.Speak("heard loudly.wav", 0.25f);
                    // Messages arrive in order: volume first (0.25 here), then the recognized
                    // voice, then the service's message.
                    Assert.Equal("{\"Header\":\"Volume\",\"Value\":\"0.25\"}", Receive(window));
                    Assert.Equal("{\"Header\":\"Voice\",\"Value\":\"heard loudly\"}", Receive(window));
                    Assert.StartsWith("{\"Header\":\"Message\"", Receive(window));
                    // The file spoken while the microphone was off never reached the speech
                    // service.
                    Assert.False(File.Exists(Path.Combine(_setup.Server.Data, "speech", "unheard.wav")));

                    shell.SetMicroPhoneEnable(false);
                    _setup.Speak("too late.wav");
                    // After switching the microphone off again, nothing arrives within Receive's 3
                    // s wait.
                    Assert.Null(Receive(window));
                }
                finally
                {
                    shell.Close();
                }
            }
        }

        [Fact]
        public void CommandArgumentsFollowTheSwitches()
        {
            // Each switch maps to its own value for on and for off; the defaults are both on.
            Assert.Equal(" -microPhoneEnable 1001 -volSenderEnable 1003", new VoiceSetting().GetCmdArgs());
            Assert.Equal(" -microPhoneEnable 1000 -volSenderEnable 1004", new VoiceSetting { microPhoneEnable = false, volSenderEnable = false }.GetCmdArgs());
        }

        /// <summary>The next message at the window, or null after 3 s without one.</summary>
        private static string Receive(UdpClient window)
        {
            // Poll takes microseconds, so 3,000,000 is the 3 s wait; without data it returns null
            // instead of blocking in Receive.
            if (!window.Client.Poll(3000000, SelectMode.SelectRead)) return null;
            var from = new IPEndPoint(IPAddress.Any, 0);
            return Encoding.UTF8.GetString(window.Receive(ref from));
        }
    }
}
