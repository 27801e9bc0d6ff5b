using Autofac;
using Pvr_UnitySDKAPI;
using SRInputDeviceLib;
using UnityEngine;

/// <summary>
/// The Pico headset's camera rig, resolved by MinoLixPicoGoblinInput under its key:
/// &lt;ResdicPath&gt;/SRInputDeviceLib/MinoLixPicoGoblinInput/PvrCameraRig.assetbundle, holding the main controller
/// ("PvrController", a Pvr_Controller) that PicoGoblinDevice finds each frame.
/// </summary>
[RegisterAttribute(typeof(IMinoLixMainInput), "MinoLixPicoGoblinInput")]
public class PicoGoblinCamera : SRDeviceCameraRig
{
    protected override string CameraBundlePath
    {
        get { return SRVLInputManager.ResFileManager.GetDeviceResDataPath("MinoLixPicoGoblinInput") + "PvrCameraRig.assetbundle"; }
    }
}

/// <summary>The Pico controller as gamepad 1, on the rig's "PvrController" object.</summary>
[RegisterAttribute(typeof(IMinoLixGamePad), "MinoLixPicoGoblinInput")]
public class PicoGoblinPad : SRDeviceGamePad
{
    protected override GameObject FindPadObject()
    {
        return PicoGoblinDevice.Instance.GetMoveGameObject(ID) ?? GameObject.Find("PvrController");
    }

    public override bool anyKeyDown
    {
        get { return PicoGoblinDevice.Instance.GetAnyKeyDown(); }
    }
}
