/*
 * Turns the key codes reported by SRVLInputManager into global key-down and key-up events on each
 * Process call. A single event data object is created lazily and reused, and it carries a counter
 * of the calls that had key codes to check. Pointer queries report false, and the trigger
 * callbacks only log an error.
 */
using UnityEngine;
using MinoLix.InputModule;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using UnityEngine.EventSystems;
using Autofac;

namespace MinoLix.InputModule
{
    [RegisterAttribute(typeof(ISRBaseInputModule), InputModuleType.Common)]
    public class SRCommonInputModule : ISRBaseInputModule
    {
        VLKeyCode[] keycodeArray = new VLKeyCode[] { };
        string prevDeviceName = "";
        SRVLCustomEventData buttonData;
        /// <summary>
        /// Counts only Process calls that found a non-empty key code list, not every call.
        /// </summary>
        protected int eventFrameCount = 0;

        public SRCommonInputModule() { }

        public int PointerOverLayers
        {
            get;
            set;
        }

        public bool prerequisite
        {
            get
            {
                return true;
            }
        }

        public InputModuleType type
        {
            get
            {
                return InputModuleType.Common;
            }
        }

        public void init()
        {
        }

        public void OnTriggerEnter(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerEnter方法");
        }

        public void OnTriggerExit(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerExit方法");
        }

        public void Process()
        {
            ProcesKeyEvent();
        }

        public void Reset()
        {
        }

        public bool isActive(int handle, bool status)
        {
            return false;
        }

        void ProcesKeyEvent()
        {
            // The key code list is fetched fresh on every call, so an empty result skips the whole
            // dispatch, including the counter.
            keycodeArray = SRVLInputManager.GetVLKeyCode();
            if (keycodeArray.Length == 0)
                return;
            if (buttonData == null)
            {
                // Bound to whatever EventSystem is current on the first non-empty call; later
                // events reuse this same object.
                buttonData = new SRVLCustomEventData(EventSystem.current);
            }
            eventFrameCount++;
            buttonData.eventFrameCount = eventFrameCount;
            VLKeyCode keyCode;
            if (SRVLInputManager.GetKeysDown(keycodeArray, out keyCode, -1))
            {
                buttonData.keyCode = keyCode;
                SRGlobalExecuteEvents.Execute<ISRVLKeyDownHandler>(SRGlobalExecuteEvents.KeyDown, buttonData);
            }
            // Down and up are checked independently, so one call can raise both events, with
            // keyCode overwritten before the key-up dispatch.
            if (SRVLInputManager.GetKeysUp(keycodeArray, out keyCode, -1))
            {
                buttonData.keyCode = keyCode;
                SRGlobalExecuteEvents.Execute<ISRVLKeyUpHandler>(SRGlobalExecuteEvents.KeyUp, buttonData);
            }
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        public void SetDeBugMode(bool isDebug)
        {
        }

        public void OnTriggerStay(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerStay方法");
        }
    }
}
