/*
 * Registers the Gear headset as an input device. Init adds a main input and a key-code part to the
 * active device part manager, each resolved from the container by the key "GearInput".
 * deviceMainInput resolves and caches its own main input on first use. Update polls GearDevice
 * once per frame, and the gamepad members report no tracked controller.
 */
using System;
using UnityEngine;
using SRInputDeviceLib;
using Autofac;

[RegisterAttribute(typeof(IMinoLixInputBase),"GearInput")]
public class GearInput : MinoLixInputBase
{
    private IMinoLixMainInput m_vrDeviceCamera;

    public override void Init()
    {
        base.Init();
        // GetActiveDevicePartManager may return null, and then the ?. operator skips adding the
        // part.
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixMainInput>(DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("GearInput"));
        var dvc = DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("GearInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixKeyCode>( dvc );
        unityKeyCodeSurpport = false;
    }

    public override IMinoLixMainInput deviceMainInput
    {
        get
        {
            // Resolved only on first access; later reads return the cached instance.
            if (m_vrDeviceCamera == null)
            {
                m_vrDeviceCamera = DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("GearInput");
                SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixMainInput>(m_vrDeviceCamera);
            }
            return m_vrDeviceCamera;
        }
    }

    public override string VRSdkName => "GearVR";

    public override bool unityKeyCodeSurpport { set { } }
    public override void Update()
    {
        base.Update();
        // Polls the headset once per frame. MinoLixOculusKeyCode.GetKey reads the state this
        // update leaves.
        GearDevice.Instance.Update();
    }

    public bool GetGamePadPosition(int index,out Vector3 position)
    {
        position = Vector3.zero;
        return false;
    }
    public bool GetGamePadRay(int index,out Ray ray)
    {
        ray = new Ray();
        return false;
    }
    /// <summary>
    /// No controller is tracked, so every transform maps to -1.
    /// </summary>
    public override int GetControllerIndex(Transform target)
    {
        return -1;
    }

    /// <summary>
    /// Reports gamepad indices 1 and 2, each as a pre then an after notification, without creating
    /// any object.
    /// </summary>
    public override void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish)
    {
        OnPreCreateGamePadFinish?.Invoke(1);
        OnAfterCreateGamePadFinish?.Invoke(1);
        OnPreCreateGamePadFinish?.Invoke(2);
        OnAfterCreateGamePadFinish?.Invoke(2);
    }
}
