/*
 * Drives ray-based VR dragging of the agent's game object. OnDown records where the pad's ray hit,
 * both relative to the object and in the pad's local space. OnBeginDrag claims the object for the
 * pad handle and raises BeginMove, OnDrag moves the object so that recorded hit point follows the
 * pad, and OnEndDrag releases the hold, zeroes the offsets and raises EndMove with the final
 * speed. All drag state sits on the SRPerformanceMoveAgent given to SetAgent, which must run
 * before Init and before any event reaches Agent. Init picks the motor and builds the speed
 * tracker that the drag events sample.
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
    /// Registered against ISRMoveManipulate under the key VRRay.
    /// </summary>
    [RegisterAttribute(typeof(ISRMoveManipulate), "VRRay")]
    internal class SRMoveVRRayManipulate : ISRMoveManipulate, ISRVRBeginDragHandler, ISRVRDragHandler
        , ISRVREndDragHandler, ISRVRPointerDownHandler
    {
        /// <summary>
        /// Set by SetAgent with an as-cast, so an agent of another type leaves this null and any
        /// later member that reaches Agent throws.
        /// </summary>
        public SRPerformanceMoveAgent Agent;

        /// <summary>
        /// Pad of the drag in progress; set when a drag begins and cleared at its end.
        /// </summary>
        SRInputDeviceLib.IMinoLixGamePad currentPad;

        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceMoveAgent;
        }

        /// <summary>
        /// One record reused for every callback this class raises; it is Reset before each fill.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>
        /// Keyed by custom button name: drag events go ahead only when the event's customButton is
        /// a key, though the callbacks themselves are invoked through Agent.CallBackInvoke.
        /// </summary>
        public Dictionary<string, System.Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>
        /// With a Rigidbody on the object, moves go through a Rigidbody motor and a speed
        /// calculator is added that OnDrag runs over each delta; without one, a transform motor is
        /// used and no calculator is added here.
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
        /// Captures the two offsets OnDrag needs from the raycaster's HitPoints[1], only when the
        /// pad has a game object, control is enabled and movement is not broken.
        /// </summary>
        public void OnDown(SRVLCustomEventData eventData)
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
            if (Agent.IObject == null)
            {
                UnityEngine.Debug.Log("SRInteractiveObject is null");
                return;
            }

            var pad = SRInputDeviceLib.SRVLInputManager.GetGamePad(pointerEventData.handle);
            if (pad != null)
            {
                if (pad.gameobject != null)
                {
                    if (Agent.EnableCtrl == true)
                    {
                        if (Agent._breakMove == false)
                        {
                            // for rayctrl
                            if (Agent.isKeepOriginalOffset == true)
                            {
                                // Example: a hit at (2,1,5) on an object at (2,0,5) gives (0,1,0),
                                // so during the drag the object stays one unit below the hit
                                // point, keeping the spot where it was grabbed.
                                Agent.rayPoint2ObjOffset = pad.Raycaster().HitPoints[1] - Agent.gameobject.transform.position;
                            }
                            // Stored in the pad's local space so OnDrag can find where that point
                            // lies after the pad moves or turns.
                            Agent.adjacentRayPointOffset = pad.gameobject.transform.InverseTransformPoint(pad.Raycaster().HitPoints[1]);
                        }
                    }
                }
            }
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
            // The collider hit at drag start is kept on the agent and is what OnDrag and OnEndDrag
            // test against the ignore list.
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
            // true the drag stops here, so isMouseBeginDrag stays false and no BeginMove is
            // raised.
            SRDragObjectInfoCenter.TryHoldGameObject(pointerEventData.handle, Agent.gameobject,Agent.isSupportMutilHandleControl);
            if (Agent.CheckObjectMutilDrag(pointerEventData.handle))
                return;
            var pad = SRInputDeviceLib.SRVLInputManager.GetGamePad(pointerEventData.handle);
            currentPad = pad;
            Agent.isMouseBeginDrag = true;
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            // BeginMove reports a zero offset and the object's position at the start of the drag.
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.gameobject.transform.position;
            m_cCallBackInfo.m_strType = MoveType.BeginMove;
            m_cCallBackInfo.m_nVrHandIndex = pointerEventData.handle;
            Agent.CallBackInvoke(pointerEventData.customButton, m_cCallBackInfo);
            
            // The speed tracker is cleared and restarted for each drag, and sampled once at the
            // start when _enableTimespeed is set.
            Agent._speedCom.Clear();
            Agent._speedCom.Start();
            if (Agent._enableTimespeed)
                Agent._speedCom.Update();
            Rigidbody rigidbody = Agent.gameobject.GetComponent<Rigidbody>();
        }


        public void OnDrag(SRVLCustomEventData eventData)
        {
            // Speed is sampled before any check, so events rejected below still add a sample.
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

            // The grab point is rebuilt from the pad's current pose and the object-to-hit offset
            // is subtracted to get the target; the delta is target minus current position.
            // Example: the local point maps to (3,1,5), offset (0,1,0), target (3,0,5), object at
            // (2,0,5), delta (1,0,0).
            Vector3 newPoint = pad.gameobject.transform.TransformPoint(Agent.adjacentRayPointOffset);
            Vector3 desPosition = newPoint - Agent.rayPoint2ObjOffset;

            Vector3 delta = desPosition - Agent.gameobject.transform.position;

            // Calculators reshape the delta in list order, each one taking the previous one's
            // output.
            foreach (var calculator in Agent.motorSpeedCalculatorList)
            {
                delta = calculator.Calculate(delta);
            }

            // With _breakMove set the motor is given a zero move, yet the Moving callback below
            // still reports the computed delta as its offset.
            if (Agent._breakMove)
            {
                Agent.motor.Move(Vector3.zero);
            }
            else
            {
                Agent.motor.Move(delta);

            }

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_v3Offset = delta;
            m_cCallBackInfo.m_v3WorldPosition = Agent.gameobject.transform.position;
            m_cCallBackInfo.m_strType = MoveType.Moving;
            m_cCallBackInfo.m_nVrHandIndex = pointerEventData.handle;

            // Speed and direction come from the tracker, which was sampled at the top of this
            // method when timed speed is on.
            m_cCallBackInfo.MoveSpeed = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = Agent._speedCom.GetDirect();

            Agent.CallBackInvoke(pointerEventData.customButton, m_cCallBackInfo);
        }


        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            var pointerEventData = eventData;
            // The release steps below come before the ignore, pad and handle checks, so a drag
            // that ends on an ignored collider or with no pad still drops the hold and clears the
            // offsets, skipping only the motor stop and callback.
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
            Agent.originalOffset = Vector3.zero;
            Agent.rayPoint2ObjOffset = Vector3.zero;
            Agent.adjacentRayPointOffset = Vector3.zero;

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
            if (pointerEventData.handle == 0)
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

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_strType = MoveType.EndMove;
            m_cCallBackInfo.m_nVrHandIndex = pointerEventData.handle;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.gameobject.transform.position;
            // End speed and direction are written to both the live and the InDragEnd fields, and
            // read before End is called on the tracker.
            m_cCallBackInfo.MoveSpeed = m_cCallBackInfo.MoveSpeedInDragEnd = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = m_cCallBackInfo.MoveDirectInDragEnd = Agent._speedCom.GetDirect();
            Agent._speedCom.End();
            // A final zero move is sent to the motor before EndMove is raised.
            Agent.motor.Move(Vector3.zero);
            currentPad = null;
            Agent.CallBackInvoke(pointerEventData.customButton, m_cCallBackInfo);

            // With _autoReleaseCom set, the move performance is deleted from the interactive
            // object, after EndMove has been raised.
            if (Agent._autoReleaseCom)
                SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(Agent.IObject.gameobject);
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
        /// The VR interface handlers here are empty; the drag work is done in OnBeginDrag, OnDrag
        /// and OnEndDrag.
        /// </summary>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
        }
        #region 引擎update回调

        /// <summary>
        /// Empty engine update hook.
        /// </summary>
        public void OnUpdate()
        {
        }
        #endregion

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
        }
    }
}
