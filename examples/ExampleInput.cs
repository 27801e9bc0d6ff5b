using System;
using System.Collections.Generic;
using System.Linq;
using SRInputDeviceLib;
using UnityEngine;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.ExampleInput KEY   (SRUnityInput, BraribexViveInput, GearInput,
    // MinoLixOculusInput, MinoLixPicoGoblinInput, SRThreeGlassesInput, MinoLixCYNETECInput)
    // Does the caller's part for the input layer (129): adds the device plug-in named KEY to SRVLInputManager,
    // activates it once added, updates the input layer every frame and prints the device's start-up steps, then each
    // frame's key events (down, held, up) by key code and the pointer's moves. The player's `key` presses a key for one
    // frame (a controller button is a joystick key: see the SDK stand-ins in stubs/), `click PATH` moves the mouse there
    // and presses Mouse0.
    public class ExampleInput : MonoBehaviour
    {
        string m_device;
        bool m_active;
        Vector3? m_pointer;

        void Start()
        {
            m_device = Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("ExampleInput")).Skip(1).FirstOrDefault() ?? "SRUnityInput";
            MinoLixInputListener.OnCreate3DInputModelFinish += () => Debug.Log("main input created: " + Describe(SRVLInputManager.deviceMainInput));
            MinoLixInputListener.OnDeviceInitFinish += () => Debug.Log("device initialised");
            MinoLixInputListener.OnAfterCreateGamePadFinish += id => Debug.Log("gamepad " + id + ": " + Describe(SRVLInputManager.GetGamePad(id)));
            SRVLInputManager.AddDevice(m_device);
        }

        void Update()
        {
            if (!m_active)
            {
                // A device whose packages are downloaded first is added when they are in.
                if (SRVLInputManager.GetDevicePartsManager(m_device) == null)
                    return;
                SRVLInputManager.SetDeviceActive(m_device);
                m_active = true;
                Debug.Log("active: " + SRVLInputManager.GetActiveDeviceName() + " (SDK " + SRVLInputManager.VRSdkName(m_device) + "), "
                    + SRVLInputManager.GetVLKeyCode().Length + " key codes, parts: "
                    + string.Join(", ", SRVLInputManager.GetActiveDevicePartManager().GetAllDeviceParts().Select(p => p.GetType().Name)));
                return;
            }
            SRVLInputManager.Update();
            var events = new List<string>();
            foreach (VLKeyCode key in SRVLInputManager.GetVLKeyCode())
            {
                if (SRVLInputManager.GetKeyDown(key)) events.Add("down " + key);
                if (SRVLInputManager.GetKey(key)) events.Add("held " + key);
                if (SRVLInputManager.GetKeyUp(key)) events.Add("up " + key);
            }
            if (events.Count > 0)
                Debug.Log("frame " + Time.frameCount + ": " + string.Join(", ", events));
            Vector3? pointer = SRVLInputManager.ScreenPointPosition;
            if (pointer != m_pointer)
                Debug.Log("frame " + Time.frameCount + ": pointer " + pointer);
            m_pointer = pointer;
        }

        static string Describe(IMinoLixMainInput main)
        {
            return main == null ? "none" : main.GetType().Name + " camera " + (main.CameraGameObject == null ? "none" : PlayerLoopRunner.PathOf(main.CameraGameObject));
        }

        static string Describe(IMinoLixGamePad pad)
        {
            return pad == null ? "none" : pad.GetType().Name + " on " + (pad.gameobject == null ? "no object yet" : PlayerLoopRunner.PathOf(pad.gameobject));
        }
    }
}
