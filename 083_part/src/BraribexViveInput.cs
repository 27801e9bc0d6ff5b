/*
 * Plugs the BRARIBEX Vive controllers into the SRVLInputManager device framework, tagged with
 * RegisterAttribute as an IMinoLixInputBase named "BraribexViveInput". Init resolves the main
 * input, key code and cursor parts from DependencyInjection.Container and adds them to the active
 * device part manager; CreateGamePad adds gamepads 1 and 2. Each Update first lets
 * BraribexViveDevice refresh controller indices and then runs Process on every registered gamepad.
 */
using Autofac;
using SRInputDeviceLib;
using UnityEngine;


[RegisterAttribute(typeof(IMinoLixInputBase),"BraribexViveInput")]
public class BraribexViveInput :MinoLixInputBase
{
    private IMinoLixMainInput m_BRARIBEXCamera;

    public override void Init()
    {
        base.Init();
        // With no active device part manager, the ?. calls register nothing.
        SRVLInputManager.GetActiveDevicePartManager()
            ?.AddDevicePart<IMinoLixMainInput>(DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>("BraribexViveInput"));

        var keyCode=DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("BraribexViveInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixKeyCode>(keyCode);

        cursorPart = DependencyInjection.Container.Resolve<ISRCursor>();
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<ISRCursor>(cursorPart);
        // Setting this registers the BRARIBEX key codes with the PC key table; the getter is inherited
        // from the base class.
        unityKeyCodeSurpport = true;
    }

    /// <summary>The controllers found by name go with the device, so a rig made on a later activation is searched again.</summary>
    public override void UInit()
    {
        base.UInit();
        BraribexViveDevice.Instance.UInit();
    }

    public override string VRSdkName
    {
        get { return "OpenVR"; }
    }

    /// <summary>
    /// Looked up from the active manager on first use and cached; while the lookup returns null, it
    /// is tried again on each access.
    /// </summary>
    public override IMinoLixMainInput deviceMainInput
    {
        get
        {
            if (m_BRARIBEXCamera == null)
                m_BRARIBEXCamera = SRVLInputManager.GetActiveDevicePartManager()
                    ?.GetDevicePartByType<IMinoLixMainInput>();

            return m_BRARIBEXCamera;
        }
    }

    /// <summary>
    /// Only true has an effect; assigning false does nothing.
    /// </summary>
    public override bool unityKeyCodeSurpport
    {
        set
        {
            if (value)
            {
                BraribexViveDevice.Instance.SetPCKeyCode();
            }
        }
    }
    /// <summary>
    /// Compares by reference with the hand transforms found by BraribexViveDevice, giving 1 for the
    /// left, 2 for the right and -1 for any other transform.
    /// </summary>
    public override int GetControllerIndex(Transform target)
    {
        if (target == BraribexViveDevice.Instance.leftHandPos)
            return 1;
        if (target == BraribexViveDevice.Instance.rightHandPos)
            return 2;
        return -1;
    }
    public override void Update()
    {
        base.Update();

        // Indices are refreshed before the gamepads process input, so Process reads a table built
        // for the current controllers.
        BraribexViveDevice.Instance.UpdateControllerHandleState();

        var lst = SRVLInputManager.GetActiveDevicePartManager()?.GetDevicePartsByType<IMinoLixGamePad>();
        if (lst != null)
        foreach (var item in lst)
        {
            ((IMinoLixGamePad)item).Process();
        }
    }

    /// <summary>
    /// Builds gamepads with IDs 1 and 2 in turn, calling the pre and post callbacks around each.
    /// Whatever GetGamePad returns for that ID is removed before the new part is added.
    /// </summary>
    public override void CreateGamePad(System.Action<int> OnPreCreateGamePadFinish, System.Action<int> OnAfterCreateGamePadFinish)
    {
        OnPreCreateGamePadFinish?.Invoke(1);
        var basePart = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("BraribexViveInput");

        basePart.ID = 1;
        basePart.CheckRaycastExist();
        var gamepad = GetGamePad(1);
        if (gamepad != null)
            SRVLInputManager.GetActiveDevicePartManager()?.RemoveDevicePart(gamepad);
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(basePart);

        OnAfterCreateGamePadFinish?.Invoke(1);
        OnPreCreateGamePadFinish?.Invoke(2);

        var basePart1 = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("BraribexViveInput");
        basePart1.ID = 2;
        basePart1.CheckRaycastExist();
        // Null if the right controller has not been found yet.
        basePart1.gameobject = BraribexViveDevice.Instance.GetMoveGameObject(2);
        gamepad = GetGamePad(2);
        if (gamepad != null)
            SRVLInputManager.GetActiveDevicePartManager()?.RemoveDevicePart(gamepad);

        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(basePart1);
        OnAfterCreateGamePadFinish?.Invoke(2);
    }
}
