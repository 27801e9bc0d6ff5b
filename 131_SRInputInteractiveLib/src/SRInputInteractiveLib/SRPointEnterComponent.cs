/*
 * Reports pointer entry and exit on its game object under the single interactive type PointEnter,
 * with m_bEnter true on entry and false on exit. Touch, VR pointer and VR trigger enter and exit
 * events all reuse the two pointer handlers. Each report goes to every callback in the inherited
 * dictionary and then to the shared interactive action.
 */
#region Using

using UnityEngine;
using Autofac;
using MinoLix.VLEventSystems;

#endregion //Using

namespace SRInputInteractiveLib
{
    [RegisterAttribute(Singleton = false)]
    class SRPointEnterComponent : SRInteractiveComponent, ISRPointEnterComponent
    {
        public void OnPointerEnter(SRVLCustomEventData eventData)
        {
            // When no interactive object is bound, the event is logged and dropped and no callback
            // runs.
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PointEnter;
            // Listeners can tell entry from exit only by this flag, because both handlers report
            // the type PointEnter.
            m_cCallBackInfo.m_bEnter = true;
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;

            foreach (var info in _dicInteractiveInfo)
            {
                info.Value?.Invoke(m_cCallBackInfo);
            }

            // The shared action runs after the dictionary callbacks and receives the same data
            // object they did.
            m_InteractiveAction?.Invoke(m_cCallBackInfo);
        }
        public void OnPointerExit(SRVLCustomEventData eventData)
        {
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            m_cCallBackInfo.Reset();
            // The exit is reported under the PointEnter type too, with m_bEnter set to false on
            // the next line.
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PointEnter;
            m_cCallBackInfo.m_bEnter = false;
            m_cCallBackInfo.m_goInteractiveObj = gameobject;
            m_cCallBackInfo.m_strPath = objPath;
            m_cCallBackInfo.m_strParam = strParam;

            foreach (var info in _dicInteractiveInfo)
            {
                info.Value?.Invoke(m_cCallBackInfo);
            }

            m_InteractiveAction?.Invoke(m_cCallBackInfo);
        }

        public void OnTouchEnter(SRVLCustomEventData eventData)
        {
            OnPointerEnter(eventData);
        }

        public void OnTouchExit(SRVLCustomEventData eventData)
        {
            OnPointerExit(eventData);
        }

        public void OnVRPointerEnter(SRVLCustomEventData eventData)
        {
            OnPointerEnter(eventData);
        }

        public void OnVRPointerExit(SRVLCustomEventData eventData)
        {
            OnPointerExit(eventData);
        }

        public void OnVRTriggerPointerEnter(SRVLCustomEventData eventData)
        {
            OnPointerEnter(eventData);
        }

        public void OnVRTriggerPointerExit(SRVLCustomEventData eventData)
        {
            OnPointerExit(eventData);
        }
    }
}
