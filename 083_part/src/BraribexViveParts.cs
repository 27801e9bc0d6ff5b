using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;

/// <summary>
/// The Vive camera rig, resolved by BraribexViveInput under its key: SteamVR's [CameraRig] from the device's bundle
/// (SRDefaultBRARIBEXAssetLoader: &lt;ResdicPath&gt;/SRInputDeviceLib/BraribexViveInput/ControllerAb/[CameraRig].assetbundle),
/// whose "Controller (left)" and "Controller (right)" tracked objects BraribexViveDevice finds each frame.
/// </summary>
[RegisterAttribute(typeof(IMinoLixMainInput), "BraribexViveInput")]
public class BraribexViveCamera : SRDeviceCameraRig
{
    protected override string CameraBundlePath
    {
        get
        {
            var loader = DependencyInjection.Container.ResolveKeyed<ISRInputAssetLoader>(SRVLInputManager.GetcurrentAssetLoaderKey());
            return loader.CameraAssetPath + loader.CameraAssetName;
        }
    }
}

/// <summary>The Vive controllers' keys (VLKeyCode BRARIBEX_*), answered by BraribexViveDevice.</summary>
[RegisterAttribute(typeof(IMinoLixKeyCode), "BraribexViveInput")]
public class BraribexViveKeyCode : IMinoLixKeyCode, IMinoLixPart
{
    public BraribexViveKeyCode()
    {
        Init();
    }

    /// <summary>Fills the device's key list, which the PC key names are then given.</summary>
    public void Init()
    {
        BraribexViveDevice.Instance.InitKeyCodeList();
    }

    public List<VLKeyCode> keyCodes { get { return BraribexViveDevice.Instance.GetVLKeyCode(); } }
    public bool anyKey { get { return BraribexViveDevice.Instance.GetAny(); } }
    public bool anyKeyDown { get { return BraribexViveDevice.Instance.GetAnyKeyDown(); } }
    public string compositionString { get { return Input.compositionString; } }
    public Gyroscope gyro { get { return Input.gyro; } }
    public bool mousePresent { get { return false; } }
    public Vector2 mouseScrollDelta { get { return Vector2.zero; } }

    public bool GetKey(string keyName) { return BraribexViveDevice.Instance.GetKey(keyName); }
    public bool GetKey(VLKeyCode key) { return BraribexViveDevice.Instance.GetKey(key); }
    public bool GetKeyDown(string keyName) { return BraribexViveDevice.Instance.GetKeyDown(keyName); }
    public bool GetKeyDown(VLKeyCode key) { return BraribexViveDevice.Instance.GetKeyDown(key); }
    public bool GetKeyUp(string keyName) { return BraribexViveDevice.Instance.GetKeyUp(keyName); }
    public bool GetKeyUp(VLKeyCode key) { return BraribexViveDevice.Instance.GetKeyUp(key); }
}

/// <summary>A Vive controller as a gamepad: ID 1 the left one, 2 the right one.</summary>
[RegisterAttribute(typeof(IMinoLixGamePad), "BraribexViveInput")]
public class BraribexVivePad : SRDeviceGamePad
{
    protected override GameObject FindPadObject()
    {
        return BraribexViveDevice.Instance.GetMoveGameObject(ID);
    }

    public override bool anyKeyDown
    {
        get { return ID == 1 ? BraribexViveDevice.Instance.GetLeftAnyKeyDown() : BraribexViveDevice.Instance.GetRightAnyKeyDown(); }
    }
}
