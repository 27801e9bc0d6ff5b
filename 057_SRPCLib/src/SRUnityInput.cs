/*
 * Sets up Unity's standard input as the active input device by registering its parts with the
 * active device part manager. Init resolves the main input, key code, touch and cursor parts from
 * the dependency injection container and adds each to the manager. The cursor and main-input
 * getters fall back to reading those parts back from the manager and cache them. Update advances
 * the cursor only once a main input with a camera object exists.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Autofac;
using SRInputDeviceLib;

[RegisterAttribute(typeof(IMinoLixInputBase), "SRUnityInput")]
public class SRUnityInput : MinoLixInputBase
{
   
    ISRCursor cursorPart;


    private ISRCursor CursorPart
    {
        get
        {
            // The cursor is cached after the first non-null lookup; if no manager is active, null
            // is returned and the next call tries again.
            if (cursorPart == null)
            {
                var partManager = SRVLInputManager.GetActiveDevicePartManager();
                if (partManager == null)
                {
                    return null;
                }
                cursorPart = partManager.GetDevicePartByType<ISRCursor>();
            }
            return cursorPart;
        }
    }

    public override void Init()
    {
        base.Init();
        // Each registration uses ?. and is skipped when no part manager is active, yet cursorPart
        // is still assigned from the container.
        SRVLInputManager.GetActiveDevicePartManager()?.
             AddDevicePart<IMinoLixMainInput>( DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("SRUnityInput"));
        var keyCode= DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("SRUnityInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixTouch>(DependencyInjection.Container.Resolve<IMinoLixTouch>());
        cursorPart = DependencyInjection.Container.Resolve<ISRCursor>();
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<ISRCursor>(cursorPart);
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixKeyCode>(keyCode);
        unityKeyCodeSurpport = true;
    }


    public override string VRSdkName => "None";


    private IMinoLixMainInput m_PCCamera;
    public override IMinoLixMainInput deviceMainInput
    {
        get
        {
            // Lookups are cached in the same way as CursorPart, so the manager is queried only
            // until a main input is found.
            if (m_PCCamera == null)
            {
                var partManager = SRVLInputManager.GetActiveDevicePartManager();
                if (partManager == null)
                {
                    return null;
                }
                m_PCCamera = partManager.GetDevicePartByType<IMinoLixMainInput>();
            }
            return m_PCCamera;
        }
    }

    public override bool unityKeyCodeSurpport
    {
        set
        {
        }
    }
    public override Vector3 ScreenPointPosition => CursorPart.ScreenPointPosition;


    PhysicsRaycaster raycaster;

    public override void Update()
    {
        base.Update();
        // Skips the cursor update until a main input and its camera GameObject are available.
        if (deviceMainInput == null || deviceMainInput.CameraGameObject == null)
            return;
        CursorPart.CursorUpdate();
    }

    public override int GetControllerIndex(Transform target)
    {
        // Returns -1 for any target.
        return -1;
    }
    public override void CreateGamePad(Action<int> OnPreCreateGamePadFinish = null, Action<int> OnAfterCreateGamePadFinish = null)
    {
        // Both callbacks receive 0, one before the gamepad part is registered and one after it.
        OnPreCreateGamePadFinish?.Invoke(0);
        var gampPad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("SRUnityInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(gampPad);
        OnAfterCreateGamePadFinish?.Invoke(0);
    }

    public override VLKeyCode[] GetVLKeyCode()
    {
        // Returns null when no part manager is active.
        return SRVLInputManager.GetActiveDevicePartManager()?.GetVLKeyCode();
    }
}
