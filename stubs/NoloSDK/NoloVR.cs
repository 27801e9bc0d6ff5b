// Stand-in for the NOLO VR Unity SDK (a NOLO tracking kit: headset marker, two controllers and a base station; the
// code names its types CYNETEC / ZT), with the members 128's plug-in calls, written from that caller. Nothing is
// tracked: the kit is connected, the tracked objects keep the pose their rig gives them unless a test moves them, and
// the controllers' buttons are the engine stand-in's joystick keys, so the player's `key` and a test's
// Input.SimulateKey press them:
//   device type t (LeftController 1, RightController 2) reads Joystick{t}Button{b}, where b is the CYNETECButtonID's
//   number (TouchPad 0, Trigger 1, Menu 2, System 3, Grip 4; the touchpad pressed at its top / bottom / left / right
//   16 to 19, each also a TouchPad press).
using System.Collections.Generic;
using UnityEngine;

public enum CYNETECDeviceType { Hmd = 0, LeftController = 1, RightController = 2, BaseStation = 3 }

public enum CYNETECButtonID { TouchPad = 0, Trigger = 1, Menu = 2, System = 3, Grip = 4, TouchPadUp = 16, TouchPadDown = 17, TouchPadLeft = 18, TouchPadRight = 19 }

public enum TurnAroundButtonType { Null = 0, Menu = 1, System = 2 }

public class NoloVR_Manager : MonoBehaviour
{
    public TurnAroundButtonType turnAroundButtonType;
}

public class NoloVR_TrackedDevice : MonoBehaviour
{
    public CYNETECDeviceType deviceType;
}

public class NoloVR_Model : MonoBehaviour { }

public class NoloVR_BaseStation : MonoBehaviour { }

public class CYNETEC_PlayArea : MonoBehaviour { }

public class ZT_AppInfo : MonoBehaviour
{
    public string appKey;
}

public class BoundaryRegion_Manager : MonoBehaviour
{
    public GameObject baseStation;
}

public class NoloVR_System
{
    static NoloVR_System s_instance;

    public static NoloVR_System GetInstance() { return s_instance ?? (s_instance = new NoloVR_System()); }

    /// <summary>The camera the headset's pose drives.</summary>
    public GameObject VRCamera { get; private set; }

    public void SetVRCamera(GameObject camera) { VRCamera = camera; }
}

public class CYNETEC_Controller
{
    static readonly Dictionary<CYNETECDeviceType, CYNETEC_Controller> s_devices = new Dictionary<CYNETECDeviceType, CYNETEC_Controller>();
    readonly int m_Joystick;

    CYNETEC_Controller(CYNETECDeviceType type) { m_Joystick = (int)type; }

    public static CYNETEC_Controller GetDevice(CYNETECDeviceType type)
    {
        CYNETEC_Controller device;
        if (!s_devices.TryGetValue(type, out device))
            s_devices[type] = device = new CYNETEC_Controller(type);
        return device;
    }

    public bool GetNoloButtonPressed(CYNETECButtonID button) { return Any(button, Input.GetKey); }
    public bool GetNoloButtonDown(CYNETECButtonID button) { return Any(button, Input.GetKeyDown); }
    public bool GetNoloButtonUp(CYNETECButtonID button) { return Any(button, Input.GetKeyUp); }

    bool Any(CYNETECButtonID button, System.Func<KeyCode, bool> state)
    {
        if (m_Joystick < 1 || m_Joystick > 8)
            return false;
        if (state(Key((int)button)))
            return true;
        if (button != CYNETECButtonID.TouchPad)
            return false;
        for (int b = (int)CYNETECButtonID.TouchPadUp; b <= (int)CYNETECButtonID.TouchPadRight; b++)
            if (state(Key(b)))
                return true;
        return false;
    }

    KeyCode Key(int button) { return KeyCode.Joystick1Button0 + (m_Joystick - 1) * 20 + button; }
}
