/*
 * Long-press agent that forwards each input event to its registered manipulators, but only to
 * those that implement the matching handler interface. Init gives each manipulator a
 * back-reference to the agent and the callback data from SRInteractiveComponent. The manipulators
 * then read intervalTime from the agent and report through its CallBackInvoke.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    [RegisterAttribute(typeof(ISRLonePress),"Agent")]
    class SRLongPressComponentAgent : BaseComponentAgent<ISRLonePressManipute>, ISRLonePress
    {
        public SRLongPressComponentAgent()
        {
            IgnoreGlobalEvent = true;
        }

        /// <summary>
        /// Seconds a touch must stay down before the touch manipulator sends LongPressNotify; the
        /// manipulator compares it against elapsed Time.realtimeSinceStartup.
        /// </summary>
        public float intervalTime = 1;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Each manipulator gets its callback data object here, and Resets and fills it before
            // every callback it sends.
            foreach (var manipulate in manipulates.Values)
            {
                manipulate.SetAgent(this);
                manipulate.m_cCallBackInfo = SRInteractiveComponent.m_cCallBackInfo;
            }
        }

        public void OnTouchDown(SRVLCustomEventData eventData)
        {
            // The interface check filters the receivers; for example, the mouse manipulator gets
            // PointerClick but never Down.
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchDownHandler)
                {
                    manipulate.Down(eventData);
                }
            }
        }

        public void OnTouchUp(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchUpHandler)
                {
                    manipulate.Up(eventData);
                }
            }
        }

        public void OnUpdate()
        {
           foreach(var manipulate in manipulates.Values)
            {
                if(manipulate is ISREventUpdateHandler)
                {
                    manipulate.Process();
                }
            }
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRTouchDragHandler)
                {
                    manipulate.Drag(eventData);
                }
            }
        }

        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            foreach (var manipulate in manipulates.Values)
            {
                if (manipulate is ISRVLPointerClickHandler)
                {
                    manipulate.PointerClick(eventData);
                }
            }
        }

        public void SetIntervalTime(float time)
        {
            // Zero or negative values are rejected with a warning, and the previous interval is
            // kept.
            if(time <= 0)
            {
                Debug.LogWarning("双击间隔不允许为负数或为0");
                return;
            }
            intervalTime = time;
        }
    }
}
