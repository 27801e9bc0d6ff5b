/*
 * Oculus input backend whose parts are all resolved from the container under the key
 * "MinoLixOculusInput". InitDefault registers one main input, one key-code part and two game pads
 * with the active device part manager, giving the pads IDs 1 (left hand) and 2 (right hand).
 * Setting unityKeyCodeSurpport to true finds the matching key-code part and pushes its key codes
 * into SRVLKeyName. Each Update polls the Oculus state and then runs Process on every registered
 * pad, and CreateGamePad sets up raycasters for pads 1 and 2 in that order.
 */
using Autofac;
using System;
using SRInputDeviceLib;
using UnityEngine;

[RegisterAttribute(typeof(IMinoLixInputBase), "MinoLixOculusInput")]
public class MinoLixOculusInput : MinoLixInputBase
{
    private IMinoLixMainInput m_vrDeviceCamera;
    public override IMinoLixMainInput deviceMainInput
    {
        get
        {
            if (m_vrDeviceCamera == null)
            {
                 // Cached only once the lookup returns non-null; if no manager or part exists yet,
                 // the next read tries again.
                 m_vrDeviceCamera = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartByType<IMinoLixMainInput>();
            }
            return m_vrDeviceCamera;
        }
    }

    public override void Init()
    {
        base.Init();
        // Init reuses the property setter to register key codes.
        unityKeyCodeSurpport = true;
    }

    public override void InitDefault()
    {
        base.InitDefault();
        // The same key as this class's attribute selects the Oculus implementation of each part.
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixMainInput>(DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("MinoLixOculusInput"));

        var keyCode = DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("MinoLixOculusInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixKeyCode>(keyCode);
        var leftGamePad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("MinoLixOculusInput");
        // IDs 1 and 2 match the left and right anchors in GetControllerIndex and in the pad's
        // gameobject getter.
        leftGamePad.ID = 1;
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(leftGamePad);
        // A second keyed resolve is used for the right pad, and it gets ID 2.
        var rightGamePad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("MinoLixOculusInput");
        rightGamePad.ID = 2;
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(rightGamePad);
        // Set after the parts are added, so the setter's search can find the key-code part
        // registered just above.
        unityKeyCodeSurpport = true;
    }

    public override string VRSdkName => "Oculus";
    public override bool unityKeyCodeSurpport
    {
        set
        {
            // Only true does anything; assigning false leaves registered key codes as they are.
            if (value)
            {
                if (keyCode == null)
                {
                    var allParts = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartsByType<IMinoLixKeyCode>();
                    foreach (IMinoLixKeyCode part in allParts)
                    {
                        var reflectKeyCodeResult = part.GetType().GetCustomAttributes(typeof(RegisterAttribute), true) as RegisterAttribute[];
                        if (reflectKeyCodeResult != null && reflectKeyCodeResult.Length > 0)
                        {
                            // For this class, which has no namespace, GetType().ToString() yields
                            // "MinoLixOculusInput", so only a part whose attribute key is that
                            // string matches.
                            if (reflectKeyCodeResult[0].Key.Equals(GetType().ToString()))
                            {
                                keyCode = part;
                                break;
                            }
                        }
                    }
               
                }
                SRVLKeyName.Instance.AddPCKeyCode(keyCode.keyCodes);
            }
        }
    }

    IMinoLixKeyCode keyCode;


    public override void Update()
    {
        base.Update();
        // The Oculus poller runs before the pads' Process calls.
        MinoLixOculus.MinoLixOculus.Instance.Update();

        var allparts = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartsByType<IMinoLixGamePad>();
        if (allparts != null)
        foreach (var part in allparts)
        {
            (part as IMinoLixGamePad).Process();
        }
    }

    public override int GetControllerIndex(Transform target)
    {
        // Maps a transform to a pad ID: the left anchor gives 1, the right anchor gives 2, and
        // anything else gives -1.
        if (target == MinoLixOculus.MinoLixOculusCamera.LeftHandAnchor.transform)
        {
            return 1;
        }
        if (target == MinoLixOculus.MinoLixOculusCamera.RightHandAnchor.transform)
        {
            return 2;
        }
        return -1;
    }


    public override void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish)
    {
        // For each ID, the pre callback runs, then the pad's raycasters are ensured, then the post
        // callback runs.
        OnPreCreateGamePadFinish?.Invoke(1);
        var leftPad = GetGamePad(1);
        leftPad.CheckRaycastExist();
        OnAfterCreateGamePadFinish?.Invoke(1);

        OnPreCreateGamePadFinish?.Invoke(2);
        var rightPad = GetGamePad(2);
        rightPad.CheckRaycastExist();
        OnAfterCreateGamePadFinish?.Invoke(2);
    }
}
