// Stand-in for the SteamVR Unity plug-in (OpenVR: a Vive headset and its two controllers), with the members 083's Vive
// input calls, written from that caller. No headset is driven: a controller is always connected and its buttons are
// the engine stand-in's joystick keys, so the player's `key` and a test's Input.SimulateKey press them.
//   Tracked device index i (SteamVR_TrackedObject.index; the Vive rig's "Controller (left)" is Device1, "Controller
//   (right)" Device2) reads the keys Joystick{i}Button{b} (index 0: JoystickButton{b}), where b is
//     0 System, 1 ApplicationMenu, 2 Grip, 8 touchpad press (k_EButton_Axis0), 9 trigger (k_EButton_Axis1),
//     16 / 17 / 18 / 19 the touchpad pressed at its top / bottom / left / right (a touchpad press there).
//   GetAxis(k_EButton_Axis0) is the touch point: set by SetAxis, else the point of the direction held (static: zero).
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_System = 0,
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_DPad_Left = 3,
        k_EButton_DPad_Up = 4,
        k_EButton_DPad_Right = 5,
        k_EButton_DPad_Down = 6,
        k_EButton_A = 7,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1, Hmd = 0, Device1, Device2, Device3, Device4, Device5, Device6, Device7, Device8
    }

    public EIndex index = EIndex.None;
}

public class SteamVR_Controller
{
    public const int TouchpadUp = 16, TouchpadDown = 17, TouchpadLeft = 18, TouchpadRight = 19;

    static readonly Dictionary<int, Device> s_Devices = new Dictionary<int, Device>();

    public static Device Input(int deviceIndex)
    {
        Device device;
        if (!s_Devices.TryGetValue(deviceIndex, out device))
            s_Devices[deviceIndex] = device = new Device(deviceIndex);
        return device;
    }

    public class Device
    {
        static readonly Vector2[] s_Points = { new Vector2(0f, 0.8f), new Vector2(0f, -0.8f), new Vector2(-0.8f, 0.1f), new Vector2(0.8f, 0.1f) };
        readonly int m_Index;
        Vector2? m_Axis;

        public Device(int index) { m_Index = index; }

        public uint index { get { return (uint)m_Index; } }

        /// <summary>Holds the touchpad's touch point at a value (null: back to the direction keys).</summary>
        public void SetAxis(Vector2? point) { m_Axis = point; }

        public bool GetPress(Valve.VR.EVRButtonId button) { return Any(button, UnityEngine.Input.GetKey); }
        public bool GetPressDown(Valve.VR.EVRButtonId button) { return Any(button, UnityEngine.Input.GetKeyDown); }
        public bool GetPressUp(Valve.VR.EVRButtonId button) { return Any(button, UnityEngine.Input.GetKeyUp); }

        public Vector2 GetAxis(Valve.VR.EVRButtonId button)
        {
            if (button == Valve.VR.EVRButtonId.k_EButton_Axis1)
                return new Vector2(GetPress(button) ? 1f : 0f, 0f);
            if (m_Axis.HasValue)
                return m_Axis.Value;
            for (int d = 0; d < 4; d++)
            {
                KeyCode key = Key(TouchpadUp + d);
                if (UnityEngine.Input.GetKey(key) || UnityEngine.Input.GetKeyUp(key))
                    return s_Points[d];
            }
            return Vector2.zero;
        }

        bool Any(Valve.VR.EVRButtonId button, System.Func<KeyCode, bool> state)
        {
            switch (button)
            {
                case Valve.VR.EVRButtonId.k_EButton_System: return state(Key(0));
                case Valve.VR.EVRButtonId.k_EButton_ApplicationMenu: return state(Key(1));
                case Valve.VR.EVRButtonId.k_EButton_Grip: return state(Key(2));
                case Valve.VR.EVRButtonId.k_EButton_Axis1: return state(Key(9));
                case Valve.VR.EVRButtonId.k_EButton_Axis0:
                    if (state(Key(8)))
                        return true;
                    for (int d = 0; d < 4; d++)
                        if (state(Key(TouchpadUp + d)))
                            return true;
                    return false;
                default:
                    return false;
            }
        }

        KeyCode Key(int button)
        {
            if (m_Index <= 0 || m_Index > 8)
                return KeyCode.JoystickButton0 + button;
            return KeyCode.Joystick1Button0 + (m_Index - 1) * 20 + button;
        }
    }
}
