/*
 * Moves a part along one local axis while a touch drags it, keeping it inside the agent's slide
 * range and sending SliderBegin, SliderUpdate and SliderEnd through the agent's callback. The drag
 * runs through OnBeginDrag, OnDrag and OnEndDrag; the touch-specific handlers have empty bodies. A
 * begin holds the part for the event's handle, builds a drag plane and stores the first hit point
 * on the agent. Each drag then casts the touch point onto that plane and applies the step since
 * the previous hit. State is shared only through the agent, so SetAgent has to run before any
 * event.
 */
namespace SRInputInteractiveLib
{
    using Autofac;
    using MinoLix.VLEventSystems;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    [RegisterAttribute(typeof(ISRPartSliderManipute), "Touch")]
    internal class SRPartSliderTouchManipulate : ISRPartSliderManipute, ISRBaseManipulate, ISRTouchBeginDragHandler, ISRTouchEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRGlobalEventSystemHandler, ISRTouchDragHandler, ISRTouchEndDragHandler
    {
        public SRInputPerformanceLib.SRPerformancePartSliderAgent Agent;
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        public SRInteractiveData m_cCallBackInfo { get; set; }

        public void SetAgent(SRInputPerformanceLib.ISRPerformance agent)
        {
            // Any agent that is not a part slider agent becomes null here, and the handlers would
            // then fail on first use.
            Agent = agent as SRInputPerformanceLib.SRPerformancePartSliderAgent;
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null) return;
            // Taken before the IObject and hold checks, so even a rejected begin overwrites both
            // stored positions.
            Agent.CurLocalPos = Agent.OrgLocalPos = Agent.gameobject.transform.localPosition;
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            // The begin goes on only if this handle now holds an object; otherwise OnDrag and
            // OnEndDrag also ignore the handle.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, Agent.gameobject, Agent.isSupportMutilHandleControl);
            if (CheckObjectMutilDrag(eventData.handle) == false)
            {
                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;

                m_cCallBackInfo.m_bFocus = true;
                m_cCallBackInfo.m_strType = "SliderBegin";

                // Leaving here skips the plane setup, so no drag starts for a button that has no
                // entry in dicInteractiveInfo.
                if (dicInteractiveInfo.Count <= 0) return;
                if (!dicInteractiveInfo.ContainsKey(eventData.customButton)) return;
                if (dicInteractiveInfo.Count > 0)
                {
                    // For example, min 1, max 3 and a local axis value of 4 clamp to 3, giving |3
                    // - 1| / |3 - 1| = 1; equal min and max would divide by zero.
                    m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(Agent.axisIndex, Agent.CurLocalPos) - Agent.m_fMinSlidePosition) / Mathf.Abs(Agent.m_fMaxSlidePosition - Agent.m_fMinSlidePosition);
                    Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
                }
                Vector3 vector = Agent.dirVector[(int)Agent.axisIndex];
                Agent.plane = new Plane(vector, Agent.gameobject.transform.position);
                float viewAngle = Vector3.Angle(Agent.camera.transform.forward, vector);
                // Near 90 degrees the camera looks along the first plane, so an alternate normal
                // three entries further on is taken.
                if (70f < viewAngle && viewAngle < 110f)
                {
                    Agent.plane = new Plane(Agent.dirVector[(int)Agent.axisIndex + 3], Agent.gameobject.transform.position);
                }
                Agent.lastPos = eventData.pointerCurrentRaycast.worldPosition;
                Ray ray = RectTransformUtility.ScreenPointToRay(Agent.camera, eventData.position);
                float enter;
                // A miss leaves m_bCanDrag false, although the object stays held and SliderBegin
                // was already sent.
                if (!Agent.plane.Raycast(ray, out enter)) return;
                Agent.previouPos = ray.GetPoint(enter);
                Agent.m_bCanDrag = true;
            }
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || CheckObjectMutilDrag(eventData.handle)) return;
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            // A begin that never reached its plane hit leaves this false, so drags for it are
            // dropped.
            if (!Agent.m_bCanDrag) return;
            Vector3 b = Vector2.zero;
            Ray ray = RectTransformUtility.ScreenPointToRay(Agent.camera, eventData.position);
            float enter;
            if (!Agent.plane.Raycast(ray, out enter)) return;
            b = ray.GetPoint(enter);
            if (b == Agent.gameobject.transform.position) return;
            // The offset is measured from the previous hit, not from the begin, so each update
            // moves only its own step; hits at x 2.00 and 2.04 give 0.04.
            Agent.offset = b - Agent.previouPos;
            Agent.previouPos = b;
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_v3Offset = Agent.offset;
            m_cCallBackInfo.m_v3WorldPosition = b;
            m_cCallBackInfo.m_strType = "SliderUpdate";
            if (Agent.EnableCtrl)
            {
                // The world move can shift all three coordinates; the next assignment keeps only
                // the clamped axis value and restores the other two from the begin snapshot.
                Agent.gameobject.transform.position = Agent.gameobject.transform.position + Agent.offset;

                Agent.gameobject.transform.localPosition = GetLocalVector(Agent.axisIndex, Agent.CurLocalPos);
            }
            // Progress reads the transform after the move, so it follows the clamped position;
            // with EnableCtrl off it stays at the begin value.
            m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(Agent.axisIndex, Agent.CurLocalPos) - Agent.m_fMinSlidePosition) / Mathf.Abs(Agent.m_fMaxSlidePosition - Agent.m_fMinSlidePosition);
            Agent.m_fPosition = GetSliderPosition(Agent.axisIndex, Agent.gameobject.transform.localPosition);

            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || CheckObjectMutilDrag(eventData.handle)) return;
            // The hold is released before the IObject check, and the info is not reset, so the
            // last update's offset and progress go out with SliderEnd.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, Agent.isSupportMutilHandleControl);
            Agent.m_bCanDrag = false;
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_strType = "SliderEnd";
            m_cCallBackInfo.m_bFocus = eventData.pointerEnter != null && eventData.pointerEnter.checkBoxObject(Agent.gameobject);
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {

        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {

        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {

        }

        public void process()
        {

        }

        public bool CheckObjectMutilDrag(int handelIndex = -1)
        {
            // True means this handle holds nothing and the caller must ignore the event.
            return !SRDragObjectInfoCenter.IsHandleHoldObject(handelIndex);
        }

        private float GetSliderPosition(SliderType index, Vector3 pos)
        {
            switch (index)
            {
                case SliderType.X:
                    return GetSliderDistance(pos.x);
                case SliderType.Y:
                    return GetSliderDistance(pos.y);
                case SliderType.Z:
                    return GetSliderDistance(pos.z);
            }
            return 0;
        }

        /// <summary>
        /// The result comes from the transform's live local position, clamped; the vector argument
        /// is a copy and is not read.
        /// </summary>
        private float GetLocalPoint(SliderType index, Vector3 position)
        {
            switch (index)
            {
                case SliderType.X:
                    return position.x = Mathf.Clamp(Agent.gameobject.transform.localPosition.x, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition);
                case SliderType.Y:
                    return position.y = Mathf.Clamp(Agent.gameobject.transform.localPosition.y, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition);
                case SliderType.Z:
                    return position.z = Mathf.Clamp(Agent.gameobject.transform.localPosition.z, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition);
            }
            return 0;
        }

        /// <summary>
        /// A SliderType outside X, Y and Z returns Vector3.zero, which would place the part at its
        /// parent's origin.
        /// </summary>
        private Vector3 GetLocalVector(SliderType index, Vector3 position)
        {
            switch (index)
            {
                case SliderType.X:
                    return new Vector3(Mathf.Clamp(Agent.gameobject.transform.localPosition.x, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition), position.y, position.z);
                case SliderType.Y:
                    float y = Mathf.Clamp(Agent.gameobject.transform.localPosition.y, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition);
                    return new Vector3(position.x, y, position.z);
                case SliderType.Z:
                    float z = Mathf.Clamp(Agent.gameobject.transform.localPosition.z, Agent.m_fMinSlidePosition, Agent.m_fMaxSlidePosition);
                    return new Vector3(position.x, position.y, z);
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Inside the work range the mapping is linear, 1 at the minimum; for example, work min 0,
        /// length 0.4 and pos 0.3 give 0.25. Outside the range the result is a flag: 0 or 1 just
        /// past either end, and -1 beyond the second limits.
        /// </summary>
        private float GetSliderDistance(float pos)
        {
            if (pos <= Agent.m_fMaxWorkSlidePosition && pos >= Agent.m_fMinWorkSlidePosition)
            {
                float distance = (pos - Agent.m_fMinWorkSlidePosition) / Agent.m_fSlideWorkLength;
                return 1 - distance;
            }
            if (pos > Agent.m_fMaxWorkSlidePosition)
            {
                if (pos > Agent.m_fMaxWorkSlidePosition2)
                {
                    return -1;
                }
                return 0;
            }
            if (pos < Agent.m_fMinWorkSlidePosition2)
            {
                return -1;
            }
            return 1;
        }
    }
}
