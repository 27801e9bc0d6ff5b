/*
 * Drags a scene object by projecting the pointer onto a plane, passing the resulting displacement
 * through a chain of speed calculators, and handing the result to a motor. Init chooses the motor
 * and calculators and creates the speed trajectory; it must run before any drag, because the drag
 * handlers use motor and _speedCom. OnBeginDrag records the button and the hit collider and sets
 * bBeginMove. OnDrag and OnEndDrag act only while that flag is set and the event's button matches
 * the stored one. Each phase fills the shared m_cCallBackInfo with a BeginMove, Moving or EndMove
 * record and passes it to Agent.CallBackInvoke, and all drag state lives on Agent.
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
    /// The "Mouse" key separates this implementation from the touch one registered for the same
    /// interface.
    /// </summary>
    [RegisterAttribute(typeof(ISRMoveManipulate), "Mouse")]
    internal class SRMoveMouseManipulate : ISRMoveManipulate, ISRVLPointerDownHandler, ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler, ISREventUpdateHandler
    {
        /// <summary>
        /// Holds all drag state. SetAgent uses an `as` cast, so passing any other ISRPerformance
        /// leaves this null, and every handler then throws on its first Agent access.
        /// </summary>
        public SRPerformanceMoveAgent Agent;

        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceMoveAgent;
        }

        /// <summary>
        /// One object is reused for every phase: each handler calls Reset and refills the same
        /// fields, so a listener that keeps the reference sees later phases overwrite it.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>
        /// Keys are button names. OnBeginDrag starts a drag only for a customButton found here, so
        /// an empty dictionary blocks every drag.
        /// </summary>
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>
        /// With a Rigidbody, this method adds no limit-area calculator. In that case the drag
        /// handlers' GetMotorSpeedCalculator&lt;ILimitAreaSpeedCalculator&gt; calls find none from
        /// here, and their refresh and extra pass are skipped.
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

            // A fresh trajectory is created per Init. OnBeginDrag only clears and restarts it, so
            // Init must precede the first drag.
            Agent._speedCom = new SRMoveSpeedTrajectory();
            Agent._speedCom.SetObject(Agent.gameobject);
        }

        /// <summary>
        /// Runs every calculator's Update on each call. While a drag is flagged, it calls
        /// motor.Update only when the pointer has not moved since the previous call, so a held,
        /// still pointer keeps the motor running. prevMousePosition is written after the
        /// comparison, so each call compares against the last call's value.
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
        /// Stores where the object was grabbed, relative to its pivot, so OnDrag can subtract it
        /// and the grab point follows the pointer instead of the pivot. Example: hit (2,1,3) with
        /// the object at (1,0,1) gives (1,1,2), and zeroing y leaves (1,0,2).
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
            // The Count check comes before the null check, so an empty dictionary returns even
            // when eventData is null. Without a start, bBeginMove stays false and the later
            // handlers return at once.
            if (dicInteractiveInfo.Count == 0)
            {
                return;
            }
            if (eventData == null
                || (dicInteractiveInfo.ContainsKey(eventData.customButton) == false))
            {
                return;
            }

            // These two fields are set before the ignore and IObject checks, so they stay set even
            // when those checks return early.
            Agent._customAxisButton = eventData.customButton;
            Agent.isMouseBeginDrag = true;

            Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;

            // An empty ignore list skips the per-object lookup.
            if (Agent.GetIgnoreObjectCount() != 0 && Agent.GetIgnoreObject(Agent.currentDragCollider))
            {
                return;
            }

            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            // Cached for this drag; OnEndDrag sets it back to null.
            Agent.MoveTran = Agent.gameobject.transform;

            // Bounds are refreshed first, so the prison refresh below uses the current
            // detectBounds, centred at boundsOffset plus the object's position.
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
            // Agent.param is cleared before the prison values are copied, so without a prison
            // calculator the callback receives the cleared defaults.
            Agent.param.Clear();
            if (prison != null)
            {
                Agent.param.isMouseEnterPrison = prison.isMouseEnterPrison;
                Agent.param.fleeDir = prison.fleeDir;
                Agent.param.isEnterPrison = prison.isEnterPrison;
            }
            m_cCallBackInfo.m_interactiveDataParam = Agent.param;

            // The callback runs before bBeginMove is set, so a drag only counts as started once
            // the listener has returned.
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);

            Agent.bBeginMove = true;

            // Restarting the trajectory keeps speed from an earlier drag out of this one. With
            // _enableTimespeed, a first sample is also taken at the start.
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

            // The speed sample is taken before the ignore check, so drags on ignored colliders
            // still add samples.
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

            // The ray flag is on only for objects whose trigger type is DragOrTouch.
            SetMoveComRayActive(Agent.IObject.eventTriggerType == (int)SREventTriggerType.DragOrTouch);

            // 得到移动后的物体位置
            Vector3 v3Drag = GetWorldPointInPlane(Agent.planeType, Agent.MoveTran.position, eventData.position, Agent.tableOffset) - Agent.gameobject.transform.position;

            // 图形化编程修复SRInteractiveMove计算误差导致的XZYLimitArea失效
            if (Mathf.Abs(v3Drag.y) < 0.001f)
                v3Drag.y = 0;

            // Example: the pointer projects to (5,0,4) and the object is at (1,0,1), so v3Drag is
            // (4,0,3). Subtracting the offset (1,0,2) gives (3,0,1), which keeps the grabbed point
            // under the pointer.
            if (Agent.isKeepOriginalOffset)
            {
                v3Drag -= Agent.originalOffset;
            }
            // Each calculator receives the previous one's output, in list order.
            var v3Correct = v3Drag;
            foreach (var mgr in Agent.motorSpeedCalculatorList)
            {
                v3Correct = mgr.Calculate(v3Correct);
            }

            // The limit-area calculator is applied once more after the chain. On the transform
            // path it is also in the list, so it runs twice.
            if (Agent.GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>() != null)
            {
                v3Correct = Agent.GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>().Calculate(v3Correct);
            }

            // When control is off or the move is broken, the motor is stopped, but the Moving
            // callback below still fires.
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
            // The callback receives the uncorrected v3Drag, not v3Correct.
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
            // These resets run before the ignore check, so they also happen for ignored drags. For
            // those drags, bBeginMove and _customAxisButton stay set.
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
            // Focus is true only when the pointer ends over something that checkBoxObject matches
            // with this object.
            m_cCallBackInfo.m_bFocus = (eventData.pointerEnter != null) && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, Agent.gameobject);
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

            // The trajectory ends before the callback, which reads the final speed copied above.
            Agent._speedCom.End();
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);

            Agent.MoveTran = null;

            Agent.isMouseBeginDrag = false;

            // Removes the move component from the interactive object after the drag. StopMove
            // below still runs on this agent's motor.
            if (Agent._autoReleaseCom)
            {
                SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(Agent.IObject.gameobject);
            }

            Agent.motor.StopMove();
        }

        /// <summary>
        /// For the axis planes, PointPosition only fixes the normal; the plane actually passes
        /// through OtherPointInPlane. For PLANEXZ the normal lies along Y, so the result has y
        /// equal to OtherPointInPlane.y. CUSTOM replaces both values with the agent's plane. Any
        /// other value leaves both helper points at zero.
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
            // The Vector2 widens to z = 0, so the line starts at zero depth from the camera and
            // runs along the pointer ray.
            Vector3 throughPoint = CalculateUtility.CalculateIntersectionOfLineAndPlane(
                camera.ScreenToWorldPoint(ScreenPos),
                ray.direction, normal, OtherPointInPlane
                );

            // The fallback length is captured only when the previous call did not fall back, so it
            // holds the distance from the last normal frame.
            if (!Agent.isRayInsertPlane)
            {
                Agent.currentRayLength = Vector3.Distance(camera.transform.position, Agent.gameobject.transform.position);
            }
            // An angle of at least 89.9° from the camera's forward means the intersection lies
            // beside or behind the camera. In that case the point is placed along the ray at the
            // stored length instead.
            Agent.isRayInsertPlane = Vector3.Angle(camera.transform.forward, (throughPoint - camera.transform.position)) >= 89.9f;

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
            // A static flag, so it is shared by every instance that sets it.
            SRDragObjectInfoCenter.isMoveComRayActive = status;
        }

        /// <summary>
        /// Empty; the offset capture is done in OnDown.
        /// </summary>
        public void OnPointerDown(SRVLCustomEventData eventData)
        {
        }

        public void OnUpdate()
        {
        }
    }
}
