/*
 * Implements the shared input surface by forwarding most queries to the parts held by the active
 * device part manager, which is fetched from SRVLInputManager on each call rather than kept. Init
 * empties that manager and refills it from the active parts of the configured device set,
 * resolving each part from the Autofac container by its type name and, for most types, by a suit
 * key. Key, mouse and text queries scan every keyboard-code part and report the first that
 * answers, while touch, camera and main-input queries use a single part of their type. Update
 * binds the main input to the main camera, re-checks gamepad raycasters and then forwards to the
 * touch part.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Autofac;

namespace SRInputDeviceLib
{
    public abstract class MinoLixInputBase : IMinoLixInputBase
    {
        /// <summary>
        /// Cursor part cached by compositionCursorPos on first successful lookup; Init and
        /// InitDefault do not reset it, so it is kept across a rebuild of the part list.
        /// </summary>
        protected ISRCursor cursorPart;
        public abstract IMinoLixMainInput deviceMainInput { get; }
        /// <summary>
        /// Returns false when there is no active manager or no touch part; otherwise the touch
        /// part's own flag decides.
        /// </summary>
        public virtual bool touchSupported
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
                bool isTouchPartVaild = (mTouchPart != null);
                if (isTouchPartVaild)
                    return mTouchPart.touchSupported;
                return false;
            }
        }
        /// <summary>
        /// Mouse support means only that a cursor part is registered; the cursor part itself is not
        /// asked anything.
        /// </summary>
        public virtual bool IsMouseSupport
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                return mId?.GetDevicePartByType<ISRCursor>() != null;
            }
        }
        /// <summary>
        /// Gamepad support likewise means at least one gamepad part is registered, whatever its ID.
        /// </summary>
        public virtual bool IsGamePadSupport
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                return mId?.GetDevicePartByType<IMinoLixGamePad>() != null;
            }
        }
        /// <summary>
        /// This flag and Is3DRenderingSupport both come from the main-input part and fall back to
        /// false when there is none.
        /// </summary>
        public virtual bool IsVRDeviceCameraSupport
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixMainInput mMainPart = mId?.GetDevicePartByType<IMinoLixMainInput>();
                bool isMainPartVaild = (mMainPart != null);
                if (isMainPartVaild)
                    return mMainPart.IsVRDeviceCameraSupport;
                return false;
            }
        }
        public virtual bool Is3DRenderingSupport
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixMainInput mMainPart = mId?.GetDevicePartByType<IMinoLixMainInput>();
                bool isMainPartVaild = (mMainPart != null);
                if (isMainPartVaild)
                    return mMainPart.Is3DRenderingSupport;
                return false;
            }
        }
        /// <summary>
        /// Calls Destroy on each registered gamepad part; the part list is enumerated without a
        /// null check, so an active manager must exist when this runs.
        /// </summary>
        public virtual void UInit()
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> gamePadParts = mId?.GetDevicePartsByType<IMinoLixGamePad>();
            foreach (IMinoLixPart part in gamePadParts)
            {
                (part as IMinoLixGamePad)?.Destroy();
            }
        }
        public abstract string VRSdkName { get; }
        public abstract int GetControllerIndex(Transform target);
        public abstract void CreateGamePad(Action<int> OnPreCreateGamePadFinish, Action<int> OnAfterCreateGamePadFinish);
        public abstract bool unityKeyCodeSurpport { set; }
        /// <summary>
        /// Returns the manager's key code table, or null when no manager is active.
        /// </summary>
        public virtual VLKeyCode[] GetVLKeyCode()
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            return mId?.GetVLKeyCode();
        }
        /// <summary>
        /// True as soon as one keyboard-code part reports a held key; no manager or an empty list
        /// gives false. The foreach casts each entry to IMinoLixKeyCode, so the list is expected to
        /// hold only that type.
        /// </summary>
        public virtual bool anyKey
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    bool result = false;
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        if (item.anyKey)
                        {
                            result = true;
                            break;
                        }
                    }
                    return result;
                }
                return false;
            }
        }
        /// <summary>
        /// Same scan as anyKey, but asks each part whether a key went down.
        /// </summary>
        public virtual bool anyKeyDown
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    bool result = false;
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        if (item.anyKeyDown)
                        {
                            result = true;
                            break;
                        }
                    }
                    return result;
                }
                return false;

            }
        }
        /// <summary>
        /// Both accessors look up and cache the cursor part on demand; reads fall back to
        /// Vector2.zero and writes are dropped while no cursor part exists. A failed lookup leaves
        /// the cache null, so the lookup is tried again on the next access.
        /// </summary>
        public virtual Vector2 compositionCursorPos
        {
            get
            {
                if (cursorPart == null)
                {
                    var mId = SRVLInputManager.GetActiveDevicePartManager();
                    cursorPart = mId?.GetDevicePartByType<ISRCursor>();
                }
                if (cursorPart == null)
                    return Vector2.zero;

                return cursorPart.CompositionCursorPos;
            }
            set
            {
                if (cursorPart == null)
                {
                    var mId = SRVLInputManager.GetActiveDevicePartManager();
                    cursorPart = mId?.GetDevicePartByType<ISRCursor>();
                }
                if (cursorPart == null)
                    return;

                cursorPart.CompositionCursorPos = value;
            }
        }
        /// <summary>
        /// Reads Unity's mouse position directly and does not consult any registered part.
        /// </summary>
        public virtual Vector3 ScreenPointPosition
        {
            get
            {
                return Input.mousePosition;
            }
        }

        /// <summary>
        /// Returns the first non-empty composition string in part order, and null rather than an
        /// empty string when all parts report nothing or no parts exist.
        /// </summary>
        public virtual string compositionString
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        if (!string.IsNullOrEmpty(item.compositionString))
                        {
                            return item.compositionString;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Parts are checked in list order and the first gyroscope found is returned; null when the
        /// list is missing or no part has one.
        /// </summary>
        public virtual Gyroscope gyro
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        if (!item.gyro.Equals(null))
                        {
                            return item.gyro;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// True if any keyboard-code part reports a mouse; false with no manager or no parts.
        /// </summary>
        public virtual bool mousePresent
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    bool result = false;
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        if (item.mousePresent)
                        {
                            result = true;
                            break;
                        }
                    }
                    return result;
                }
                return false;
            }
        }
        /// <summary>
        /// Zero without a touch part, so a loop bounded by touchCount over GetTouch runs no
        /// iterations.
        /// </summary>
        public virtual int touchCount
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();

                bool isTouchPartVaild = (mTouchPart != null);
                if (isTouchPartVaild)
                    return mTouchPart.touchCount;
                
                return 0;
            }
        }
        /// <summary>
        /// Without a touch part this returns null, not an empty array, so callers must check before
        /// indexing.
        /// </summary>
        public virtual SRTouch[] touches
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
                bool isTouchPartVaild = (mTouchPart != null);
                if (isTouchPartVaild)
                    return mTouchPart.touches;
                return null;
            }
        }
        /// <summary>
        /// The setter is ignored when no touch part exists, and the getter then reports false
        /// regardless of what was assigned.
        /// </summary>
        public virtual bool multiTouchEnabled
        {
            get
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
                bool isTouchPartVaild = (mTouchPart != null);
                if (isTouchPartVaild)
                    return mTouchPart.multiTouchEnabled;
                return false;
            }
            set
            {
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
                bool isTouchPartVaild = (mTouchPart != null);
                if (isTouchPartVaild)
                    mTouchPart.multiTouchEnabled = value;
            }
        }
        /// <summary>
        /// Returns the first non-zero scroll delta among keyboard-code parts; if every part reports
        /// zero the result stays zero. Example: parts reporting (0,0) then (0,-1) give (0,-1), and
        /// the loop stops there.
        /// </summary>
        public virtual Vector2 mouseScrollDelta
        {
            get
            {
                Vector2 result = Vector2.zero;

                var mId = SRVLInputManager.GetActiveDevicePartManager();
                List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
                if (idList != null)
                {
                    foreach (IMinoLixKeyCode item in idList)
                    {
                        result = item.mouseScrollDelta;
                        if (!result.Equals(Vector2.zero))
                        {
                            result = item.mouseScrollDelta;
                            break;
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Empties the active manager before rebuilding, so calling Init again does not duplicate
        /// parts. If no config manager or no device set entity is available, the method ends after
        /// the clear and the manager stays empty.
        /// </summary>
        public virtual void Init()
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            mId?.ClearDevicePartList();

            IMinoLixConfigManager configManager = DependencyInjection.Container.Resolve<IMinoLixConfigManager>();
            if (configManager != null)
            {
                IMinoLixSetEntityConfig config = configManager.GetDeviceSetEntity;
                if (config == null)
                    return;

                // Parts are added in package order, then in each package's part order; parts whose
                // IsActive is false are skipped.
                foreach (IMinoLixSetEntityItem package in config.packages)
                {
                    foreach (IMinoLixSetEntityItemPart devicePart in package.deviceParts)
                    {
                        if (devicePart.IsActive)
                        {
                            AddDevicePart(devicePart.deviceParam, devicePart.type);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a configured type name to a container registration. Cursor, touch and horse-machine
        /// parts are resolved without a key, so the suit is ignored for them, while camera,
        /// gamepad, keyboard-code and main-input parts are resolved keyed by suit. An unknown type
        /// name adds nothing; the names tested are all distinct, so at most one branch runs.
        /// </summary>
        private void AddDevicePart(string suit, string type)
        {
            IMinoLixPart newDevice = null;
            if (type == "ISRCursor")
            {
                newDevice = DependencyInjection.Container.Resolve<ISRCursor>();
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<ISRCursor>(newDevice);
            }
            if (type == "IMinoLixCamera")
            {
                newDevice = DependencyInjection.Container.ResolveKeyed<IMinoLixCamera>(suit);
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<IMinoLixCamera>(newDevice);
            }
            if (type == "IMinoLixGamePad")
            {
                // SRUnityInput gives a single pad with ID 0, GearInput adds no pad, and any other
                // suit resolves two pads with IDs 1 and 2; GetGamePad later selects pads by these
                // IDs.
                if (suit == "SRUnityInput")
                {
                    IMinoLixGamePad gamePad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>(suit);
                    // The ID is set before the pad is registered, so lookups by ID see it from the
                    // moment it is added.
                    gamePad.ID = 0;
                    var mId = SRVLInputManager.GetActiveDevicePartManager();
                    mId?.AddDevicePart<IMinoLixGamePad>(gamePad);
                }
                else if (suit != "GearInput")
                {
                    IMinoLixGamePad gearLeftPad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>(suit);
                    gearLeftPad.ID = 1;
                    var mId = SRVLInputManager.GetActiveDevicePartManager();
                    mId?.AddDevicePart<IMinoLixGamePad>(gearLeftPad);
                    IMinoLixGamePad gearRightPad = DependencyInjection.Container.ResolveKeyed<IMinoLixGamePad>(suit);
                    gearRightPad.ID = 2;
                    var mId2 = SRVLInputManager.GetActiveDevicePartManager();
                    mId2?.AddDevicePart<IMinoLixGamePad>(gearRightPad);
                }
            }
            if (type == "IMinoLixKeyCode")
            {
                newDevice = DependencyInjection.Container.ResolveKeyed<IMinoLixKeyCode>(suit);
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<IMinoLixKeyCode>(newDevice);
            }
            if (type == "IMinoLixMainInput")
            {
                newDevice = DependencyInjection.Container.ResolveKeyed<IMinoLixMainInput>(suit);
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<IMinoLixMainInput>(newDevice);
            }
            if (type == "IMinoLixTouch")
            {
                newDevice = DependencyInjection.Container.Resolve<IMinoLixTouch>();
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<IMinoLixTouch>(newDevice);
            }
            if (type == "IMinoLixHorseMachine")
            {
                newDevice = DependencyInjection.Container.Resolve<IMinoLixHorseMachine>();
                var mId = SRVLInputManager.GetActiveDevicePartManager();
                mId?.AddDevicePart<IMinoLixHorseMachine>(newDevice);
            }
        }
        /// <summary>
        /// Only empties the active manager; no parts are added, so the part-backed queries return
        /// their fallback values until Init runs.
        /// </summary>
        public virtual void InitDefault()
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            mId?.ClearDevicePartList();
        }
        /// <summary>
        /// True if any keyboard-code part reports this key held; false with no manager or no parts.
        /// </summary>
        public virtual bool GetKey(VLKeyCode key)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKey(key))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// The outer loop runs over parts and the inner over keys, so the reported key is the first
        /// listed key held on the first part that holds any. Example: keyList {A, B}, part 1 holds
        /// only B, part 2 holds A: the result is true with keyCode B. On false, keyCode stays None.
        /// </summary>
        public virtual bool GetKeys(VLKeyCode[] keyList, out VLKeyCode keyCode)
        {
            keyCode = VLKeyCode.None;

            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();

            if (idList == null)
            {
                return false;
            }
            foreach (IMinoLixKeyCode item in idList)
            {
                foreach (VLKeyCode key in keyList)
                {
                    if (item.GetKey(key))
                    {
                        keyCode = key;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Name-based overload; the name is passed to each part unchanged and the first part that
        /// reports it held ends the scan.
        /// </summary>
        public virtual bool GetKey(string keyName)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKey(keyName))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// True if any keyboard-code part reports this key went down; false with no manager or no
        /// parts.
        /// </summary>
        public virtual bool GetKeyDown(VLKeyCode key)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKeyDown(key))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// Same part-then-key order as GetKeys, applied to key-down; keyCode is None whenever the
        /// result is false.
        /// </summary>
        public virtual bool GetKeysDown(VLKeyCode[] keyList, out VLKeyCode keyCode)
        {
            keyCode = VLKeyCode.None;

            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            
            if (idList == null)
            {
                return false;
            }
            foreach (IMinoLixKeyCode item in idList)
            {
                foreach (VLKeyCode key in keyList)
                {
                    if (item.GetKeyDown(key))
                    {
                        keyCode = key;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Name-based key-down check, stopping at the first part that reports it.
        /// </summary>
        public virtual bool GetKeyDown(string keyName)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKeyDown(keyName))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// True if any keyboard-code part reports this key released; false with no manager or no
        /// parts.
        /// </summary>
        public virtual bool GetKeyUp(VLKeyCode key)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKeyUp(key))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// Same part-then-key order as GetKeys, applied to key-up; keyCode is None whenever the
        /// result is false.
        /// </summary>
        public virtual bool GetKeysUp(VLKeyCode[] keyList, out VLKeyCode keyCode)
        {
            keyCode = VLKeyCode.None;

            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();

            if (idList == null)
            {
                return false;
            }
            foreach (IMinoLixKeyCode item in idList)
            {
                foreach (VLKeyCode key in keyList)
                {
                    if (item.GetKeyUp(key))
                    {
                        keyCode = key;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Name-based key-up check, stopping at the first part that reports it.
        /// </summary>
        public virtual bool GetKeyUp(string keyName)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixKeyCode>();
            if (idList != null)
            {
                bool result = false;
                foreach (IMinoLixKeyCode item in idList)
                {
                    if (item.GetKeyUp(keyName))
                    {
                        result = true;
                        break;
                    }
                }
                return result;
            }
            return false;
        }
        /// <summary>
        /// Null when there is no manager or no touch part; the index is passed to the touch part
        /// unchecked.
        /// </summary>
        public virtual SRTouch GetTouch(int index)
        {
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            IMinoLixTouch mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
            return mTouchPart?.GetTouch(index);
        }
        /// <summary>
        /// Matches by the ID assigned in AddDevicePart, not by list position; if two pads share an
        /// ID the first in list order wins, and null is returned when none matches. Example:
        /// GetGamePad(2) returns the second pad registered for a suit other than SRUnityInput or
        /// GearInput.
        /// </summary>
        public virtual IMinoLixGamePad GetGamePad(int index){
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            List<IMinoLixPart> idList = mId?.GetDevicePartsByType<IMinoLixGamePad>();
            if (idList != null)
            {
                foreach (IMinoLixGamePad item in idList)
                {
                    if (item.ID == index)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the manager's camera part, or null when there is no manager or no camera part.
        /// </summary>
        public IMinoLixCamera GetDeviceCamera(){
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            return mId?.GetDevicePartByType<IMinoLixCamera>();
        }
        /// <summary>
        /// The manager is used here without a null check, so an active manager must exist before
        /// Update is called.
        /// </summary>
        public virtual void Update(){
            var mId = SRVLInputManager.GetActiveDevicePartManager();
            var m_DevParts = mId.GetDevicePartByType<IMinoLixMainInput>();
            if (m_DevParts != null)
            {
                // A main input without a camera is bound to Camera.main once one exists; until
                // then nothing is set and the check repeats on the next call.
                if (m_DevParts.CameraGameObject == null){
                    if (Camera.main != null)
                    {
                        m_DevParts.SetCamera(Camera.main.gameObject, null, true);
                        // Assigning EnableRaycaster its own value makes its setter run again with
                        // the current setting, here right after the camera was attached.
                        m_DevParts.EnableRaycaster = m_DevParts.EnableRaycaster;
                    }
                }
                else
                    m_DevParts.EnableRaycaster = m_DevParts.EnableRaycaster;
            }
            // Only pads whose gameobject is non-null have their raycaster checked.
            List<IMinoLixPart> parts = mId.GetDevicePartsByType<IMinoLixGamePad>();
            if (parts != null)
            {
                foreach (IMinoLixGamePad item in parts)
                {
                    if (item.gameobject != null)
                    {
                        item.CheckRaycastExist();
                    }
                }
            }

            // The touch part is updated last, after the camera binding and the gamepad checks.
            var mTouchPart = mId?.GetDevicePartByType<IMinoLixTouch>();
            mTouchPart?.Update();
        }
    }
}
