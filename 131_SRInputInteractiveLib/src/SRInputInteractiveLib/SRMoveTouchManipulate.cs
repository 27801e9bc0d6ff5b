/*
 * Moves a scene object under touch-registered input by projecting the pointer onto a plane,
 * correcting the displacement through a chain of speed calculators, and driving a motor. Init must
 * run first, because it chooses the motor and calculators and creates the _speedCom trajectory
 * used by every drag phase. OnBeginDrag stores the button and collider and sets bBeginMove. OnDrag
 * and OnEndDrag act only while that flag holds and the button matches. Every phase reuses
 * m_cCallBackInfo and Agent.param to report BeginMove, Moving or EndMove through
 * Agent.CallBackInvoke, and the drag logic sits in OnBeginDrag, OnDrag and OnEndDrag rather than
 * in the empty touch handler methods.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Registered under the key "Touch", beside the "Mouse" implementation of the same interface.
    /// </summary>
    [RegisterAttribute(typeof(ISRMoveManipulate), "Touch")]
    internal class SRMoveTouchManipulate : ISRMoveManipulate, ISRTouchBeginDragHandler, ISRTouchDragHandler, ISRTouchEndDragHandler, ISREventUpdateHandler
    {
        /// <summary>
        /// Shared drag state. SetAgent's `as` cast leaves this null for any other agent type, and
        /// the handlers then throw.
        /// </summary>
        public SRPerformanceMoveAgent Agent;

        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceMoveAgent;
        }

        /// <summary>
        /// The same instance is Reset and refilled for every phase, so listeners must copy what
        /// they need before the next event.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>
        /// Button names that may start a drag; a missing key or an empty dictionary blocks the
        /// drag.
        /// </summary>
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>
        /// A Rigidbody selects the rigidbody motor with climb and rigidbody calculators. Otherwise
        /// the transform motor gets climb and limit-area calculators. StartUpdate runs first.
        /// </summary>
        public void Init()
        {
            Agent.StartUpdate();

            if (Agent.gameobject.GetComponent<Rigidbody>() != null)
            {
                Agent.SetMotor<IRigidbodyMotor>();
                Agent.AddMotorSpeedCalculator<IClimbSpeedCalculator>();
                Agent.AddMotorSpeedCalculator<IRigidbodySpeedCalculator>();
            }
            else
            {
                Agent.SetMotor<ITransformMotor>();
                Agent.AddMotorSpeedCalculator<IClimbSpeedCalculator>();
                Agent.AddMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            }
            if (Agent._bdetectBounds)
            {
                Agent.RefreshBounds();
            }

            // OnBeginDrag only clears and restarts this trajectory, so it must exist before the
            // first drag.
            Agent._speedCom = new SRMoveSpeedTrajectory();
            Agent._speedCom.SetObject(Agent.gameobject);
        }

        /// <summary>
        /// Updates all calculators on each call. During a drag it calls motor.Update only when
        /// SRVLInputManager.mousePosition is unchanged since the last call. It reads the mouse
        /// position here as well, and stores it after comparing.
        /// </summary>
        public void process()
        {
            foreach (var mgr in Agent.motorSpeedCalculatorList)
            {
                mgr.Update();
            }

            if (Agent.isMouseBeginDrag)
            {
                if (SRVLInputManager.mousePosition == Agent.prevMousePosition)
                    Agent.motor.Update();
                Agent.prevMousePosition = SRVLInputManager.mousePosition;
            }
        }

        /// <summary>
        /// Saves the horizontal grab offset from pivot to hit point. Example: hit (3,2,1) with the
        /// object at (1,0,0) gives (2,0,1) once y is zeroed.
        /// </summary>
        public void OnDown(SRVLCustomEventData eventData)
        {
            if (Agent.isKeepOriginalOffset)
            {
                Agent.originalOffset = eventData.pointerCurrentRaycast.worldPosition - Agent.gameobject.transform.position;
                Agent.originalOffset.y = 0;
            }
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // The empty-dictionary check runs before the null check, and either one returns before
            // any drag state is set.
            if (dicInteractiveInfo.Count == 0)
            {
                return;
            }
            if (eventData == null
                || (dicInteractiveInfo.ContainsKey(eventData.customButton) == false))
            {
                return;
            }

            // The button and drag flag are written before the ignore and IObject checks, so they
            // remain set if those checks return.
            Agent._customAxisButton = eventData.customButton;
            Agent.isMouseBeginDrag = true;

            // The collider hit when the drag begins. Ignore checks in its drag and end events test
            // this same object.
            Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;

            if (Agent.GetIgnoreObjectCount() != 0 && Agent.GetIgnoreObject(Agent.currentDragCollider))
            {
                return;
            }

            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            // Held until OnEndDrag sets it to null.
            Agent.MoveTran = Agent.gameobject.transform;

            // Bounds are refreshed before the prison refresh, which is centred at boundsOffset
            // plus the object's position and sized by detectBounds.
            if (Agent._bdetectBounds)
            {
                Agent.RefreshBounds();
            }

            Agent.GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>()?.RefreshLimitArea();
            Agent.GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>()?.RefreshCenterPrison(Agent.boundsOffset + Agent.gameobject.transform.position, Agent.detectBounds.size);

            m_cCallBackInfo.Reset();

            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.MoveTran.position;
            m_cCallBackInfo.m_strType = MoveType.BeginMove;

            IPrisonMotorSpeedCalculator prison = Agent.GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
            // Agent.param is cleared first, so the prison fields are defaults unless a prison
            // calculator exists.
            Agent.param.Clear();
            if (prison != null)
            {
                Agent.param.isMouseEnterPrison = prison.isMouseEnterPrison;
                Agent.param.fleeDir = prison.fleeDir;
                Agent.param.isEnterPrison = prison.isEnterPrison;
            }
            m_cCallBackInfo.m_interactiveDataParam = Agent.param;

            // The listener is called before bBeginMove becomes true.
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);

            Agent.bBeginMove = true;
            // The trajectory restarts so that earlier drag samples do not affect this drag's
            // speed.
            Agent._speedCom.Clear();
            Agent._speedCom.Start();

            if (Agent._enableTimespeed)
            {
                Agent._speedCom.Update();
            }
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            if (!Agent.bBeginMove)
            {
                return;
            }
            if (eventData == null
                || Agent._customAxisButton != eventData.customButton)
            {
                return;
            }

            // The sample is taken before the ignore check, so ignored drags still feed the
            // trajectory.
            if (Agent._enableTimespeed)
            {
                Agent._speedCom.Update();
            }

            if (Agent.GetIgnoreObjectCount() != 0 && Agent.GetIgnoreObject(Agent.currentDragCollider))
            {
                return;
            }

            // 获取当前主摄像机对象
            if (SRVLInputManager.deviceMainInput.CameraComponent == null)
            {
                return;
            }

            SRDragObjectInfoCenter.isMoveComActive = true;

            // Only DragOrTouch objects turn the ray flag on.
            SetMoveComRayActive(Agent.IObject.eventTriggerType == (int)SREventTriggerType.DragOrTouch);

            // 得到移动后的物体位置
            Vector3 v3Drag = GetWorldPointInPlane(Agent.planeType, Agent.MoveTran.position, eventData.position, Agent.tableOffset) - Agent.gameobject.transform.position;

            // 图形化编程修复SRInteractiveMove计算误差导致的XZYLimitArea失效
            if (Mathf.Abs(v3Drag.y) < 0.001f)
                v3Drag.y = 0;

            // Example: a projection of (6,0,2) with the object at (1,0,0) gives v3Drag (5,0,2).
            // Subtracting the offset (2,0,1) gives (3,0,1).
            if (Agent.isKeepOriginalOffset)
            {
                v3Drag -= Agent.originalOffset;
            }
            // The calculators are chained, each taking the previous correction.
            var v3Correct = v3Drag;
            foreach (var mgr in Agent.motorSpeedCalculatorList)
            {
                v3Correct = mgr.Calculate(v3Correct);
            }

            // One more limit-area pass after the chain; on the transform path this calculator runs
            // twice.
            if (Agent.GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>() != null)
            {
                v3Correct = Agent.GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>().Calculate(v3Correct);
            }

            // Both EnableCtrl and a clear _breakMove are needed to move. Otherwise the motor stops
            // while the Moving callback is still sent.
            if (Agent.EnableCtrl && !Agent._breakMove)
            {
                Agent.motor.Move(v3Correct);
            }
            else
            {
                Agent.motor.StopMove();
            }

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            // The reported offset is the raw v3Drag, not the corrected vector.
            m_cCallBackInfo.m_v3Offset = v3Drag;
            m_cCallBackInfo.m_v3WorldPosition = Agent.MoveTran.position;
            m_cCallBackInfo.m_strType = MoveType.Moving;
            m_cCallBackInfo.m_bFocus = true;
            m_cCallBackInfo.MoveSpeed = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = Agent._speedCom.GetDirect();

            IPrisonMotorSpeedCalculator prison = Agent.GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
            Agent.param.Clear();
            if (prison != null)
            {
                Agent.param.isMouseEnterPrison = prison.isMouseEnterPrison;
                Agent.param.fleeDir = prison.fleeDir;
                Agent.param.isEnterPrison = prison.isEnterPrison;
            }
            m_cCallBackInfo.m_interactiveDataParam = Agent.param;

            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (!Agent.bBeginMove)
            {
                return;
            }
            if (eventData == null
                || Agent._customAxisButton != eventData.customButton)
            {
                return;
            }
            // These run before the ignore check, so an ignored drag still clears _breakMove and
            // the ray flag but keeps bBeginMove set.
            SRDragObjectInfoCenter.isMoveComActive = false;

            Agent._breakMove = false;

            SetMoveComRayActive(false);

            if (Agent._enableTimespeed)
            {
                Agent._speedCom.Update();
            }

            if (Agent.GetIgnoreObjectCount() != 0 && Agent.GetIgnoreObject(Agent.currentDragCollider))
            {
                return;
            }

            Agent._customAxisButton = "";
            Agent.bBeginMove = false;

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3WorldPosition = Agent.MoveTran.position;
            m_cCallBackInfo.m_strType = MoveType.EndMove;
            // Focus needs a non-null pointerEnter that checkBoxObject matches with this object.
            m_cCallBackInfo.m_bFocus = (eventData.pointerEnter != null) && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, Agent.gameobject);
            // The final speed and direction are written to both the regular and the drag-end
            // fields.
            m_cCallBackInfo.MoveSpeed = m_cCallBackInfo.MoveSpeedInDragEnd = Agent._speedCom.GetSpeed();
            m_cCallBackInfo.MoveDirect = m_cCallBackInfo.MoveDirectInDragEnd = Agent._speedCom.GetDirect();

            IPrisonMotorSpeedCalculator prison = Agent.GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
            Agent.param.Clear();
            if (prison != null)
            {
                Agent.param.isMouseEnterPrison = prison.isMouseEnterPrison;
                Agent.param.fleeDir = prison.fleeDir;
                Agent.param.isEnterPrison = prison.isEnterPrison;
            }
            m_cCallBackInfo.m_interactiveDataParam = Agent.param;

            // The trajectory ends before the EndMove callback is sent.
            Agent._speedCom.End();
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);

            Agent.MoveTran = null;

            Agent.isMouseBeginDrag = false;

            // With _autoReleaseCom, the move component is removed from the interactive object; the
            // motor is still stopped afterwards.
            if (Agent._autoReleaseCom)
            {
                SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(Agent.IObject.gameobject);
            }

            Agent.motor.StopMove();
        }

        /// <summary>
        /// Axis planes take only their normal from PointPosition and pass through
        /// OtherPointInPlane. CUSTOM substitutes the agent's plane normal and point. For PLANEZY
        /// the normal lies along X, so the result has x equal to OtherPointInPlane.x.
        /// </summary>
        private Vector3 GetWorldPointInPlane(PlaneType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane)
        {
            Vector3 PointInPlane1 = Vector3.zero;
            Vector3 PointInPlane2 = Vector3.zero;

            switch (type)
            {
                case PlaneType.PLANEXY:
                    PointInPlane1 = PointPosition + Vector3.right;
                    PointInPlane2 = PointPosition + Vector3.up;
                    break;
                case PlaneType.PLANEXZ:
                    PointInPlane1 = PointPosition + Vector3.right;
                    PointInPlane2 = PointPosition + Vector3.forward;
                    break;
                case PlaneType.PLANEZY:
                    PointInPlane1 = PointPosition + Vector3.up;
                    PointInPlane2 = PointPosition + Vector3.forward;
                    break;
                default:
                    break;
            }

            Vector3 normal = CalculateUtility.Calculate3PointsPlaneNormal(PointPosition, PointInPlane1, PointInPlane2);

            if (type == PlaneType.CUSTOM)
            {
                normal = Agent.planeNormal;
                OtherPointInPlane = Agent.planePoint;
            }

            Camera camera = SRVLInputManager.deviceMainInput.CameraComponent;
            if (camera == null)
            {
                throw new Exception("Can't Find Main Camera!");
            }

            Ray ray = camera.ScreenPointToRay(ScreenPos);
            // The ray starts at the zero-depth world point of the screen position.
            Vector3 throughPoint = CalculateUtility.CalculateIntersectionOfLineAndPlane(
                camera.ScreenToWorldPoint(ScreenPos),
                ray.direction, normal, OtherPointInPlane
                );

            // The fallback length is refreshed only when the previous call used the plane
            // intersection.
            if (!Agent.isRayInsertPlane)
            {
                Agent.currentRayLength = Vector3.Distance(camera.transform.position, Agent.gameobject.transform.position);
            }
            // The threshold here is strictly more than 90°, so only intersections behind the
            // camera fall back to the ray at the stored length. The mouse variant's 89.9° also
            // catches near-parallel cases.
            Agent.isRayInsertPlane = Vector3.Angle(camera.transform.forward, (throughPoint - camera.transform.position)) > 90f;

            if (Agent.isRayInsertPlane)
            {
                throughPoint = camera.transform.position + ray.direction * Agent.currentRayLength;
            }

            return throughPoint;
        }

        /// <summary>
        /// 设置射线投射是否激活
        /// </summary>
        private void SetMoveComRayActive(bool status)
        {
            // A static flag, shared by every instance.
            SRDragObjectInfoCenter.isMoveComRayActive = status;
        }

        public void OnPointerDown(SRVLCustomEventData eventData)
        {
        }

        /// <summary>
        /// The touch handler methods are empty; the drag work is done in OnBeginDrag, OnDrag and
        /// OnEndDrag.
        /// </summary>
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
        }

        public void OnUpdate()
        {
        }
    }
}
