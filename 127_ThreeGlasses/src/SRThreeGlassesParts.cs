using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;

/// <summary>
/// The 3Glasses camera rig, resolved by SRThreeGlassesInput under its key: the device's VRCamera bundle
/// (SRDefaultThreeGlassesAssetLoader: &lt;ResdicPath&gt;/SRInputDeviceLib/SRThreeGlassesInput/VRCamera.assetbundle), whose
/// "LeftWand" and "RightWand" nodes are the tracked wands and their "3Wand" children the wand objects the pads sit on.
/// </summary>
[Register(typeof(IMinoLixMainInput), "SRThreeGlassesInput")]
public class SRThreeGlassesCamera : SRDeviceCameraRig
{
    public static GameObject LeftWand { get; private set; }
    public static GameObject RightWand { get; private set; }
    public static GameObject LeftWand_3Wand { get; private set; }
    public static GameObject RightWand_3Wand { get; private set; }

    protected override string CameraBundlePath
    {
        get
        {
            var loader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager.GetcurrentAssetLoaderKey());
            return loader.CameraAssetPath + loader.CameraAssetName;
        }
    }

    protected override void OnRigCreated(GameObject root)
    {
        LeftWand = Find(root.transform, "LeftWand");
        RightWand = Find(root.transform, "RightWand");
        LeftWand_3Wand = LeftWand == null ? null : Find(LeftWand.transform, "3Wand") ?? LeftWand;
        RightWand_3Wand = RightWand == null ? null : Find(RightWand.transform, "3Wand") ?? RightWand;
    }

    private static GameObject Find(Transform parent, string name)
    {
        foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
        {
            if (child.name == name)
                return child.gameObject;
        }
        return null;
    }
}

/// <summary>
/// The wands' and headset's keys (VLKeyCode 701-720) as SRThreeGlassesDevice's per-frame update leaves them: held
/// while DOWN or HOLDDOWN, pressed on the DOWN frame, released on the UP frame.
/// </summary>
[Register(typeof(IMinoLixKeyCode), "SRThreeGlassesInput")]
public class SRThreeGlassesKeyCode : IMinoLixKeyCode, IMinoLixPart
{
    public SRThreeGlassesKeyCode()
    {
        Init();
    }

    public void Init()
    {
        SRThreeGlassesDevice.Instance.Init();
    }

    public List<VLKeyCode> keyCodes { get { return SRThreeGlassesDevice.Instance.glassesKeyCodeList; } }
    public bool anyKey { get { return IsHeld(SRThreeGlassesDevice.AnyKey.mode); } }
    public bool anyKeyDown { get { return SRTGInput.anyKeyDown; } }
    public string compositionString { get { return Input.compositionString; } }
    public Gyroscope gyro { get { return Input.gyro; } }
    public bool mousePresent { get { return false; } }
    public Vector2 mouseScrollDelta { get { return Vector2.zero; } }

    public bool GetKey(string keyName) { return IsHeld(Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(keyName))); }
    public bool GetKey(VLKeyCode key) { return IsHeld(Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(key))); }
    public bool GetKeyDown(string keyName) { return Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(keyName)) == SRThreeGlassesDevice.PressMode.DOWN; }
    public bool GetKeyDown(VLKeyCode key) { return Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(key)) == SRThreeGlassesDevice.PressMode.DOWN; }
    public bool GetKeyUp(string keyName) { return Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(keyName)) == SRThreeGlassesDevice.PressMode.UP; }
    public bool GetKeyUp(VLKeyCode key) { return Mode(SRThreeGlassesDevice.Instance.GetKeyCodeInfo(key)) == SRThreeGlassesDevice.PressMode.UP; }

    private static SRThreeGlassesDevice.PressMode Mode(ThreeGlassKeyCodeInfo info)
    {
        return info == null ? SRThreeGlassesDevice.PressMode.NONE : info.v.data.mode;
    }

    private static bool IsHeld(SRThreeGlassesDevice.PressMode mode)
    {
        return mode == SRThreeGlassesDevice.PressMode.DOWN || mode == SRThreeGlassesDevice.PressMode.HOLDDOWN;
    }
}

/// <summary>The 3Glasses input as a whole: whether any wand or headset key went down in this frame.</summary>
public static class SRTGInput
{
    public static bool anyKeyDown
    {
        get { return SRThreeGlassesDevice.AnyKey.mode == SRThreeGlassesDevice.PressMode.DOWN; }
    }
}
