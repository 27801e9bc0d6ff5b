/*
 * Registers the camera adapter, key codes, a cursor and two gamepads with the active device part
 * manager and forwards per-frame updates to the camera adapter. InitDefault adds the parts; the
 * camera part is then looked up lazily through deviceMainInput, while CreateGamePad and
 * GetControllerIndex work on gamepad IDs 1 and 2, which InitDefault assigns to the left and right
 * pads.
 */
using SRInputDeviceLib;

using System;
using UnityEngine;
using Autofac;
using MinoLixCYNETECLib;

[Register(typeof(IMinoLixInputBase), "MinoLixCYNETECInput")]
internal class MinoLixCYNETECInput : MinoLixInputBase
{
    #region Public Method

    IMinoLixMainInput _cynetecCamera;
    /// <summary>
    /// Cached after the first non-null lookup; when no device part manager exists it returns null
    /// without caching, so later calls try again.
    /// </summary>
    public override IMinoLixMainInput deviceMainInput
    {
        get
        {
            if (_cynetecCamera == null)
            {
                var deviceParts = SRVLInputManager.GetActiveDevicePartManager();
                if (deviceParts == null)
                    return null;

                _cynetecCamera = deviceParts.GetDevicePartByType<IMinoLixMainInput>();
            }
            return _cynetecCamera;
        }
    }

    /// <summary>
    /// Assignments are accepted and ignored, so the writes in Init and InitDefault change nothing
    /// here.
    /// </summary>
    public override bool unityKeyCodeSurpport
    {
        set { }
    }

    public override string VRSdkName
    {
        get { return "stereo"; }
    }

    public override void Init()
    {
        base.Init();
        unityKeyCodeSurpport = true;
    }

    public override void Update()
    {
        base.Update();
        // deviceMainInput is used without a null check, so Update requires InitDefault to have
        // registered the camera part first.
        deviceMainInput.Update();
    }

    public override void InitDefault()
    {
        base.InitDefault();

        //创建设备
        //初始化相机
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixMainInput>((string)null);

        //初始化按键
        var keycodeComponent = DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>("MinoLixCYNETECInput");
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixKeyCode>(keycodeComponent);

        //鼠标|光标
        cursorPart = DependencyInjection.Container.Resolve<ISRCursor>();
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<ISRCursor>(cursorPart);

        //初始化手柄//创建左手柄设备
        var leftGamePad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("MinoLixCYNETECInput");
        // Both pads come from the same keyed registration; only the ID set here tells them apart,
        // and CreateGamePad and GetControllerIndex rely on IDs 1 and 2.
        leftGamePad.ID = 1;
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(leftGamePad);

        //创建右手柄设备
        var rightGamePad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>("MinoLixCYNETECInput");
        rightGamePad.ID = 2;
        SRVLInputManager.GetActiveDevicePartManager()?.AddDevicePart<IMinoLixGamePad>(rightGamePad);

        unityKeyCodeSurpport = true;
    }

    public override void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish)
    {
        // Pads are handled in ID order, 1 then 2, each with its raycast check between the pre and
        // post callbacks.
        if (null != OnPreCreateGamePadFinish)
            OnPreCreateGamePadFinish(1);
        GetGamePad(1).CheckRaycastExist();
        if (null != OnAfterCreateGamePadFinish)
            OnAfterCreateGamePadFinish(1);

        if (null != OnPreCreateGamePadFinish)
            OnPreCreateGamePadFinish(2);
        GetGamePad(2).CheckRaycastExist();
        if (null != OnAfterCreateGamePadFinish)
            OnAfterCreateGamePadFinish(2);
    }

    public override int GetControllerIndex(Transform target)
    {
        // Matches by GameObject identity against pads 1 and 2; returns -1 when neither matches,
        // e.g. for a transform on some other object.
        for (int i = 1; i <= 2; i++)
        {
            var playerConroller = GetGamePad(i);
            if (playerConroller != null && playerConroller.gameobject == target.gameObject)
            {
                return playerConroller.ID;
            }
        }

        return -1;
    }


    #endregion //Public Method  

    #region SDK接口
    #endregion

    #region Inner Event
    #endregion
}
