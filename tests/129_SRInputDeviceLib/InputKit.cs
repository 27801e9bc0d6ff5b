using System;
using System.Diagnostics;
using System.Threading;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;
using Xunit;

namespace Tests.SRInputDeviceLibTests
{
    /// <summary>What the input tests share: a clean input layer with every device plug-in known, and frames.</summary>
    internal static class InputKit
    {
        /// <summary>
        /// Nothing active or added, no keys held, an empty scene, and a container built with every device plug-in
        /// (as the player has them all loaded).
        /// </summary>
        public static void Reset()
        {
            foreach (var type in new[] { typeof(SRUnityInput), typeof(BraribexViveInput), typeof(GearInput), typeof(MinoLixOculusInput),
                         typeof(MinoLixPicoGoblinInput), typeof(SRThreeGlassesInput), typeof(MinoLixCYNETECLib.SRZTVRDevice) })
                Assert.NotNull(type.Assembly);
            DependencyInjection.Build(null);
            string active = SRVLInputManager.GetActiveDeviceName();
            if (active != "")
                SRVLInputManager.RemoveDevice(active);
            SRVLInputManager.ClearDevice();
            SRVLInputManager.SetActiveResponID(0);
            SRVLInputManager.ResFileManager.ResRootPath = Application.streamingAssetsPath;
            SRVLInputManager.ResFileManager.ConfigRootPath = Application.streamingAssetsPath;
            Input.ResetInputAxes();
            PlayerLoopRunner.RunFrame();
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>Adds the device by its key, activates it and runs frames until its rig (loaded from a bundle) and pads are made.</summary>
        public static void Activate(string device, int pads = 0)
        {
            SRVLInputManager.AddDevice(device);
            SRVLInputManager.SetDeviceActive(device);
            Assert.Equal(device, SRVLInputManager.GetActiveDeviceName());
            // A rig loaded from a bundle arrives on a later frame (then the SDK and pads start in the same step).
            Assert.True(Until(() => SRVLInputManager.deviceMainInput != null && SRVLInputManager.deviceMainInput.Root != null
                && SRVLInputManager.deviceMainInput.CameraGameObject != null && (pads == 0 || SRVLInputManager.GetGamePad(pads) != null)), device + " did not start");
        }

        /// <summary>One frame, with the input layer updated in it as its caller's Update does.</summary>
        public static void Frame()
        {
            PlayerLoopRunner.RunFrame();
            SRVLInputManager.Update();
        }

        /// <summary>Runs frames (asset loads finish on other threads) until done, for at most 20 seconds.</summary>
        public static bool Until(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                Frame();
                Thread.Sleep(2);
            }
            return done();
        }

        /// <summary>Presses the key for one frame; the next Frame is the frame it goes down in.</summary>
        public static void Press(KeyCode key)
        {
            Input.SimulateKeyPress(key);
        }

        /// <summary>Down, held and up of a code in the current frame, as "dhu" letters ("-" for each that is false).</summary>
        public static string State(VLKeyCode key)
        {
            return (SRVLInputManager.GetKeyDown(key) ? "d" : "-") + (SRVLInputManager.GetKey(key) ? "h" : "-") + (SRVLInputManager.GetKeyUp(key) ? "u" : "-");
        }

        public static string State(string key)
        {
            return (SRVLInputManager.GetKeyDown(key) ? "d" : "-") + (SRVLInputManager.GetKey(key) ? "h" : "-") + (SRVLInputManager.GetKeyUp(key) ? "u" : "-");
        }

        /// <summary>A key pressed for one frame, as State reads it in that frame, the next and the one after.</summary>
        public static string Tap(KeyCode key, VLKeyCode code)
        {
            Press(key);
            string states = "";
            for (int i = 0; i < 3; i++)
            {
                Frame();
                states += (i > 0 ? " " : "") + State(code);
            }
            return states;
        }
    }
}
