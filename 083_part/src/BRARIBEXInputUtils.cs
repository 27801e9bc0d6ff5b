/*
 * Maps BRARIBEX controller keys onto SteamVR buttons and answers press, hold and release queries
 * for them. BraribexViveDevice is a singleton created on first access. UpdateControllerHandleState
 * finds the scene objects named "Controller (left)" and "Controller (right)". When their device
 * indices change, it rebuilds a static table of BRARIBEXKeyCodeInfo rows, each tying a key code
 * and a key name to a ViveDataWarp. The GetKey family looks a key up in that table and queries
 * SteamVR_Controller.Input for the stored index; for D-pad keys it first turns the touchpad
 * position into a direction. Until the table is built, every lookup returns null and every query
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SRInputDeviceLib;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;

/// <summary>
/// One row of the lookup table: a key can be found either by its enum value or by its name, and
/// both lead to the same ViveDataWarp.
/// </summary>
public class BRARIBEXKeyCodeInfo
{
    public VLKeyCode vkeycode;

    public string skeycode;

    public ViveDataWarp vivedatawrap;

    public BRARIBEXKeyCodeInfo(VLKeyCode vkeycode, string skeycode, ViveDataWarp vivedatawrap)
    {
        this.vkeycode = vkeycode;
        this.skeycode = skeycode;
        this.vivedatawrap = vivedatawrap;
    }
}

public class BraribexViveDevice
{
    static Dictionary<VLKeyCode, ViveDataWarp> m_DeviceKeyEnumDic = new Dictionary<VLKeyCode, ViveDataWarp>();
    /// <summary>
    /// Static, so the table is shared by every BraribexViveDevice; SetKeyDicValue clears and
    /// refills it, and both GetViveButton overloads search it.
    /// </summary>
    static List<BRARIBEXKeyCodeInfo> m_DeviceKeyEnumList = new List<BRARIBEXKeyCodeInfo>();
    private static BraribexViveDevice m_instance;

    /// <summary>
    /// Device indices last seen for each hand, with 0 meaning not found; since 0 is also the
    /// starting value, the table is first built only once a lookup returns a non-zero index for at
    /// least one hand.
    /// </summary>
    private int m_leftController = 0;
    private int m_rightController = 0;
    /// <summary>
    /// Cached result of the scene search; it is reused while it holds at least two objects and is
    /// searched again otherwise.
    /// </summary>
    private SteamVR_TrackedObject[] m_TrackObj;

    /// <summary>
    /// Set as a side effect of the index lookups; GetMoveGameObject and
    /// BraribexViveInput.GetControllerIndex read them.
    /// </summary>
    public Transform leftHandPos { get; private set; }
    public Transform rightHandPos { get; private set; }
    /// <summary>
    /// Dropping the cached search makes the next index lookup search the scene again, and the hand
    /// transforms stay null until a controller is found by name.
    /// </summary>
    public void UInit()
    {
        m_TrackObj = null;
        leftHandPos = null;
        rightHandPos = null;
    }

    /// <summary>
    /// Index 1 is the left hand and 2 the right, matching the gamepad IDs in BraribexViveInput; any
    /// other index gives null.
    /// </summary>
    public GameObject GetMoveGameObject(int index)
    {
        if (index == 1)
        {
            return leftHandPos?.gameObject;
        }
        else if (index == 2)
        {
            return rightHandPos?.gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Created on first access; because the key table is static, every instance reads the same
    /// table.
    /// </summary>
    public static BraribexViveDevice Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new BraribexViveDevice();
            return m_instance;
        }
    }

    /// <summary>
    /// Returns the SteamVR device index of the object named "Controller (left)", cast to int, and
    /// stores its transform in leftHandPos; returns 0 when no such object exists. A fresh search
    /// clears both hand transforms, so the right-hand one stays null until GetRightHandeIndex runs.
    /// </summary>
    private int GetLeftHandeIndex()
    {
        if (m_TrackObj == null || m_TrackObj.Length < 2)
        {
            m_TrackObj = GameObject.FindObjectsOfType<SteamVR_TrackedObject>();
            leftHandPos = null;
            rightHandPos = null;
        }

        foreach (SteamVR_TrackedObject obj in m_TrackObj)
        {
            if (obj.gameObject?.name == "Controller (left)")
            {
                leftHandPos = obj.transform;
                return (int) obj.index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Mirror of GetLeftHandeIndex for "Controller (right)" and rightHandPos.
    /// </summary>
    private int GetRightHandeIndex()
    {
        if (m_TrackObj == null || m_TrackObj.Length < 2)
        {
            m_TrackObj = GameObject.FindObjectsOfType<SteamVR_TrackedObject>();
            leftHandPos = null;
            rightHandPos = null;
        }

        foreach (SteamVR_TrackedObject obj in m_TrackObj)
        {
            if (obj.gameObject?.name == "Controller (right)")
            {
                rightHandPos = obj.transform;
                return (int)obj.index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Starts empty, so GetAnyKeyDown, GetAny, GetVLKeyCode and SetPCKeyCode see no keys until
    /// InitKeyCodeList has run.
    /// </summary>
    private List<VLKeyCode> braribexKeyCodeList = new List<VLKeyCode>();

    /// <summary>
    /// Fills the list with all sixteen key codes, left side first. The old list is cleared before
    /// being replaced, so a reference handed out earlier by GetVLKeyCode ends up empty rather than
    /// seeing the new entries.
    /// </summary>
    public void InitKeyCodeList()
    {
        braribexKeyCodeList.Clear();
        braribexKeyCodeList=new List<VLKeyCode>()
        {
            VLKeyCode.BRARIBEX_L_Axis1,
            VLKeyCode.BRARIBEX_L_ApplicationMenu,
            VLKeyCode.BRARIBEX_L_Grip,
            VLKeyCode.BRARIBEX_L_Axis_0,
            VLKeyCode.BRARIBEX_L_Dpad_Left,
            VLKeyCode.BRARIBEX_L_Dpad_Right,
            VLKeyCode.BRARIBEX_L_Dpad_Up,
            VLKeyCode.BRARIBEX_L_Dpad_Down,
            VLKeyCode.BRARIBEX_R_Axis1,
            VLKeyCode.BRARIBEX_R_ApplicationMenu,
            VLKeyCode.BRARIBEX_R_Grip,
            VLKeyCode.BRARIBEX_R_Axis_0,
            VLKeyCode.BRARIBEX_R_Dpad_Left,
            VLKeyCode.BRARIBEX_R_Dpad_Right,
            VLKeyCode.BRARIBEX_R_Dpad_Up,
            VLKeyCode.BRARIBEX_R_Dpad_Down
        };
    }

    /// <summary>
    /// Per-side key sets used by GetLeftAnyKeyDown and GetRightAnyKeyDown; unlike
    /// braribexKeyCodeList, they are filled when the object is constructed.
    /// </summary>
    private readonly List<VLKeyCode> braribexKeyCodeList_L = new List<VLKeyCode>()
    {
        VLKeyCode.BRARIBEX_L_Axis1,
        VLKeyCode.BRARIBEX_L_ApplicationMenu,
        VLKeyCode.BRARIBEX_L_Grip,
        VLKeyCode.BRARIBEX_L_Axis_0,
        VLKeyCode.BRARIBEX_L_Dpad_Left,
        VLKeyCode.BRARIBEX_L_Dpad_Right,
        VLKeyCode.BRARIBEX_L_Dpad_Up,
        VLKeyCode.BRARIBEX_L_Dpad_Down,
    };
    private readonly List<VLKeyCode> braribexKeyCodeList_R = new List<VLKeyCode>()
    {
        VLKeyCode.BRARIBEX_R_Axis1,
        VLKeyCode.BRARIBEX_R_ApplicationMenu,
        VLKeyCode.BRARIBEX_R_Grip,
        VLKeyCode.BRARIBEX_R_Axis_0,
        VLKeyCode.BRARIBEX_R_Dpad_Left,
        VLKeyCode.BRARIBEX_R_Dpad_Right,
        VLKeyCode.BRARIBEX_R_Dpad_Up,
        VLKeyCode.BRARIBEX_R_Dpad_Down
    };


    /// <summary>
    /// Entry order must match SRVLKeyName.BraribexViveKeyName: entries 0 to 7 are left controller keys
    /// and 8 to 15 are right controller keys, in the same button order on each side.
    /// </summary>
    void SetKeyDicValue()
    {
        // Each entry captures the controller index at build time, so the table has to be rebuilt
        // whenever m_leftController or m_rightController changes, which
        // UpdateControllerHandleState does.
        m_DeviceKeyEnumList.Clear();
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Axis1, SRVLKeyName.BraribexViveKeyName[0], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_Axis1)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_ApplicationMenu, SRVLKeyName.BraribexViveKeyName[1], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_ApplicationMenu)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Grip, SRVLKeyName.BraribexViveKeyName[2], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_Grip)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Axis_0, SRVLKeyName.BraribexViveKeyName[3], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_Axis0)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Dpad_Left, SRVLKeyName.BraribexViveKeyName[4], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_DPad_Left)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Dpad_Right, SRVLKeyName.BraribexViveKeyName[5], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_DPad_Right)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Dpad_Up, SRVLKeyName.BraribexViveKeyName[6], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_DPad_Up)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_L_Dpad_Down, SRVLKeyName.BraribexViveKeyName[7], new ViveDataWarp(m_leftController, EVRButtonId.k_EButton_DPad_Down)));


        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Axis1, SRVLKeyName.BraribexViveKeyName[8], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_Axis1)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_ApplicationMenu, SRVLKeyName.BraribexViveKeyName[9], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_ApplicationMenu)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Grip, SRVLKeyName.BraribexViveKeyName[10], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_Grip)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Axis_0, SRVLKeyName.BraribexViveKeyName[11], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_Axis0)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Dpad_Left, SRVLKeyName.BraribexViveKeyName[12], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_DPad_Left)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Dpad_Right, SRVLKeyName.BraribexViveKeyName[13], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_DPad_Right)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Dpad_Up, SRVLKeyName.BraribexViveKeyName[14], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_DPad_Up)));
        m_DeviceKeyEnumList.Add(new BRARIBEXKeyCodeInfo(VLKeyCode.BRARIBEX_R_Dpad_Down, SRVLKeyName.BraribexViveKeyName[15], new ViveDataWarp(m_rightController, EVRButtonId.k_EButton_DPad_Down)));
    }

    /// <summary>
    /// Linear search that returns the first row with a matching code, or null when the code is
    /// absent or the table is not yet built.
    /// </summary>
    public ViveDataWarp GetViveButton(VLKeyCode key)
    {
        var count = m_DeviceKeyEnumList.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_DeviceKeyEnumList[i].vkeycode == key)
            {
                return m_DeviceKeyEnumList[i].vivedatawrap;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search by key name; string == compares ordinally, so case and spacing must match
    /// SRVLKeyName.BraribexViveKeyName exactly.
    /// </summary>
    public ViveDataWarp GetViveButton(string key)
    {
        var count = m_DeviceKeyEnumList.Count;
        for (int i = 0; i < count; i++)
        {
            if (m_DeviceKeyEnumList[i].skeycode == key)
            {
                return m_DeviceKeyEnumList[i].vivedatawrap;
            }
        }
        return null;
    }

    /// <summary>
    /// ORs the press-down state of every listed key without stopping early; keys missing from the
    /// table are skipped. D-pad entries here are queried by their D-pad button ids directly,
    /// without the touchpad-direction check used by GetKeyDown.
    /// </summary>
    public bool GetAnyKeyDown()
    {
        bool ret = false;
        foreach (var key in braribexKeyCodeList)
        {
            var v = GetViveButton(key);
            if (v != null)
            {
                var su = SteamVR_Controller.Input(v.m_controllerIndex);
                ret |= su.GetPressDown(v.m_key);
            }
        }
        return ret;
    }

    /// <summary>
    /// Same as GetAnyKeyDown, limited to the left controller's keys.
    /// </summary>
    public bool GetLeftAnyKeyDown()
    {
        bool ret = false;
        foreach (var key in braribexKeyCodeList_L)
        {
            var v = GetViveButton(key);
            if (v != null)
            {
                var su = SteamVR_Controller.Input(v.m_controllerIndex);
                ret |= su.GetPressDown(v.m_key);
            }
        }
        return ret;
    }

    /// <summary>
    /// Same as GetAnyKeyDown, limited to the right controller's keys.
    /// </summary>
    public bool GetRightAnyKeyDown()
    {
        bool ret = false;
        foreach (var key in braribexKeyCodeList_R)
        {
            var v = GetViveButton(key);
            if (v != null)
            {
                var su = SteamVR_Controller.Input(v.m_controllerIndex);
                ret |= su.GetPressDown(v.m_key);
            }
        }
        return ret;
    }

    /// <summary>
    /// Held-state counterpart of GetAnyKeyDown: true while any listed key is pressed.
    /// </summary>
    public bool GetAny()
    {
        bool b = false;
        foreach (var key in braribexKeyCodeList)
        {
            var v = GetViveButton(key);
            if (v != null)
            {
                var m_controller = SteamVR_Controller.Input(v.m_controllerIndex);
                b |= m_controller.GetPress(v.m_key);
            }
        }
        return b;
    }

    /// <summary>
    /// Tries the touchpad-direction check first; if that fails but the key exists, it falls back to
    /// a plain press-down query on the stored button id. Example: for BRARIBEX_L_Dpad_Up, a
    /// touchpad press with the finger near the top gives direction 2, so H_VPressDown returns true.
    /// </summary>
    public bool GetKeyDown(VLKeyCode key)
    {
        ViveDataWarp value;
        if (H_VPressDown(key, out value))
            return true;

        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        // Comparing with true turns a null controller into false.
        return m_controller?.GetPressDown(value.m_key) == true;
    }

    /// <summary>
    /// Same two-step check for the held state.
    /// </summary>
    public bool GetKey(VLKeyCode key)
    {
        ViveDataWarp value;
        if (H_VPress(key, out value))
            return true;
        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        return m_controller?.GetPress(value.m_key) == true;
    }

    /// <summary>
    /// Same two-step check for the release edge.
    /// </summary>
    public bool GetKeyUp(VLKeyCode key)
    {
        ViveDataWarp value;
        if (H_VPressUp(key, out value))
            return true;
        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        return m_controller?.GetPressUp(value.m_key) == true;
    }

    /// <summary>
    /// The string overloads behave like the enum ones but look the key up by name.
    /// </summary>
    public bool GetKeyDown(string key)
    {
        ViveDataWarp value;
        if (H_VPressDown(key, out value))
            return true;
        if (value == null)
            return false;
        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        return m_controller?.GetPressDown(value.m_key) == true;
    }

    public bool GetKey(string key)
    {
        ViveDataWarp value;
        if (H_VPress(key, out value))
            return true;

        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        return m_controller?.GetPress(value.m_key) == true;
    }

    public bool GetKeyUp(string key)
    {
        ViveDataWarp value;
        if (H_VPressUp(key, out value))
            return true;

        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        return m_controller?.GetPressUp(value.m_key) == true;
    }

    /// <summary>
    /// Reads the touchpad position (Axis0) of the given device index as a 2D vector.
    /// </summary>
    Vector2 TouchPadAxis(int index)
    {
        var m_controller = SteamVR_Controller.Input(index);
        return m_controller.GetAxis(EVRButtonId.k_EButton_Axis0);
    }

    #region Private func

    /// <summary>
    /// Returns true only when the touchpad was pressed down this frame and the touch direction
    /// matches the row's D-pad button. value is set to the row, or to null, before any check, and
    /// callers use it to fall back to a plain button query. Non-D-pad keys reach the default branch
    /// and return false.
    /// </summary>
    private bool H_VPressDown(string keycode, out ViveDataWarp value)
    {
        value = GetViveButton(keycode);
        Instance.GetViveButton(keycode);
        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPressDown(EVRButtonId.k_EButton_Axis0))
            return false;

        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        // Direction codes from GetDir: 1 for the negative-y quarter, 2 for positive y, 3 for
        // negative x, 4 for positive x.
        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Enum-key version of the press-down check.
    /// </summary>
    private bool H_VPressDown(VLKeyCode keycode, out ViveDataWarp value)
    {
        value = Instance.GetViveButton(keycode);
        if (value == null)
            return false;
        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPressDown(EVRButtonId.k_EButton_Axis0))
            return false;

        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Held-state version: the touchpad must be held, not just pressed this frame.
    /// </summary>
    private bool H_VPress(string keycode, out ViveDataWarp value)
    {
        value = Instance.GetViveButton(keycode);
        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPress(EVRButtonId.k_EButton_Axis0))
            return false;

        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Enum-key version of the held-state check.
    /// </summary>
    private bool H_VPress(VLKeyCode keycode, out ViveDataWarp value)
    {
        value = Instance.GetViveButton(keycode);
        if (value == null)
            return false;
        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPress(EVRButtonId.k_EButton_Axis0))
            return false;

        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Release version: the touchpad must have been released this frame, and the direction is read
    /// at that moment.
    /// </summary>
    private bool H_VPressUp(string keycode, out ViveDataWarp value)
    {
        value = Instance.GetViveButton(keycode);
        if (value == null)
            return false;

        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPressUp(EVRButtonId.k_EButton_Axis0))
            return false;

        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Enum-key version of the release check.
    /// </summary>
    private bool H_VPressUp(VLKeyCode keycode, out ViveDataWarp value)
    {
        value = Instance.GetViveButton(keycode);
        if (value == null)
            return false;
        var m_controller = SteamVR_Controller.Input(value.m_controllerIndex);
        if (m_controller == null || value == null || !m_controller.GetPressUp(EVRButtonId.k_EButton_Axis0))
            return false;
        var dir = GetDir(value.m_controllerIndex);
        if (dir == 0)
            return false;

        switch (value.m_key)
        {
            case EVRButtonId.k_EButton_DPad_Down:
                return dir == 1;
            case EVRButtonId.k_EButton_DPad_Up:
                return dir == 2;
            case EVRButtonId.k_EButton_DPad_Left:
                return dir == 3;
            case EVRButtonId.k_EButton_DPad_Right:
                return dir == 4;
            default:
                return false;
        }
    }

    /// <summary>
    /// Splits the touchpad into four quarters by the signed angle from the +x axis. Because
    /// VectorAngle makes positive-y points negative, 45 to 135 is the negative-y quarter (1) and
    /// -135 to -45 the positive-y one (2). Example: axis (0.7, -0.7) gives angle 45 with sign +1,
    /// so 45, which is direction 1. Angles in no range return 0, which callers treat as no D-pad
    /// press.
    /// </summary>
    private int GetDir(int index)
    {
        var vec = TouchPadAxis(index);
        var ret = VectorAngle(new Vector2(1, 0), vec);

        if (ret >= 45 && ret <= 135)
            return 1;
        else if (ret < -45 && ret > -135)
            return 2;
        else if ((ret < 180 && ret > 135) || (ret <= -135 && ret >= -180))
            return 3;
        else if ((ret > 0 && ret < 45) || (ret > -45 && ret < 0))
            return 4;
        return 0;
    }

    /// <summary>
    /// Vector2.Angle gives the unsigned angle from 0 to 180. The z of the cross product, with both
    /// vectors widened to z 0, equals to.y when from is (1,0), and a positive z flips the sign. So
    /// (0,1) gives -90 and (0,-1) gives 90.
    /// </summary>
    private float VectorAngle(Vector2 from, Vector2 to)
    {
        var dis = Vector3.Cross(from, to);
        var angle = Vector2.Angle(from, to);
        float sign = (dis.z > 0) ? -1 : 1;
        return angle * sign;

    }

    #endregion

    /// <summary>
    /// Called every frame by BraribexViveInput.Update. If either hand's index differs from the
    /// cached one, both indices are looked up again and the table is rebuilt; otherwise the
    /// existing table is kept. The lookups in the condition also refresh the hand transforms, and
    /// &amp;&amp; skips the right lookup when the left index has changed.
    /// </summary>
    public void UpdateControllerHandleState()
    {
        if (m_leftController == GetLeftHandeIndex() && m_rightController == GetRightHandeIndex())
        {
            return;
        }

        m_leftController = GetLeftHandeIndex();
        m_rightController = GetRightHandeIndex();
        SetKeyDicValue();
       Debug.Log("reset index");
    }

    /// <summary>
    /// path and abNmae are joined with no separator before being combined with
    /// SRVLInputManager.ResdicPath, so path must end with its own separator; for example, "ui/" and
    /// "menu" give ui/menu under ResdicPath. action is passed on unchanged to SRAssetBoundleLoader.
    /// </summary>
    public void LoadAssetBundleByArc<T>(string path, string abNmae, Action<T> action) where T : UnityEngine.Object
    {

        SRAssetBoundleLoader.Instance.LoadAssetBundle<T>(Path.Combine(SRVLInputManager.ResdicPath, path + abNmae), action);
    }

    #region EditorSetKeyCode

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<VLKeyCode> GetVLKeyCode()
    {
        return braribexKeyCodeList;
    }

    /// <summary>
    /// Registers the codes currently in braribexKeyCodeList with SRVLKeyName's PC key table;
    /// BraribexViveInput.Init triggers this through unityKeyCodeSurpport.
    /// </summary>
    public void SetPCKeyCode()
    {
        SRVLKeyName.Instance.AddPCKeyCode(braribexKeyCodeList);
    }

    #endregion
}
