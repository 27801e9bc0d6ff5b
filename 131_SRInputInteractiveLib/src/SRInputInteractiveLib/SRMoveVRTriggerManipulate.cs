/*
 * Drives trigger-based VR dragging of the agent's object, taking the offset from the pad's own
 * position rather than a ray hit point. OnBeginDrag claims the object for the pad handle, records
 * the pad-to-object offset and raises BeginMove. OnDrag moves the object to the point rebuilt from
 * the pad's transform and adjacentRayPointOffset, less that offset, and raises Moving. OnEndDrag
 * releases the hold, stops the motor and raises EndMove with the final speed. All state sits on
 * the SRPerformanceMoveAgent given to SetAgent, which must run before Init and the events.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SRInputDeviceLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Registered against ISRMoveManipulate under the key VRTrigger.
    /// </summary>
    [RegisterAttribute(typeof(ISRMoveManipulate), "VRTrigger")]
    internal class SRMoveVRTriggerManipulate : ISRMoveManipulate, ISRVRTriggerBeginDragHandler, ISRVRTriggerDragHandler, ISRVRTriggerEndDragHandler
    {
        /// <summary>
        /// Set by SetAgent with an as-cast, so an agent of another type leaves this null and any
        /// later member that reaches Agent throws.
        /// </summary>
        public SRPerformanceMoveAgent Agent;

        /// <summary>
        /// Pad of the drag in progress; set when a drag begins and cleared at its end.
        /// </summary>
        private IMinoLixGamePad currentPad;

        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceMoveAgent;
        }

        /// <summary>
        /// One record reused by the three Raise methods; each one Resets it before filling.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>
        /// Keyed by custom button name; drag events go ahead only when the event's customButton is
        /// a key.
        /// </summary>
        public Dictionary<string, System.Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>
        /// A Rigidbody on the object selects a Rigidbody motor plus a speed calculator that OnDrag
        /// applies to each delta; otherwise a transform motor is used and no calculator is added
        /// here.
        /// </summary>
        public void Init()
        {
            if (Agent.gameobject.GetComponent<Rigidbody>() != null)
            {
                Agent.SetMotor<IRigidbodyMotor>();
                Agent.AddMotorSpeedCalculator<IRigidbodySpeedCalculator>();
            }
            else
            {
                Agent.SetMotor<ITransformMotor>();
            }

            Agent.StartUpdate();
            Agent.RefreshBounds();

            Agent._speedCom = new SRMoveSpeedTrajectory();
            Agent._speedCom.SetObject(Agent.gameobject);
        }

        /// <summary>
        /// While a drag has begun, each call copies the current mouse position into the agent.
        /// </summary>
        public void process()
        {

            if (Agent.isMouseBeginDrag)
            {
                Agent.prevMousePosition = SRInputDeviceLib.SRVLInputManager.mousePosition;

            }
        }

        /// <summary>
        /// Trigger presses need no setup on down; the offset is taken in OnBeginDrag instead.
        /// </summary>
        public void OnDown(SRVLCustomEventData eventData)
        {
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            var pointerEventData = eventData;
            if (pointerEventData == null)
            {
                return;
            }
            if (pointerEventData.handle == 0)
            {
                return;
            }
            // The drag's first collider hit is kept for its later events, so the ignore-list
            // check in OnDrag and OnEndDrag tests the same object that began the drag.
            Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
            if (Agent.GetIgnoreObjectCount() != 0)
            {
                if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                {
                    return;
                }
            }
            if (Agent.IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }

            if (dicInteractiveInfo.Count == 0)
            {
                return;
            }
            if (!dicInteractiveInfo.ContainsKey(pointerEventData.customButton))
            {
                return;
            }
            // The hold is registered before CheckObjectMutilDrag is asked; when that check returns
            // true the drag stops, with isMouseBeginDrag still false and no BeginMove raised.
            SRDragObjectInfoCenter.TryHoldGameObject(pointerEventData.handle, Agent.gameobject, Agent.isSupportMutilHandleControl);
            if (Agent.CheckObjectMutilDrag(pointerEventData.handle))
            {
                return;
            }

            var pad = SRInputDeviceLib.SRVLInputManager.GetGamePad(pointerEventData.handle);
            currentPad = pad;

            Agent.isMouseBeginDrag = true;
            if (pad != null && pad.gameobject != null)
            {

                if (Agent.EnableCtrl == true)
                {
                    if (Agent._breakMove == false)
                    {
                        if (Agent.isKeepOriginalOffset == true)
                        {
                            // Example: pad at (1,2,0) and object at (1,1,0) give (0,1,0); OnDrag
                            // subtracts it, so the object keeps one unit below the point it
                            // tracks.
                            Agent.rayPoint2ObjOffset = pad.gameobject.transform.position - Agent.gameobject.transform.position;
                        }
                    }
                }
            }

            RaiseBeginMoveCallBack(pointerEventData);

            // The speed tracker is cleared and restarted per drag and sampled once at the start
            // when _enableTimespeed is set.
            Agent._speedCom.Clear();
            Agent._speedCom.Start();
            if (Agent._enableTimespeed)
                Agent._speedCom.Update();

            Rigidbody rigidbody = Agent.gameobject.GetComponent<Rigidbody>();

        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            // Sampled before any check, so rejected events still add a speed sample.
            if (Agent._enableTimespeed)
                Agent._speedCom.Update();

            var pointerEventData = eventData;
            if (pointerEventData == null || Agent.CheckObjectMutilDrag(pointerEventData.handle))
            {
                return;
            }
            if (pointerEventData.handle == 0)
            {
                return;
            }
            if (Agent.GetIgnoreObjectCount() != 0)
            {
                if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                {
                    return;
                }
            }
            if (Agent.IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }
            if (dicInteractiveInfo.Count == 0)
            {
                return;
            }
            if (!dicInteractiveInfo.ContainsKey(pointerEventData.customButton))
            {
                return;
            }

            var pad = SRVLInputManager.GetGamePad(pointerEventData.handle);

            // Target is the rebuilt pad point less the pad-to-object offset, and the delta is
            // target minus the object's current position.
            Vector3 newPoint = pad.gameobject.transform.TransformPoint(Agent.adjacentRayPointOffset);
            Vector3 desPosition = newPoint - Agent.rayPoint2ObjOffset;

            Vector3 delta = desPosition - Agent.gameobject.transform.position;

            // Calculators reshape the delta in list order, each taking the previous one's output.
            foreach (var calculator in Agent.motorSpeedCalculatorList)
            {
                delta = calculator.Calculate(delta);
            }

            // With _breakMove set the motor is given a zero move, but Moving is still raised.
            if (Agent._breakMove)
            {
                Agent.motor.Move(Vector3.zero);
            }
            else
            {
                Agent.motor.Move(delta);

            }
            RaiseMovingCallBack(pointerEventData);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            var pointerEventData = eventData;
            // Releasing the hold and clearing the drag flags happen before the ignore, pad and
            // handle checks, so those checks can skip only the motor stop and EndMove.
            if (pointerEventData == null || Agent.CheckObjectMutilDrag(pointerEventData.handle))
            {
                return;
            }

            // Registers null for this handle in place of the object held since OnBeginDrag.
            SRDragObjectInfoCenter.TryHoldGameObject(pointerEventData.handle, null, Agent.isSupportMutilHandleControl);
            SRDragObjectInfoCenter.isMoveComActive = false;
            SetMoveComRayActive(false);

            Agent._breakMove = false;
            Agent.isMouseBeginDrag = false;
            if (Agent._enableTimespeed)
                Agent._speedCom.Update();

            // The pointer's current hit is used only when no drag collider was stored.
            if (Agent.currentDragCollider == null)
            {
                Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;

            }
            if (Agent.GetIgnoreObjectCount() != 0)
            {
                if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                {
                    return;
                }
            }
            var pad = SRInputDeviceLib.SRVLInputManager.GetGamePad(pointerEventData.handle);
            if (pad == null)
            {
                return;
            }
            if ( pointerEventData.handle == 0)
            {
                return;
            }
            if (Agent.IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }

            if (dicInteractiveInfo.Count == 0)
            {
                return;
            }
            if (!dicInteractiveInfo.ContainsKey(pointerEventData.customButton))
            {
                return;
            }
            // The tracker is ended before EndMove reads its speed and direction.
            Agent._speedCom.End();
            Agent.motor.Move(Vector3.zero);
            currentPad = null;
            RaiseEndMoveCallBack(pointerEventData);

            // With _autoReleaseCom set, the move performance is deleted from the interactive
            // object once EndMove has been raised.
            if (Agent._autoReleaseCom)
            {
                SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(Agent.IObject.gameobject);
            }




        }

        /// <summary>
        /// Writes the ray-active flag in the shared SRDragObjectInfoCenter; in this class only
        /// OnEndDrag calls it, always with false.
        /// </summary>
        void SetMoveComRayActive(bool status)
        {
            SRDragObjectInfoCenter.isMoveComRayActive = status;
        }

        /// <summary>
        /// The trigger interface handlers are empty; the work is done in OnBeginDrag, OnDrag and
        /// OnEndDrag.
        /// </summary>
        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
        }
        #region 引擎update回调

        public void OnUpdate()
        {
        }
        #endregion

        #region 回调函数逻辑

        /// <summary>
        /// BeginMove reports a zero offset, the object's position and the pad handle.
        /// </summary>
        private void RaiseBeginMoveCallBack(SRVLCustomEventData data)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.gameobject.transform.position;
            m_cCallBackInfo.m_strType = MoveType.BeginMove;
                        m_cCallBackInfo.m_nVrHandIndex = data.handle;
            Agent.CallBackInvoke(data.customButton, m_cCallBackInfo);
        }

        /// <summary>
        /// Moving reports a zero offset rather than the applied delta, along with the object's
        /// position, the handle and the tracker's speed and direction.
        /// </summary>
        private void RaiseMovingCallBack(SRVLCustomEventData data)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.gameobject.transform.position;
            m_cCallBackInfo.m_strType = MoveType.Moving;
                        m_cCallBackInfo.m_nVrHandIndex = data.handle;

            m_cCallBackInfo.MoveSpeed = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = Agent._speedCom.GetDirect();

            Agent.CallBackInvoke(data.customButton, m_cCallBackInfo);
        }



        /// <summary>
        /// EndMove carries only the type and the end speed and direction; hand index, offset and
        /// position stay as Reset left them.
        /// </summary>
        private void RaiseEndMoveCallBack(SRVLCustomEventData data)
        {
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_strType = MoveType.EndMove;
            m_cCallBackInfo.MoveSpeed = m_cCallBackInfo.MoveSpeedInDragEnd = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = m_cCallBackInfo.MoveDirectInDragEnd = Agent._speedCom.GetDirect();
            Agent.CallBackInvoke(data.customButton, m_cCallBackInfo);
        }



        #endregion


    }
}
