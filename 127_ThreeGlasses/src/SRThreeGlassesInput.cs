/*
 * Device input entry for the ThreeGlasses hardware, registered in the Autofac container under the
 * key SRThreeGlassesInput; its main input, key code and pad parts are resolved with that same key.
 * Init adds the main input and key code parts to the active device part manager, then turns on
 * Unity key code support, which copies the key codes into SRVLKeyName. Each Update polls
 * SRThreeGlassesDevice and then processes every registered game pad. CreateGamePad builds pads 1
 * and 2 for the left and right wands and replaces any existing pad with the same ID.
 */
using Autofac;
using Autofac.Core;
using SRInputDeviceLib;
using System;
using UnityEngine;

[Register(typeof(IMinoLixInputBase), "SRThreeGlassesInput")]
public class SRThreeGlassesInput : MinoLixInputBase
{
    public override void Init()
    {
        base.Init();
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart(DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("SRThreeGlassesInput"));
        // keyCode must be assigned before unityKeyCodeSurpport is set to true, because the setter
        // reads this.keyCode.keyCodes.
        this.keyCode = DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("SRThreeGlassesInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart(this.keyCode);
        unityKeyCodeSurpport = true;
    }

    private IMinoLixMainInput m_vrDeviceCamera;
    /// <summary>
    /// Cached once found. While there is no manager or no such part, the result is null and the
    /// lookup is retried on the next read.
    /// </summary>
    public IMinoLixMainInput VRDeviceCamera
    {
        get
        {
            if (m_vrDeviceCamera == null)
            {
                m_vrDeviceCamera = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartByType<IMinoLixMainInput>();
            }
            return m_vrDeviceCamera;
        }
    }

    private IMinoLixKeyCode keyCode;

    public bool IsSupportSplitScreenMode
    {
        get
        {
            return false;
        }
    }

    public override string VRSdkName => "SRThreeGlassesInput";

    /// <summary>
    /// Unlike VRDeviceCamera, this queries the manager on every read.
    /// </summary>
    public override IMinoLixMainInput deviceMainInput => SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartByType<IMinoLixMainInput>();

    IMinoLixMainInput m_BRARIBEXCamera;

    /// <summary>
    /// Only true has an effect; false leaves the registered PC key codes as they are.
    /// </summary>
    public override bool unityKeyCodeSurpport
    {
        set
        {
            if (value)
            {
                SRVLKeyName.Instance.AddPCKeyCode(this.keyCode.keyCodes);
            }
        }
    }
    public bool isPrimaryDevice { get; set; } = true;

    public override void Update()
    {
        base.Update();
        // Runs before the pads so the device key state is current when each pad processes.
        SRThreeGlassesDevice.Instance.Update();
        // GetDevicePartsByType is reached through ?., so with no active manager the list is null
        // and no pad is processed.
        var pads = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartsByType<IMinoLixGamePad>();
        if (pads != null)
        foreach (IMinoLixGamePad pad in pads)
        {
            pad.Process();
        }
    }

    public override int GetControllerIndex(Transform target)
    {
        // Returns 1 for the left wand and 2 for the right, matching the pad IDs from
        // CreateGamePad; any other transform gives -1.
        if (target == SRThreeGlassesCamera.LeftWand_3Wand.transform)
        {
            return 1;
        }
        else if (target == SRThreeGlassesCamera.RightWand_3Wand.transform)
        {
            return 2;
        }
        return -1;
    }

    /// <summary>
    /// For each pad, the pre callback gets its ID, the new pad is set up, any pad already
    /// registered under that ID is removed before the new one is added, and then the post callback
    /// gets the ID.
    /// </summary>
    public override void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish)
    {

        if (OnPreCreateGamePadFinish != null)
        {
            OnPreCreateGamePadFinish(1);
        }

        IMinoLixGamePad pad1 = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("SRThreeGlassesInput");
        // ID is set first because the pad's gameobject getter, and so its raycaster setup, depends
        // on it.
        pad1.ID = 1;
        pad1.gameobject = SRThreeGlassesCamera.LeftWand;
        pad1.CheckRaycastExist();
        var oldpad1 = GetGamePad(1);
        if (oldpad1 != null)
        {
            SRVLInputManager.GetActiveDevicePartManager()?.RemoveDevicePart(oldpad1);
        }
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart(pad1);

        if (OnAfterCreateGamePadFinish != null)
        {
            OnAfterCreateGamePadFinish(1);
        }

        if (OnPreCreateGamePadFinish != null)
        {
            OnPreCreateGamePadFinish(2);
        }

        IMinoLixGamePad pad2 = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("SRThreeGlassesInput");
        pad2.ID = 2;
        pad2.gameobject = SRThreeGlassesCamera.RightWand;
        pad2.CheckRaycastExist();
        var oldpad2 = GetGamePad(2);
        if (oldpad2 != null)
        {
            SRVLInputManager.GetActiveDevicePartManager()?.RemoveDevicePart(oldpad2);
        }
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart(pad2);

        if (OnAfterCreateGamePadFinish != null)
        {
            OnAfterCreateGamePadFinish(2);
        }
    }


}
