/*
 * Turns pointer, touch, VR ray and VR trigger release events on one object into ClickUp callbacks.
 * Touch release reuses the pointer path and VR trigger release reuses the VR path. Both paths
 * refill the shared m_cCallBackInfo with screen and world positions and pass it to CallBackInvoke
 * under the event's custom button. The VR path also records the hand index.
 */
namespace SRInputInteractiveLib
{
    using Autofac;

    using MinoLix.VLEventSystems;
    using SRInputPerformanceLib;

    using UnityEngine;
    using UnityEngine.EventSystems;

    [RegisterAttribute(Singleton = false)]
    class SRClickUpComponent : SRInteractiveComponent, ISRClickUpComponent, ISRPerformance, ISRVLPointerUpHandler, ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVRPointerUpHandler, ISRVRRayEventSystemHandler, ISRTouchUpHandler, ISRTouchEventSystemHandler, ISRVRTriggerPointerUpHandler, ISRVRTriggerEventSystemHandler
    {
        public SRClickUpComponent()
        {
            IgnoreGlobalEvent = true;
        }

        #region LateInit


        public void OnPointerUp(SRVLCustomEventData eventData)
        {
            var data = eventData;
            if (data == null)
            {
                Debug.Log("OnVRPointerUp eventData error");
            }
            // Without an interactive object there is nothing to report, so the release is dropped
            // before the shared callback info is touched.
            if (IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }
            // Reset before filling, so any field this path does not set, such as the hand index,
            // comes from Reset rather than from the previous event.
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.ClickUp;
            m_cCallBackInfo.m_v2ScreenPosition = eventData.position;
            // The world position is taken from the raycast made when the pointer was pressed, not
            // from where it was released.
            m_cCallBackInfo.m_v3WorldPosition = eventData.pointerPressRaycast.worldPosition;
            CallBackInvoke(data.customButton, m_cCallBackInfo);
        }

        public void OnTouchUp(SRVLCustomEventData eventData)
        {
            this.OnPointerUp(eventData);
        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
            var data = eventData;
            if (data == null)
            {
                Debug.Log("OnVRPointerUp eventData error");
            }
            if (IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.ClickUp;
            m_cCallBackInfo.m_v2ScreenPosition = data.position;
            m_cCallBackInfo.m_v3WorldPosition = data.pointerPressRaycast.worldPosition;
            // Only the VR path records which hand released, so callbacks can tell controllers
            // apart.
            m_cCallBackInfo.m_nVrHandIndex = data.handle;
            CallBackInvoke(data.customButton, m_cCallBackInfo);


        }


        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
            this.OnVRPointerUp(eventData);
        }
        #endregion
    }
}
