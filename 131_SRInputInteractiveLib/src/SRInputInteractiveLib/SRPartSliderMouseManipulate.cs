/*
 * Moves a part along one local axis while the mouse drags it, keeps it between the agent's min and
 * max slide positions, and reports begin, update and end through the agent's callback. OnBeginDrag
 * asks SRDragObjectInfoCenter to hold the part for the event's handle, sends SliderBegin, then
 * stores a drag plane and the first plane hit on the agent. OnDrag casts the screen point onto
 * that plane each frame, moves the part by the step since the last hit and sends progress.
 * OnEndDrag drops the hold. All drag state lives on the agent, so SetAgent must come first, and
 * OnDrag does nothing until a begin has set m_bCanDrag.
 */
namespace SRInputInteractiveLib
{
    using Autofac;
    using MinoLix.VLEventSystems;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;

    [RegisterAttribute(typeof(ISRPartSliderManipute), "Mouse")]
    internal class SRPartSliderMouseManipulate : ISRPartSliderManipute, ISRBaseManipulate, ISRVLBeginDragHandler, ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVLDragHandler, ISRVLEndDragHandler
    {
        /// <summary>
        /// Every handler reads and writes drag state on this agent (plane, previouPos, m_bCanDrag,
        /// CurLocalPos), so it must be set before any event arrives.
        /// </summary>
        public SRInputPerformanceLib.SRPerformancePartSliderAgent Agent;
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }
        public SRInteractiveData m_cCallBackInfo { get; set; }

        public void SetAgent(SRInputPerformanceLib.ISRPerformance agent)
        {
            // The as cast leaves Agent null for any other ISRPerformance, and the next event would
            // then throw a NullReferenceException.
            Agent = agent as SRInputPerformanceLib.SRPerformancePartSliderAgent;
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null) return;
            // The snapshot is taken before any check, so it is refreshed even when the begin is
            // rejected; OnDrag restores the two off-axis coordinates from it.
            Agent.CurLocalPos = Agent.OrgLocalPos = Agent.gameobject.transform.localPosition;
            if (Agent.IObject ==null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, Agent.gameobject, Agent.isSupportMutilHandleControl);
            // The hold is requested first and then checked: if the handle still holds nothing, the
            // whole begin is skipped.
            if (CheckObjectMutilDrag(eventData.handle) == false)
            {
                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;

                m_cCallBackInfo.m_bFocus = true;
                m_cCallBackInfo.m_strType = "SliderBegin";

                // Both returns come before the plane is built and m_bCanDrag is set, so a button
                // with no registered callback never starts a drag.
                if (dicInteractiveInfo.Count <= 0) return;
                if (!dicInteractiveInfo.ContainsKey(eventData.customButton)) return;
                if (dicInteractiveInfo.Count > 0)
                {
                    // Progress from 0 to 1 when min is below max: the clamped axis coordinate is
                    // measured from min over the full range. For example, min 0, max 0.5 and local
                    // 0.2 give 0.4.
                    m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(Agent.axisIndex, Agent.CurLocalPos) - Agent.m_fMinSlidePosition) / Mathf.Abs(Agent.m_fMaxSlidePosition - Agent.m_fMinSlidePosition);
                    Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
                }
                Vector3 vector = Agent.dirVector[(int)Agent.axisIndex];
                Agent.plane=new Plane(vector, Agent.gameobject.transform.position);
                float viewAngle = Vector3.Angle(Agent.camera.transform.forward, vector);
                // Between 70 and 110 degrees the camera sees the first plane almost edge-on, so
                // the entry three places later is used instead; dirVector needs at least axisIndex
                // + 4 entries.
                if (70f < viewAngle && viewAngle < 110f)
                {
                    Agent.plane = new Plane(Agent.dirVector[(int)Agent.axisIndex + 3], Agent.gameobject.transform.position);
                }
                Agent.lastPos=eventData.pointerCurrentRaycast.worldPosition;
                Ray ray = RectTransformUtility.ScreenPointToRay(Agent.camera, eventData.position);
                float enter;
                // If the ray misses the plane because it is parallel or the hit is behind the
                // camera, m_bCanDrag stays unset. SliderBegin has already been sent and the hold
                // stays.
                if (!Agent.plane.Raycast(ray, out enter)) return;
                Agent.previouPos=ray.GetPoint(enter);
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
            if (!Agent.m_bCanDrag) return;
            Vector3 b = Vector2.zero;
            Ray ray = RectTransformUtility.ScreenPointToRay(Agent.camera, eventData.position);
            float enter;
            if (!Agent.plane.Raycast(ray, out enter)) return;
            b = ray.GetPoint(enter);
            // Unity's Vector3 equality is approximate, so a hit on the part's own pivot gives no
            // update.
            if (b == Agent.gameobject.transform.position) return;
            Agent.offset = b - Agent.previouPos;
            Agent.previouPos = b;
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_v3Offset = Agent.offset;
            m_cCallBackInfo.m_v3WorldPosition = b;
            m_cCallBackInfo.m_strType = "SliderUpdate";
            if (Agent.EnableCtrl)
            {
                // The full 3D step is applied in world space first. The next line then puts the
                // part back on its axis: the axis value is clamped and the other two come from
                // CurLocalPos. For example, axis X, CurLocalPos (0.1, 2, 3), moved local (0.7,
                // 2.05, 3.1) and range 0..0.5 give (0.5, 2, 3).
                Agent.gameobject.transform.position = Agent.gameobject.transform.position + Agent.offset;

                Agent.gameobject.transform.localPosition = GetLocalVector(Agent.axisIndex, Agent.CurLocalPos);
            }
            // This runs even when EnableCtrl is off; the part is then unmoved while the offset and
            // world position still follow the pointer.
            m_cCallBackInfo.m_fProcess = Mathf.Abs(GetLocalPoint(Agent.axisIndex, Agent.CurLocalPos) - Agent.m_fMinSlidePosition) / Mathf.Abs(Agent.m_fMaxSlidePosition - Agent.m_fMinSlidePosition);
            Agent.m_fPosition = GetSliderPosition(Agent.axisIndex, Agent.gameobject.transform.localPosition);

            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || CheckObjectMutilDrag(eventData.handle)) return;
            // The hold is released and m_bCanDrag cleared before the IObject check, so every
            // accepted end stops the drag.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, Agent.isSupportMutilHandleControl);
            Agent.m_bCanDrag = false;
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.PartSlider;
            m_cCallBackInfo.m_strType = "SliderEnd";
            // The end info is not reset, so the offset and progress of the last update are sent
            // again. Focus is false when the pointer is over nothing.
            m_cCallBackInfo.m_bFocus = eventData.pointerEnter != null && eventData.pointerEnter.checkBoxObject(Agent.gameobject);
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        /// <summary>
        /// Returns true when the handle holds no object, which means the event is to be ignored.
        /// </summary>
        public bool CheckObjectMutilDrag(int handelIndex = -1)
        {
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
        /// Inside the work range the value falls from 1 at the work minimum, and reaches 0 at the
        /// work maximum when m_fSlideWorkLength equals that span. For example, range 0..0.4 and pos
        /// 0.1 give 1 - 0.25 = 0.75. Past the maximum the result is 0 up to
        /// m_fMaxWorkSlidePosition2 and -1 beyond it. Below the minimum it is 1 down to
        /// m_fMinWorkSlidePosition2 and -1 beneath it.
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

        public void process()
        {

        }


        /// <summary>
        /// Clamps x alone to the slide range and writes it back. Overshooting by more than 0.02
        /// also sets _handOutOfRange: with max 0.5, an x of 0.53 sets it and 0.51 does not. The
        /// flag is never cleared here.
        /// </summary>
        void CheckPosition(Vector3 pos)
        {
            if (pos.x > Agent.m_fMaxSlidePosition)
            {
                if (pos.x > Agent.m_fMaxSlidePosition + 0.02f)
                {
                    Agent._handOutOfRange = true;
                }
                pos.x = Agent.m_fMaxSlidePosition;
            }
            else if (pos.x < Agent.m_fMinSlidePosition)
            {
                if (pos.x < Agent.m_fMinSlidePosition - 0.02f)
                {
                    Agent._handOutOfRange = true;
                }
                pos.x = Agent.m_fMinSlidePosition;
            }
            Agent.gameobject.transform.localPosition = pos;
        }

        /// <summary>
        /// Always writes the local x coordinate, whatever axisIndex is, and keeps y and z.
        /// </summary>
        void SetSliderPosition(double positionX)
        {
            Vector3 c = Agent.gameobject.transform.localPosition;

            if (positionX > Agent.m_fMaxSlidePosition)
            {
                positionX = Agent.m_fMaxSlidePosition;
            }
            else if (positionX < Agent.m_fMinSlidePosition)
            {
                positionX = Agent.m_fMinSlidePosition;
            }
            Vector3 d = new Vector3((float)positionX, c.y, c.z);
            Agent.gameobject.transform.localPosition = d;
        }
        void OnApplicationFocus(bool focus)
        {
            // Losing focus clears m_bCanDrag, so OnDrag does nothing until the next begin; the
            // handle's hold is not released.
            if (!focus)
            {
                Agent.m_bCanDrag = false;
            }
        }
    }
}
