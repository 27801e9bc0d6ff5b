/*
 * Reports a press-down on its game object as ClickDown interactive data, sent through the
 * inherited callback dispatch keyed by the event's custom button. Touch presses reuse the pointer
 * path and VR trigger presses reuse the VR path, and only the VR path records which hand pressed.
 */
#region Using

using Autofac;
using MinoLix.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion //Using

// ReSharper disable once CheckNamespace
namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton = false)]
    class SRClickDownComponent : SRInteractiveComponent, ISRClickDownComponent
    {
        public SRClickDownComponent()
        {
            // Set in the constructor, so the flag already holds before any event arrives.
            IgnoreGlobalEvent = true;
        }

        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            var customEventData = eventData;
            if (customEventData == null)
            {
                Debug.Log("OnVRPointerDown eventData error");
            }
            // When no interactive object is bound, the press is logged and dropped and no callback
            // runs.
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }

            // The shared callback data from the base class is reset first, so a hand index left
            // from an earlier VR press does not carry into this pointer press, which sets none.
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.ClickDown;
            m_cCallBackInfo.m_v2ScreenPosition = eventData.position;
            m_cCallBackInfo.m_v3WorldPosition = eventData.pointerPressRaycast.worldPosition;
            CallBackInvoke(customEventData.customButton, m_cCallBackInfo);
        }

        public void OnTouchDown(SRVLCustomEventData eventData)
        {
            OnPointerDown(eventData);
        }

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
            var customEventData = eventData;
            if (customEventData == null)
            {
                Debug.Log("OnVRPointerDown eventData error");
            }
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.ClickDown;
            m_cCallBackInfo.m_v2ScreenPosition = customEventData.position;
            m_cCallBackInfo.m_v3WorldPosition = customEventData.pointerPressRaycast.worldPosition;
            // The hand index is set only on this VR path, so callbacks can tell which hand
            // pressed.
            m_cCallBackInfo.m_nVrHandIndex = customEventData.handle;
            CallBackInvoke(customEventData.customButton, m_cCallBackInfo);
        }

        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
            OnVRPointerDown(eventData);
        }
    }
}
