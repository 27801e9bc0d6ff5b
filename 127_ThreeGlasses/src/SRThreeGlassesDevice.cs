/*
 * Tracks per-frame press state for the headset and two wand controllers read through
 * ThreeGlasses.TGInput, behind a lazily created shared instance. Init fills a static table that
 * ties each VLKeyCode to a key name and to a ThreeGlasses input type and key, each with its own
 * DeviceKeyData. Init must run before Update or any lookup, because the readers dereference the
 * lookup result. Each frame Update first updates the shared AnyKey state, then runs GetKey,
 * GetKeyDown and GetKeyUp in that order for every code in the range, moving each key through NONE,
 * DOWN, HOLDDOWN and UP. Raw button state comes from GetThreeGlassKey.
 */
using SRInputDeviceLib;
using System.Collections.Generic;

public class SRThreeGlassesDevice
{
    static SRThreeGlassesDevice m_instance = null;

    /// <summary>
    /// Static, so it is shared by every SRThreeGlassesDevice object; lookups go through List.Find,
    /// which returns null when no entry matches.
    /// </summary>
    static List<ThreeGlassKeyCodeInfo> keyCodeInfos = new List<ThreeGlassKeyCodeInfo>();

    public const float PressTime = 0f;
    public const int Value = 701;

    public class DeviceKeyData
    {
        /// <summary>
        /// Seconds the key has been held, summed from Time.deltaTime; zero means not held. A value
        /// above zero is what makes the next frame count as HOLDDOWN and what GetKeyUp needs in
        /// order to report a release.
        /// </summary>
        public float m_ftime;
        public PressMode mode;
        public DeviceKeyData()
        {
            m_ftime = 0;
            mode = PressMode.NONE;
        }
    }



    /// <summary>
    /// Binds one code to the ThreeGlasses input source and key that are polled for it, plus the
    /// mutable press state for that code.
    /// </summary>
    public class DeviceTGInput
    {
        public ThreeGlasses.InputType input;

        public ThreeGlasses.InputKey key;

        public DeviceKeyData data;

        public DeviceTGInput(ThreeGlasses.InputType _input, ThreeGlasses.InputKey _key, DeviceKeyData _data)
        {
            this.input = _input;
            this.key = _key;
            this.data = _data;
        }
    }

    /// <summary>
    /// Has only static fields, so it is a single state for all keys together, written by anyKey and
    /// anyKeyUp.
    /// </summary>
    public struct AnyKey
    {
        public static float m_ftime;
        public static PressMode mode;
    }


    /// <summary>
    /// DOWN lasts one Update, HOLDDOWN lasts every later Update while held, and UP lasts the Update
    /// in which the key is first seen released; after that the mode is NONE.
    /// </summary>
    public enum PressMode
    {
        NONE = 0, 
        DOWN, HOLDDOWN, UP
    }



    /// <summary>
    /// Created on first access; the constructor is public, but every instance shares the static
    /// table.
    /// </summary>
    public static SRThreeGlassesDevice Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SRThreeGlassesDevice();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Holds the same twenty codes in the same order as the table built in
    /// InitDeviceKeyNameWithVLKeyCode; the first entry is the code cast from Value, which is also
    /// the lower bound of every loop here.
    /// </summary>
    public readonly List<VLKeyCode> glassesKeyCodeList;

    private Dictionary<string, VLKeyCode> m_deviceKeyNamedic;


    public SRThreeGlassesDevice()
    {
        glassesKeyCodeList = new List<VLKeyCode>
        {
            (VLKeyCode)Value,	// 左手柄面板上
            VLKeyCode.ThreeGlasses_L_RockerDown,		// 左手柄面板下
            VLKeyCode.ThreeGlasses_L_RockerLeft,		// 左手柄面板左
            VLKeyCode.ThreeGlasses_L_RockerRight,		// 左手柄面板右
            VLKeyCode.ThreeGlasses_L_Trigger,		// 左手柄Trigger键
            VLKeyCode.ThreeGlasses_L_Back,     // 左手柄后退键
            VLKeyCode.ThreeGlasses_L_LeftSide,     // 左手柄左侧键
            VLKeyCode.ThreeGlasses_L_RightSide,     // 左手柄右侧键
            VLKeyCode.ThreeGlasses_L_Menu,     // 左手柄Menu键
            VLKeyCode.ThreeGlasses_R_RockerUp,		// 右手柄面板上
            VLKeyCode.ThreeGlasses_R_RockerDown,		// 右手柄面板下
            VLKeyCode.ThreeGlasses_R_RockerLeft,		// 右手柄面板左
            VLKeyCode.ThreeGlasses_R_RockerRight,		// 右手柄面板右
            VLKeyCode.ThreeGlasses_R_Trigger,     // 右手柄Trigger键
            VLKeyCode.ThreeGlasses_R_Back,     // 右手柄后退键
            VLKeyCode.ThreeGlasses_R_LeftSide,     // 右手柄左侧键
            VLKeyCode.ThreeGlasses_R_RightSide,     // 右手柄右侧键
            VLKeyCode.ThreeGlasses_R_Menu,     // 右手柄Menu键
            VLKeyCode.ThreeGlasses_HMD_Menu,     // 眼镜菜单键
            VLKeyCode.ThreeGlasses_HMD_Exit      // 眼镜退出键
        };
        m_deviceKeyNamedic = new Dictionary<string, VLKeyCode>();
    }

    public void Init()
    {
        InitDeviceKeyNameWithVLKeyCode();
    }

    /// <summary>
    /// Clearing first lets a repeated Init rebuild the table without duplicates, but it also
    /// replaces every DeviceKeyData and so drops any held state. Entry i takes
    /// GlassesViveKeyName[i], so that array needs at least twenty names in this order. Both
    /// triggers map to WandTriggerWeak.
    /// </summary>
    void InitDeviceKeyNameWithVLKeyCode()
    {
        keyCodeInfos.Clear();
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo((VLKeyCode)Value, SRVLKeyName.GlassesViveKeyName[0], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandRockerUp, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_RockerDown, SRVLKeyName.GlassesViveKeyName[1], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandRockerDown, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_RockerLeft, SRVLKeyName.GlassesViveKeyName[2], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandRockerLeft, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_RockerRight, SRVLKeyName.GlassesViveKeyName[3], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandRockerRight, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_Trigger, SRVLKeyName.GlassesViveKeyName[4], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandTriggerWeak, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_Back, SRVLKeyName.GlassesViveKeyName[5], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandBack, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_LeftSide, SRVLKeyName.GlassesViveKeyName[6], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandLeftSide, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_RightSide, SRVLKeyName.GlassesViveKeyName[7], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandRightSide, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_L_Menu, SRVLKeyName.GlassesViveKeyName[8], new DeviceTGInput(ThreeGlasses.InputType.LeftWand, ThreeGlasses.InputKey.WandMenu, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_RockerUp, SRVLKeyName.GlassesViveKeyName[9], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandRockerUp, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_RockerDown, SRVLKeyName.GlassesViveKeyName[10], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandRockerDown, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_RockerLeft, SRVLKeyName.GlassesViveKeyName[11], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandRockerLeft, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_RockerRight, SRVLKeyName.GlassesViveKeyName[12], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandRockerRight, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_Trigger, SRVLKeyName.GlassesViveKeyName[13], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandTriggerWeak, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_Back, SRVLKeyName.GlassesViveKeyName[14], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandBack, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_LeftSide, SRVLKeyName.GlassesViveKeyName[15], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandLeftSide, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_RightSide, SRVLKeyName.GlassesViveKeyName[16], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandRightSide, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_R_Menu, SRVLKeyName.GlassesViveKeyName[17], new DeviceTGInput(ThreeGlasses.InputType.RightWand, ThreeGlasses.InputKey.WandMenu, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_HMD_Menu, SRVLKeyName.GlassesViveKeyName[18], new DeviceTGInput(ThreeGlasses.InputType.HMD, ThreeGlasses.InputKey.HmdMenu, new DeviceKeyData())));
        keyCodeInfos.Add(new ThreeGlassKeyCodeInfo(VLKeyCode.ThreeGlasses_HMD_Exit, SRVLKeyName.GlassesViveKeyName[19], new DeviceTGInput(ThreeGlasses.InputType.HMD, ThreeGlasses.InputKey.HmdExit, new DeviceKeyData())));

    }

    /// <summary>
    /// Returns the first entry whose code matches, or null if Init has not run or the code is
    /// absent.
    /// </summary>
    public ThreeGlassKeyCodeInfo GetKeyCodeInfo(VLKeyCode vlkeycode)
    {
        return keyCodeInfos.Find(v => v.vkeycode == vlkeycode);
    }


    /// <summary>
    /// Matches the name with ordinal string equality; returns null when no entry has that name.
    /// </summary>
    public ThreeGlassKeyCodeInfo GetKeyCodeInfo(string skeycode)
    {
        return keyCodeInfos.Find(v => v.skeycode == skeycode);
    }


    /// <summary>
    /// anyKey must run before anyKeyDown, because anyKeyDown only reads the mode that anyKey set
    /// this frame; anyKeyUp then sets UP or NONE when nothing is held. Their return values are
    /// dropped here; the calls matter for the state they leave.
    /// </summary>
    public void Update() { 
        anyKey();
        anyKeyDown();
        anyKeyUp();

        // The bound covers 701..720, the same as the table; every code in that range must be
        // present or GetKeyCodeInfo returns null.
        for (VLKeyCode vlKeyCode = (VLKeyCode)Value; vlKeyCode <= VLKeyCode.ThreeGlasses_HMD_Exit; vlKeyCode = (VLKeyCode)((int)vlKeyCode+1))
        {
            // GetKey advances m_ftime and sets DOWN or HOLDDOWN, GetKeyDown reads that mode, and
            // GetKeyUp clears the state once the key is released, so this order is required.
            GetKey(vlKeyCode);
            GetKeyDown(vlKeyCode);
            GetKeyUp(vlKeyCode);
        }
        
    }


    /// <summary>
    /// Looks up the binding for the code and polls the device. The rocker range is tested first and
    /// read with TGInput.GetRocker, the second range is read with TGInput.GetKey, and any other
    /// code returns false. The lookup result is dereferenced before the range test, so a code
    /// missing from the table throws NullReferenceException.
    /// </summary>
    public static bool GetThreeGlassKey(VLKeyCode ekey)
    {
        DeviceTGInput input = null;
        input = Instance.GetKeyCodeInfo(ekey).v;
        if (ekey >= (VLKeyCode)Value && ekey <= VLKeyCode.ThreeGlasses_R_RockerRight)
        {
            return ThreeGlasses.TGInput.GetRocker(input.input, input.key);
        }
        else if (ekey >= VLKeyCode.ThreeGlasses_L_Trigger && ekey <= VLKeyCode.ThreeGlasses_HMD_Exit)
        {
            return ThreeGlasses.TGInput.GetKey(input.input, input.key);
        }
        return false;
    }

    /// <summary>
    /// 检查是否有任意按键被按下
    /// </summary>
    /// <returns></returns>
    bool anyKey()
    {
        // Stops at the first held code, so AnyKey advances at most once per call. Example: on the
        // first frame with a key held, m_ftime 0 gives DOWN and m_ftime becomes the deltaTime, say
        // 0.016; on the next frame 0.016 > 0 gives HOLDDOWN.
        for (VLKeyCode vlKeyCode = (VLKeyCode)Value; vlKeyCode <= VLKeyCode.ThreeGlasses_HMD_Exit; vlKeyCode = (VLKeyCode)((int)vlKeyCode + 1))
        {
            if (GetThreeGlassKey(vlKeyCode))
            {
                if (AnyKey.m_ftime == 0)
                {
                    AnyKey.mode = PressMode.DOWN;
                    AnyKey.m_ftime += UnityEngine.Time.deltaTime;
                    return true;
                }
                else if (AnyKey.m_ftime > 0)
                {
                    AnyKey.mode = PressMode.HOLDDOWN;
                    AnyKey.m_ftime += UnityEngine.Time.deltaTime;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 检查是否有任意按键按下的第一帧
    /// </summary>
    /// <returns></returns>
    bool anyKeyDown()
    {
        // True for one Update per press only while deltaTime is above zero; a zero deltaTime
        // leaves m_ftime at 0, so the next held frame counts as DOWN again.
        if (AnyKey.mode == PressMode.DOWN)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检查是否有任意按键松开
    /// </summary>
    /// <returns></returns>
    bool anyKeyUp()
    {
        // Any held code ends the check with false and leaves AnyKey untouched.
        for (VLKeyCode vlKeyCode = (VLKeyCode)Value; vlKeyCode <= VLKeyCode.ThreeGlasses_HMD_Exit; vlKeyCode = (VLKeyCode)((int)vlKeyCode + 1))
        {
            if (GetThreeGlassKey(vlKeyCode))
            {
                return false;
            }
        }

        // m_ftime above zero means something was held on the last frame, so this is the release
        // frame; otherwise the idle state is NONE.
        if (AnyKey.m_ftime > 0)
        {
            AnyKey.m_ftime = 0;
            AnyKey.mode = PressMode.UP;
            return true;
        }
        AnyKey.mode = PressMode.NONE;
        return false;
    }

    /// <summary>
    /// Applies the same state machine as anyKey, but to this key's own DeviceKeyData. Example: held
    /// with m_ftime 0 gives DOWN and m_ftime 0.016; the next held frame gives HOLDDOWN and m_ftime
    /// 0.032.
    /// </summary>
    bool GetKey(VLKeyCode key)
    {
        DeviceTGInput input = GetKeyCodeInfo(key).v;
        if (GetThreeGlassKey(key))
        {
            if (input.data.m_ftime == 0)
            {
                input.data.mode = PressMode.DOWN;
                input.data.m_ftime += UnityEngine.Time.deltaTime;
                return true;
            }
            else if (input.data.m_ftime > 0)
            {
                input.data.mode = PressMode.HOLDDOWN;
                input.data.m_ftime += UnityEngine.Time.deltaTime;
                return true;
            }
            else
            {
                input.data.m_ftime = 0;
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Changes no state; returns true only while the key is held and GetKey marked this Update as
    /// its first pressed frame.
    /// </summary>
    bool GetKeyDown(VLKeyCode key)
    {
        DeviceTGInput input = GetKeyCodeInfo(key).v;
        if (GetThreeGlassKey(key))
        {
            if (input.data.mode == PressMode.DOWN)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// On the first released Update m_ftime is above zero, so it is reset and UP is returned; later
    /// released Updates set NONE. A two-frame press therefore reads DOWN, HOLDDOWN, UP, NONE.
    /// </summary>
    bool GetKeyUp(VLKeyCode key)
    {
        DeviceTGInput input = GetKeyCodeInfo(key).v;
        if (!GetThreeGlassKey(key))
        {
            if (input.data.m_ftime > 0)
            {
                input.data.m_ftime = 0;
                input.data.mode = PressMode.UP;
                return true;
            }
            else
            {
                input.data.mode = PressMode.NONE;
                return false;
            }
        }
        else
        {
            return false;
        }
    }

}
