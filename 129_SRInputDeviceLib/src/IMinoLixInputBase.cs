using System;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// These input device layer file system interface. 
    /// The interface design goals: simplification, versatility
    /// </summary>
    public interface IMinoLixInputBase
    {
        #region Properties
        /// <summary>
        /// Whether use UnityKeyCode as the input key. Default is false;
        /// </summary>
        /// <value>
        ///   <c>true</c> if [unity key code surpport]; otherwise, <c>false</c>.
        /// </value>
        bool unityKeyCodeSurpport { set; }
        /// <summary>
        /// Surport 3drendering or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [Is3DRenderingSupport]; otherwise, <c>false</c>.
        /// </value>
        bool Is3DRenderingSupport { get; }
        /// <summary>
        /// Although it sits inside the Properties region, this is a method. It returns the same
        /// VLKeyCode[] type as ISRControllerInput.GetVLKeyCode, so the controller can pass the
        /// result up unchanged. None of the key queries in this interface take a responChainID,
        /// unlike the ISRControllerInput overloads, so this layer is never given that id.
        /// ScreenPointPosition here is a plain Vector3, while ISRControllerInput declares it as
        /// Vector3?. This layer therefore has no way to report a missing point as null. Any null
        /// seen through ISRControllerInput does not come from this property's type.
        /// unityKeyCodeSurpport is set-only, so callers cannot read back which key-code mode is in
        /// effect and must track it themselves. The summary above gives its default as false.
        /// </summary>
        VLKeyCode[] GetVLKeyCode();
        /// <summary>
        /// Is there an key input? Not event driven, as long as the key is set to key
        /// </summary>
        /// <value>
        /// <c>true</c> if [any key]; otherwise, <c>false</c>.
        /// </value>
        bool anyKey { get; }
        /// <summary>
        /// Whether there is a key pressed? event driven
        /// </summary>
        /// <value>
        /// <c>true</c> if [any key down]; otherwise, <c>false</c>.
        /// </value>
        bool anyKeyDown { get; }
        /// <summary>
        /// Set or get first active controller composition string cursor position
        /// </summary>
        /// <value>
        /// The composition cursor position.
        /// </value>
        Vector2 compositionCursorPos { get; set; }
        /// <summary>
        /// Gets the screen point position.
        /// </summary>
        /// <value>
        /// The position of the screen point.
        /// </value>
        Vector3 ScreenPointPosition { get; }
        /// <summary>
        /// Gets the composition string.
        /// </summary>
        /// <value>
        /// The composition string.
        /// </value>
        string compositionString { get; }
        /// <summary>
        /// Gets the gyro.
        /// </summary>
        /// <value>
        /// The gyro.
        /// </value>
        Gyroscope gyro { get; }
        /// <summary>
        /// Gets a value indicating whether [mouse present].
        /// </summary>
        /// <value>
        /// <c>true</c> if [mouse present]; otherwise, <c>false</c>.
        /// </value>
        bool mousePresent { get; }
        /// <summary>
        /// Gets the touch count.
        /// </summary>
        /// <value>
        /// The touch count.
        /// </value>
        int touchCount { get; }
        /// <summary>
        /// Gets the touches.
        /// </summary>
        /// <value>
        /// The touches.
        /// </value>
        SRTouch[] touches { get; }
        /// <summary>
        /// Gets a value indicating whether [touch supported].
        /// </summary>
        /// <value>
        /// <c>true</c> if [touch supported]; otherwise, <c>false</c>.
        /// </value>
        bool touchSupported { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [multi touch enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [multi touch enabled]; otherwise, <c>false</c>.
        /// </value>
        bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Gets a value indicating whether this instance is mouse support.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mouse support; otherwise, <c>false</c>.
        /// </value>
        bool IsMouseSupport { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is game pad support.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is game pad support; otherwise, <c>false</c>.
        /// </value>
        bool IsGamePadSupport { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is VR device camera support.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is VR device camera support; otherwise, <c>false</c>.
        /// </value>
        bool IsVRDeviceCameraSupport { get; }
        /// <summary>
        /// Gets the device main input.
        /// </summary>
        /// <value>
        /// The device main input.
        /// </value>
        IMinoLixMainInput deviceMainInput { get; }
        /// <summary>
        /// Gets the VR SDK name.
        /// </summary>
        /// <value>
        /// The name of the VR SDK.
        /// </value>
        string VRSdkName { get; }
        /// <summary>
        /// Gets the mouse scroll delta.
        /// </summary>
        /// <value>
        /// The mouse scroll delta.
        /// </value>
        Vector2 mouseScrollDelta { get; }
        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Init();
        /// <summary>
        /// Initializes this instance with default settings.
        /// </summary>
        void InitDefault();
        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        void UInit();
        /// <summary>
        /// Determines whether key code is being pressed.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        bool GetKey(VLKeyCode key);
        /// <summary>
        /// Determines whether [is key pressed] [the specified key].
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns></returns>
        bool GetKey(string keyName);
        /// <summary>
        /// Determines whether [is key pressed down] [the specified key].
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        bool GetKeyDown(VLKeyCode key);
        /// <summary>
        /// Determines whether [is key pressed down] [the specified key].
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns></returns>
        bool GetKeyDown(string keyName);
        /// <summary>
        /// Gets the key up.
        /// </summary>
        /// <param name="key">The KeyCode.</param>
        /// <returns></returns>
        bool GetKeyUp(VLKeyCode key);
        /// <summary>
        /// Gets the key pressed up.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <returns></returns>
        bool GetKeyUp(string keyName);
        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code. Used to record which key is pressed</param>
        /// <returns></returns>
        bool GetKeys(VLKeyCode[] keyList, out VLKeyCode keyCode);
        /// <summary>
        /// Gets the keys down.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code. Used to record which key is pressed</param>
        /// <returns></returns>
        bool GetKeysDown(VLKeyCode[] keyList, out VLKeyCode keyCode);
        /// <summary>
        /// Gets the keys up.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code. Used to record which key is pressed.</param>
        /// <returns></returns>
        bool GetKeysUp(VLKeyCode[] keyList, out VLKeyCode keyCode);
        /// <summary>
        /// Gets the touch of the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        SRTouch GetTouch(int index);
        /// <summary>
        /// Creates the game pad.
        /// </summary>
        /// <param name="OnPreCreateGamePadFinish">The on pre create game pad finish.</param>
        /// <param name="OnAfterCreateGamePadFinish">The on after create game pad finish.</param>
        void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish);

        /// <summary>
        /// Gets the game pad.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        IMinoLixGamePad GetGamePad(int index);
        /// <summary>
        /// Gets the index of the controller.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        int GetControllerIndex(Transform target);
        /// <summary>
        /// Gets the device camera.
        /// </summary>
        /// <returns></returns>
        IMinoLixCamera GetDeviceCamera();
        /// <summary>
        /// Updates this instance.
        /// </summary>
        void Update();
    }
}
