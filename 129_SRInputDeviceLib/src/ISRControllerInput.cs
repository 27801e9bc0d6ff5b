using System;
using UnityEngine;

namespace SRInputDeviceLib
{
    /// <summary>
    /// SR Mobile input file system interface. 
    /// Interface design goals: simplification, generality
    /// </summary>
    public interface ISRControllerInput
    {
        /// <summary>
        /// Updates this instance.
        /// </summary>
        void Update();
        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="strDeviceName">Name of the string device.</param>
        /// <param name="assetKey">asset key</param>
        void AddDevice(string strDeviceName, string assetKey);
        /// <summary>
        /// Removes the device.
        /// </summary>
        /// <param name="strDeviceName">Name of the string device.</param>
        void RemoveDevice(string strDeviceName);
        /// <summary>
        /// Sets the device active.
        /// If it has a device is set back to create all cameras to delete or deactivate (SetActive(false)) the other cameras.
        /// </summary>
        /// <param name="strDeviceName">Name of the string device.</param>
        void SetDeviceActive(string strDeviceName);
        /// <summary>
        /// Gets the name of the active device.
        /// </summary>
        /// <returns></returns>
        string GetActiveDeviceName();

        /// <summary>
        /// Clears the device.
        /// </summary>
        void ClearDevice();

        /// <summary>
        /// Gets the vl key code.
        /// </summary>
        /// <returns></returns>
        VLKeyCode[] GetVLKeyCode();
        /// <summary>
        /// Surports the vr camera.
        /// </summary>
        /// <param name="strDeviceName">Name of the string device.</param>
        /// <returns></returns>
        bool SurportVRCamera(string strDeviceName);
        /// <summary>
        /// Determines whether [is surport mouse].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is surport mouse]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSurportMouse();
        /// <summary>
        /// Determines whether [is surport game pad].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is surport game pad]; otherwise, <c>false</c>.
        /// </returns>
        bool IsSurportGamepad();
        /// <summary>
        /// Determines whether surport SRRenderingMainInput.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if surport 3dinput; otherwise, <c>false</c>.
        /// </returns>
        bool IsSupport3DRendering();
        /// <summary>
        /// VRs the SDK name.
        /// </summary>
        /// <param name="strDeviceName">Name of the string device.</param>
        /// <returns></returns>
        string VRSdkName(string strDeviceName);

        #region Properties
        /// <summary>
        /// Is there an key input? Not event driven, as long as the key is set to key.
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
        /// Gets the gyro.
        /// </summary>
        /// <value>
        /// The gyro.
        /// </value>
        Gyroscope gyro { get; }
        /// <summary>
        /// Gets the device main input.
        /// </summary>
        /// <value>
        /// The device main input.
        /// </value>
        IMinoLixMainInput deviceMainInput { get; }
        /// <summary>
        /// Gets the screen point position.
        /// </summary>
        /// <value>
        /// The position of the screen point.
        /// </value>
        Vector3? ScreenPointPosition { get; }
        /// <summary>
        /// Gets the composition string.
        /// </summary>
        /// <value>
        /// The composition string.
        /// </value>
        string compositionString { get; }
        /// <summary>
        /// Gets the input string.
        /// </summary>
        /// <value>
        /// The input string.
        /// </value>
        string inputString { get; }
        /// <summary>
        /// Gets the mouse position.
        /// </summary>
        /// <value>
        /// The mouse position.
        /// </value>
        Vector3? mousePosition { get; }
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
        /// Gets the mouse scroll delta.
        /// </summary>
        /// <value>
        /// The mouse scroll delta.
        /// </value>
        Vector2 mouseScrollDelta { get; }

        #endregion
        /// <summary>
        /// Gets the acceleration event.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        AccelerationEvent GetAccelerationEvent(int index);
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKey(VLKeyCode key, int responChainID = -1);
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKey(string keyName, int responChainID = -1);
        /// <summary>
        /// Gets the key down.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeyDown(VLKeyCode key, int responChainID = -1);
        /// <summary>
        /// Gets the key down.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeyDown(string keyName, int responChainID = -1);
        /// <summary>
        /// Gets the key up.
        /// </summary>
        /// <param name="key">The KeyCode.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns>KeyCode pressed state </returns>
        bool GetKeyUp(VLKeyCode key, int responChainID = -1);
        /// <summary>
        /// Gets the key up.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeyUp(string keyName, int responChainID = -1);
        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeys(VLKeyCode[] keyList, out  VLKeyCode keyCode, int responChainID = -1);
        /// <summary>
        /// Gets the keys down.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeysDown(VLKeyCode[] keyList, out  VLKeyCode keyCode, int responChainID = -1);
        /// <summary>
        /// Gets the keys up.
        /// </summary>
        /// <param name="keyList">The key list.</param>
        /// <param name="keyCode">The key code.</param>
        /// <param name="responChainID">The respon chain identifier.</param>
        /// <returns></returns>
        bool GetKeysUp(VLKeyCode[] keyList, out  VLKeyCode keyCode, int responChainID = -1);
        /// <summary>
        /// Gets the touch.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        SRTouch GetTouch(int index);
        /// <summary>
        /// Resets the input axes.
        /// </summary>
        void ResetInputAxes();
        /// <summary>
        /// Gets the name of the joystick.
        /// </summary>
        /// <returns>Additional source of joystick. A string array containing the name of the connected joystick. </returns>
        string[] GetJoystickNames();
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
        /// Gets the currentAssetLoaderKey.
        /// </summary>
        /// <returns></returns>
        string GetcurrentAssetLoaderKey();
        /// <summary>
        /// Get mouse pointer.
        /// </summary>
        /// <returns></returns>
        ISRCursor GetSRCursor();
        /// <summary>
        /// Gets the device part manager.
        /// </summary>
        /// <param name="suit">The suit.</param>
        /// <returns></returns>
        IMinoLixPartsManager GetDevicePartsManager(string suit);
        /// <summary>
        /// Gets the active device part manager.
        /// </summary>
        /// <returns></returns>
        IMinoLixPartsManager GetActiveDevicePartManager();

        /// <summary>
        /// Read-write through the interface, so any code that holds an ISRControllerInput can set
        /// or clear this flag, not only the implementation. Code that reads it should not assume it
        /// stays the same between two reads.
        /// </summary>
        bool ResDownSucceed { get; set; }
        /// <summary>
        /// This is a property of type Action, not an event. Outside code can therefore read, invoke
        /// or replace it outright, and is not limited to adding and removing handlers with += and
        /// -=. Nothing in the type keeps it non-null, and invoking a null Action throws
        /// NullReferenceException. Check it first or call it with ?.Invoke().
        /// </summary>
        Action ResDownCallback { get; set; }

        /// <summary>
        /// Get-only on this contract, so callers can use the file manager but cannot swap it out
        /// through ISRControllerInput.
        /// </summary>
        ISRResFileManager FileManager { get; }
    }
}
