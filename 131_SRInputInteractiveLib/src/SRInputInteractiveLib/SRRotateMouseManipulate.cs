/*
 * Turns mouse drag events into rotations of an agent's target object, and reports each phase
 * through the agent's callback. OnBeginDrag stores the anchor point, plane normal, screen-rotate
 * mode and camera distance on the shared agent, then sends a BeginRotate record. OnDrag turns the
 * object freely around camera axes, or around one object axis through SetRotation. OnEndDrag sends
 * EndRotate with a 0 to 1 progress. Per-axis angle sums live in the agent's AngleRange entries and
 * are clamped to their limits, and one SRInteractiveData record is reused and reset across all
 * events.
 */
#region

using System;
using System.Collections.Generic;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using MinoLix.VLEventSystems;
using Autofac;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Registered as the ISRRotateManipulate implementation under the "Mouse" key. All of its drag
    /// state is kept on the agent rather than on this object, so the agent must be set through
    /// SetAgent before any event arrives.
    /// </summary>
    [RegisterAttribute(typeof(ISRRotateManipulate), "Mouse")]
    internal class SRRotateMouseManipulate : ISRRotateManipulate, ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler
    {
        /// <summary>
        /// 设备支持情况
        /// </summary>
        public SupportDevice support { get; set; }
        public bool isEnable { get; set; }
        /// <summary>
        /// Single callback record shared by every event handler and by process. Each handler
        /// overwrites or resets its fields before passing it to Agent.CallBackInvoke.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }
        /// <summary>
        /// Set only through SetAgent. The as-cast leaves it null when the agent is not an
        /// SRPerformanceRotateAgent, and every handler dereferences it without a check.
        /// </summary>
        public SRInputPerformanceLib.SRPerformanceRotateAgent Agent;

        public void SetAgent(ISRPerformance agent)
        {
            this.Agent = (agent as SRPerformanceRotateAgent);
        }

        #region 事件处理

        /// <summary>
        /// 开始旋转
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // VR support skips the whole mouse path, including the enable check and the
            // BeginRotate callback.
            if (support == SupportDevice.VR)
                return;
            if (!CheckEnableRotate(eventData))
                return;
            // The rotation state has to be prepared before the record is filled, because the Euler
            // angles sent here are read from FlagObj after RotateOnBeginDrag runs.
            Agent.StartUpdate(-1);
            RotateOnBeginDrag(Agent.FlagObj, eventData);
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = RotateStrType.BeginRotate;
            m_cCallBackInfo.m_bFocus = true;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            // This runs only when no rebase is already pending. It compares the stored angle sum
            // against the transform, and may set isInit so that the next SetRotation step rebases.
            if (!Agent.isInit) CheckAngelIsChange();
        }

        /// <summary>
        /// 旋转拖动开始
        /// </summary>
        /// <param name="go"></param>
        /// <param name="eventData"></param>
        private void RotateOnBeginDrag(GameObject go, SRVLCustomEventData eventData)
        {
            if (Agent.camera == null) {
                return;
            }

            // The anchor is where the pointer ray hit, or the trigger object's position for
            // trigger input. SetRotation measures each step from this point and then moves it to
            // the latest point.
            if (!Agent.isTrigger)
            {
                Agent.worldPoint = eventData.pointerPressRaycast.worldPosition;
            }
            else
            {
                Agent.worldPoint = eventData.triggerObject.gameObject.transform.position;
            }

            //旋转屏幕处理
            if (!Agent.bScreenRotate)
            {
                // Reads Agent.normal as it stands before the per-type normal is assigned below.
                // Screen mode is chosen when either the camera forward or the view ray to the
                // anchor is within 15 degrees of perpendicular to that normal, meaning the plane
                // is seen nearly edge-on. For example, angle1 = 80 gives |80 - 90| = 10 < 15, so
                // screen mode is used.
                float angle1 = Vector3.Angle(Agent.camera.transform.forward, Agent.normal),
                    angle2 = Vector3.Angle(Agent.worldPoint - Agent.camera.transform.position, Agent.normal);
                Agent.tempScreenRotate =
                    Mathf.Abs(angle1 - 90f) < 15f
                    || Mathf.Abs(angle2 - 90f) < 15f;
            }
            else
            {
                Agent.tempScreenRotate = false;
            }

            Agent.dis = Vector3.Distance(Agent.worldPoint, Agent.camera.transform.position);

            // Shrinks the distance a hundredfold when the anchor is at least as far from the
            // camera as from the object, and the two directions to the anchor are within 60
            // degrees. For example, a camera distance of 10, an object distance of 2 and an angle
            // of 30 give dis = 0.1.
            if (Agent.dis >= Vector3.Distance(Agent.worldPoint, Agent.gameobject.transform.position)
                && Vector3.Angle(Agent.worldPoint - Agent.gameobject.transform.position,
                    Agent.worldPoint - Agent.camera.transform.position) <= 60f)
            {
                //处理相机靠近旋转物体导致的三阶luoji
                Agent.dis *= 0.01f;
            }

            Agent.dragTran = Agent.gameobject.transform;
            Agent.bBeginRotate = true;
            // The rotation axis follows the object's own orientation at drag start: up for XZ,
            // forward for XY, right for YZ. Any other type keeps the previous normal.
            if (Agent.type == RotateType.XZ)
                Agent.normal = Agent.gameobject.transform.up;
            else if (Agent.type == RotateType.XY)
                Agent.normal = Agent.gameobject.transform.forward;
            else if (Agent.type == RotateType.YZ)
                Agent.normal = Agent.gameobject.transform.right;

            if (Agent.isLimitAxis)
            {
                // Pulls an accumulated sum that overshot its limits back into [Min, MAX] before
                // new deltas are added. For example, a sum of 95 with MAX 90 restarts at 90.
                AngleRange AR = Agent.m_dicRanges[Agent.type];
                if (AR.bSetRange)
                {
                    if (AR.m_fRotateSum > AR.MAX)
                    {
                        AR.m_fRotateSum = AR.MAX;
                    }
                    else if (AR.m_fRotateSum < AR.Min)
                    {
                        AR.m_fRotateSum = AR.Min;
                    }
                }
            }

            // Captures the local angles that a pending rebase in SetRotation subtracts on its
            // first step.
            if (Agent.isInit)
            {
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles;
            }

        }

        /// <summary>
        /// ITouch Drag
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(SRVLCustomEventData eventData)
        {
            // These are set before the VR and enable checks so that process sees an active drag
            // and a button even when no rotation is applied.
            Agent.isDrag = true;
            Agent.data = eventData;
            if (support == SupportDevice.VR)
                return;
            if (!CheckEnableRotate(eventData))
                return;
            // A separate rotate target, when assigned, receives the rotation. Plane and normal
            // calculations still use Agent.gameobject.
            if (Agent._rotateGo == null)
            {
                RotateOnDrag(Agent.gameobject, eventData, Agent.isLimitAxis);
            }
            else
            {
                RotateOnDrag(Agent._rotateGo, eventData, Agent.isLimitAxis);
            }

        }
        /// <summary>
        /// 旋转拖动
        /// </summary>
        /// <param name="go"></param>
        /// <param name="eventData"></param>
        /// <param name="isLimitAxis"></param>
        private void RotateOnDrag(GameObject go, SRVLCustomEventData eventData, bool isLimitAxis = true)
        {
            var sRVLCustomEventData = eventData;
            if (sRVLCustomEventData == null) return;
            // This drops drags whose begin was rejected, because only RotateOnBeginDrag sets
            // bBeginRotate.
            if (!Agent.bBeginRotate) return;
            if (!isLimitAxis)
            {
                #region 自由旋转
                float deltaX = eventData.delta.x;
                float deltaY = eventData.delta.y;
                Vector3 axis_X = -Agent.camera.transform.up;
                Vector3 axis_Y = Agent.camera.transform.right;
                // Quaternion.AngleAxis takes degrees, so each unit of horizontal delta yaws one
                // degree around the camera's down axis, and each unit of vertical delta pitches
                // one degree around its right axis. Horizontal is applied first.
                Quaternion rotation_X = Quaternion.AngleAxis(deltaX, axis_X);
                Quaternion rotation_Y = Quaternion.AngleAxis(deltaY, axis_Y);
                m_cCallBackInfo.m_v3Offset = Vector3.zero;
                Vector3 localEulerAngle = go.transform.eulerAngles;
                Quaternion rotaTarget;
                if (Agent.EnableCtrl)
                {
                    go.transform.rotation = rotation_X * go.transform.rotation;
                    go.transform.rotation = rotation_Y * go.transform.rotation;
                    // With control enabled the reported target is read from FlagObj, which may be
                    // a different object from the one just rotated. Without control, the rotation
                    // is only computed and reported, and the transform is left unchanged.
                    rotaTarget = Agent.FlagObj.transform.rotation;
                }
                else
                {
                    rotaTarget = rotation_X * go.transform.rotation;
                    rotaTarget = rotation_Y * rotaTarget;
                }
                // The Euler difference is wrapped into the range -180 to 180, so a turn across
                // 0/360 reports a small step rather than nearly a full turn.
                Vector3 rotaOffet = ClmpEularAngle(rotaTarget.eulerAngles - localEulerAngle);
                m_cCallBackInfo.m_v3Offset = rotaOffet;
                #endregion
            }
            else
            {
                #region 轴约束旋转
                Vector3 point3;

                // Normal mode intersects the pointer ray with the plane through the drag
                // transform. Screen mode instead projects the mouse position at half the stored
                // distance, so the point moves with the mouse even when the plane is edge-on.
                if (!Agent.bScreenRotate && !Agent.tempScreenRotate)
                {
                    point3 = GetWorldPointInPlane(
                    Agent.type,
                    Agent.dragTran.position,
                    eventData.position,
                    Agent.dragTran.position, Agent.normal
                    );
                }
                else
                {
                    Vector3 temp = SRVLInputManager.mousePosition.Value;
                    temp.z = Agent.dis / 2;
                    point3 = Agent.camera.ScreenToWorldPoint(temp);
                }

                // The delta magnitude is passed so that screen mode and PC support can use the
                // mouse speed, instead of the geometric angle, as the step size.
                SetRotation(go, point3, eventData.delta.magnitude);
                #endregion
            }
            m_cCallBackInfo.m_strType = RotateStrType.Rotate;
            m_cCallBackInfo.m_v3EulerAngles = go.transform.eulerAngles;

            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            Agent.CallBackInvoke(sRVLCustomEventData.customButton, m_cCallBackInfo);
        }

        /// <summary>
        /// 旋转拖拽结束
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            // Updating stops and the drag flag clears before the VR return, so process stops
            // reporting for every device.
            Agent.StopUpdate();
            Agent.isDrag = false;
            if (support == SupportDevice.VR)
                return;
            if (Agent._rotateGo == null)
            {
                RotateEveOnDragEnd(Agent.gameobject, eventData, Agent.isLimitAxis);
            }
            else
            {
                RotateEveOnDragEnd(Agent._rotateGo, eventData, Agent.isLimitAxis);
            }
        }
        /// <summary>
        /// 结束旋转
        /// </summary>
        /// <param name="go"></param>
        private void RotateEveOnDragEnd(GameObject go, SRVLCustomEventData eventData, bool isLimitAxis = true)
        {
            var sRVLCustomEventData = eventData;
            if (sRVLCustomEventData == null) return;

            // Clearing this makes the next CheckEnableRotate pick the collider again, unless
            // OnDown sets it first.
            Agent.currentDragCollider = null;

            // Only a drag that actually began sends EndRotate. This keeps begin and end callbacks
            // paired.
            if (!Agent.bBeginRotate)
            {
                return;
            }

            Agent.bBeginRotate = false;
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = RotateStrType.EndRotate;

            if (isLimitAxis)
            {
                AngleRange AR = Agent.m_dicRanges[Agent.type];
                if (AR.bSetRange)
                {
                    // Progress is the sum's position within the limits. For example, Min -90, MAX
                    // 90 and a sum of 0 give 0.5. The result is clamped because the stored sum can
                    // exceed the limits.
                    m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                    m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0f, 1f);
                }
                else
                    m_cCallBackInfo.m_fProcess = 0f;
            }
            // Focus is true only when the pointer still has an entered object and
            // SRInteractiveUtils.checkBoxObject accepts it against the rotated object.
            m_cCallBackInfo.m_bFocus = eventData.pointerEnter != null && SRInteractiveUtils.checkBoxObject((eventData).pointerEnter, go);
            Agent.CallBackInvoke(sRVLCustomEventData.customButton, m_cCallBackInfo);
            Agent.dragTran = null;

        }

        /// <summary>
        /// touch button down
        /// </summary>
        /// <param name="eventData"></param>
        // The agent hands every manipulate the release; this one ends its rotation on the drag's end.
        public void OnUp(SRVLCustomEventData eventData)
        {
        }

        /// <summary>
        /// The isTrigger parameter is ignored; pointer presses always use raycast mode. The
        /// collider recorded here is the one CheckEnableRotate tests against the ignore list.
        /// </summary>
        public void OnDown(SRVLCustomEventData eventData, bool isTrigger = false)
        {
            Agent.isTrigger = false;
            Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
        }

        /// <summary>
        /// A record is sent only while a drag or VR move is active, and only when the stored Euler
        /// angles are effectively zero (length under 1e-5). The record is reset on every active
        /// call, whether or not it was sent.
        /// </summary>
        public void process()
        {
            if (Agent.isDrag || Agent.VRMove)
            {
                if (m_cCallBackInfo.m_v3EulerAngles.magnitude < 1e-05f)
                {
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
                    m_cCallBackInfo.m_v3Offset = Vector3.zero;
                    m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
                    m_cCallBackInfo.m_strType = RotateStrType.Rotate;
                    if (Agent.isLimitAxis)
                    {
                        AngleRange AR = Agent.m_dicRanges[Agent.type];
                        if (AR.bSetRange)
                        {
                            m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                            m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0f, 1f);
                        }
                    }
                    // Agent.data is only filled by OnDrag, so nothing is sent before the first
                    // drag event.
                    if (Agent.data != null)
                    {
                        Agent.CallBackInvoke(Agent.data.customButton, m_cCallBackInfo);
                    }
                }
                m_cCallBackInfo.Reset();
            }
        }
        #endregion

        #region 核心处理逻辑

        #region 前提条件检测
        /// <summary>
        /// 检查有效性
        /// </summary>
        /// <param name="eventData"></param>
        private bool CheckEnableRotate(SRVLCustomEventData eventData)
        {
            if ((eventData) == null)
            {
                return false;
            }
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return false;
            }
            // A rotation proceeds only for buttons that have a registered handler. An empty
            // dictionary rejects everything.
            if (dicInteractiveInfo.Count == 0)
            {
                return false;
            }
            if (!dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                return false;
            }
            // The collider is chosen once per drag. It comes from the trigger object in trigger
            // mode and from the current raycast hit otherwise, and keeps that value until the drag
            // ends.
            if (Agent.currentDragCollider == null)
            {
                if (Agent.isTrigger)
                {
                    Agent.currentDragCollider = (eventData).triggerObject;
                }
                else
                {
                    Agent.currentDragCollider = (eventData).pointerCurrentRaycast.gameObject;
                }
            }
            if (Agent.currentDragCollider != null)
            {
                if (Agent.GetIgnoreObjectCount() != 0)
                {
                    if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region 旋转施加

        /// <summary>
        /// Adds the angle to the running sum and returns the sum clamped to [Min, MAX], while the
        /// stored sum itself stays unclamped. For example, Min -90, MAX 90, a sum of 80 and an
        /// angle of 20 store 100 and return 90. Without a range the raw sum is returned.
        /// </summary>
        private float GetRotateValue(AngleRange AR, float angle)
        {
            float t = 0f;
            AR.m_fRotateSum += angle;
            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    t = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    t = AR.Min;
                }
                else
                {
                    t = AR.m_fRotateSum;
                }
            }
            else
            {
                t = AR.m_fRotateSum;
            }
            return t;
        }

        #endregion

        #region 世界坐标求解

        /// <summary>
        /// 获得法线所在平面中的世界坐标
        /// </summary>
        /// <param name="PointPosition">点的位置</param>
        /// <param name="planeNormal">平面的法线</param>
        /// <returns></returns>
        private Vector3 GetWorldPointInPlane(RotateType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane, Vector3 planeNormal, bool IsVR = false, Vector3 pos = default(Vector3), Vector3 doc = default(Vector3))
        {
            if (Agent.camera == null) {
                throw new Exception("Can't Find Main Camera!");
            }

            Vector3 CalculateResult;
            if (!IsVR)
            {
                // The line starts at the screen point converted to world space and follows the
                // pointer ray. Its intersection with the plane given by planeNormal and
                // OtherPointInPlane becomes the new drag point.
                Ray ray = Agent.camera.ScreenPointToRay(ScreenPos);
                CalculateResult = CalculateUtility.CalculateIntersectionOfLineAndPlane(
                    Agent.camera.ScreenToWorldPoint(ScreenPos), ray.direction, planeNormal, OtherPointInPlane);
            }
            else
            {

                CalculateResult = CalculateUtility.CalculateIntersectionOfLineAndPlane(pos, planeNormal, planeNormal, OtherPointInPlane);

            }
            return CalculateResult;
        }

        #endregion

        #region 设置旋转

        /// <summary>
        /// 根据世界坐标和normal计算出物体固有的normal，旋转向目标点使两个normal重合
        /// </summary>
        /// <param name="go"></param>
        /// <param name="point"></param>
        private void SetRotation(GameObject go, Vector3 point, float mouseDeltaMag = 0f)
        {
            // Both points are compared in the object's local space, so the from-to rotation
            // between their directions gives the turn around the chosen axis.
            Vector3 newLocalPoint = Agent.gameobject.transform.InverseTransformPoint(point);
            Vector3 preLocalPoint = Agent.gameobject.transform.InverseTransformPoint(Agent.worldPoint);

            float angle = 0f;
            AngleRange AR = Agent.m_dicRanges[Agent.type];
            float EularAngle = 0f;
            Quaternion rotation = Quaternion.identity;
            rotation.SetFromToRotation(preLocalPoint.normalized, newLocalPoint.normalized);

            // The sum before this step is kept so the clamped change can be reported and, without
            // control, undone.
            float p_EularAngle = AR.m_fRotateSum;
            switch (Agent.type)
            {
                case RotateType.XZ:
                    {

                        angle = rotation.eulerAngles.y;
                        // Wraps the axis angle into the range -180 to 180, so a small backwards
                        // turn reads as a negative step rather than nearly 360.
                        if (angle > 180) angle -= 360;

                        if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                        {
                            // Only the sign of the geometric angle is kept; the step size becomes
                            // the mouse delta magnitude. A zero angle takes its sign from the
                            // vertical world offset of the point.
                            if (angle > 0f) angle = mouseDeltaMag;
                            else if (angle < 0f) angle = -mouseDeltaMag;
                            else angle = (point - Agent.worldPoint).y > 0f ? -mouseDeltaMag : mouseDeltaMag;
                        }

                        m_cCallBackInfo.m_v3Offset = new Vector3(0f, angle, 0f);

                        // GetRotateValue returns the absolute clamped sum. Subtracting the stored
                        // LocalEularAngle turns it into the step to apply now. For example, a
                        // previous value of 30 and a new value of 40 give a 10 degree step. At a
                        // limit the value stays the same, so the step is 0.
                        EularAngle = GetRotateValue(AR, angle);
                        float y = EularAngle;

                        if (Agent.isInit)
                        {
                            // On a pending rebase, the first step also adds the gap between the
                            // saved local angle and the start angle, then clears isInit.
                            EularAngle = EularAngle + Agent.LocalEularAngle.y - Agent.initEularAngle.y;
                            Agent.isInit = false;
                            Agent.initEularAngle.y = Agent.LocalEularAngle.y;
                        }
                        else
                            EularAngle = EularAngle - Agent.LocalEularAngle.y;

                        Agent.LocalEularAngle.y = y;
                        break;
                    }
                case RotateType.XY:
                    {
                        angle = rotation.eulerAngles.z;
                        if (angle > 180) angle -= 360;

                        if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                        {
                            if (angle > 0f) angle = mouseDeltaMag;
                            else if (angle < 0f) angle = -mouseDeltaMag;
                            else angle = (point - Agent.worldPoint).x > 0f ? -mouseDeltaMag : mouseDeltaMag;
                        }

                        m_cCallBackInfo.m_v3Offset = new Vector3(0f, 0f, angle);

                        EularAngle = GetRotateValue(AR, angle);
                        float z = EularAngle;
                        if (Agent.isInit)
                        {
                            EularAngle = EularAngle + Agent.LocalEularAngle.z - Agent.initEularAngle.z;
                            Agent.isInit = false;
                            Agent.initEularAngle.z = Agent.LocalEularAngle.z;
                        }
                        else
                            EularAngle = EularAngle - Agent.LocalEularAngle.z;

                        Agent.LocalEularAngle.z = z;

                        break;
                    }
                case RotateType.YZ:
                    {
                        angle = rotation.eulerAngles.x;
                        if (angle > 180) angle -= 360;

                        if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                        {
                            if (angle > 0f) angle = mouseDeltaMag;
                            else if (angle < 0f) angle = -mouseDeltaMag;
                            else angle = (point - Agent.worldPoint).y > 0f ? -mouseDeltaMag : mouseDeltaMag;
                        }

                        m_cCallBackInfo.m_v3Offset = new Vector3(angle, 0f, 0f);

                        EularAngle = GetRotateValue(AR, angle);
                        float x = EularAngle;
                        if (Agent.isInit)
                        {
                            EularAngle = EularAngle + Agent.LocalEularAngle.x - Agent.initEularAngle.x;
                            Agent.isInit = false;
                            Agent.initEularAngle.x = Agent.LocalEularAngle.x;
                        }
                        else
                            EularAngle = EularAngle - Agent.LocalEularAngle.x;
                        Agent.LocalEularAngle.x = x;
                        break;
                    }
            }

            // The step turns around the plane normal fixed at drag start, and it is applied only
            // when control is enabled.
            Quaternion allRotation = Quaternion.AngleAxis(EularAngle, Agent.normal);
            if (Agent.EnableCtrl)
                go.transform.rotation = allRotation * go.transform.rotation;


            float p_EularAngle2 = AR.m_fRotateSum;
            if (AR.bSetRange)
            {
                if (p_EularAngle > AR.MAX)
                {
                    p_EularAngle = AR.MAX;
                }
                else if (p_EularAngle < AR.Min)
                {
                    p_EularAngle = AR.Min;
                }
                if (p_EularAngle2 > AR.MAX)
                {
                    p_EularAngle2 = AR.MAX;
                }
                else if (p_EularAngle2 < AR.Min)
                {
                    p_EularAngle2 = AR.Min;
                }
                // Progress is computed from the unclamped sum and clamped to 0 to 1, in the same
                // way as at drag end.
                m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0f, 1f);
            }
            switch (Agent.type)
            {
                case RotateType.XY:
                    {
                        // The reported offset is the clamped change during this step. For example,
                        // with limits 0 to 90, a clamped value of 85 before and a sum of 95 after
                        // report 5.
                        m_cCallBackInfo.m_v3Offset = Vector3.forward * (p_EularAngle2 - p_EularAngle);
                        break;
                    }
                case RotateType.XZ:
                    {
                        m_cCallBackInfo.m_v3Offset = Vector3.up * (p_EularAngle2 - p_EularAngle);
                        break;
                    }
                case RotateType.YZ:
                    {
                        m_cCallBackInfo.m_v3Offset = Vector3.right * (p_EularAngle2 - p_EularAngle);
                        break;
                    }
            }
            // Without control, the sum is moved back by the clamped change, so the reported
            // rotation does not accumulate.
            if (!Agent.EnableCtrl)
                GetRotateValue(AR, -p_EularAngle2 + p_EularAngle);

            // The next step is measured from this point.
            Agent.worldPoint = point;

        }

        #endregion

        #region 辅助

        /// <summary>
        /// Maps each component into the range -180 to 180 by one shift of 360. For example, (350,
        /// 10, 190) becomes (-10, 10, -170).
        /// </summary>
        private Vector3 ClmpEularAngle(Vector3 v)
        {
            v.x = v.x > 180.0f ? v.x - 360.0f : v.x;
            v.y = v.y > 180.0f ? v.y - 360.0f : v.y;
            v.z = v.z > 180.0f ? v.z - 360.0f : v.z;

            v.x = v.x < -180.0f ? v.x + 360.0f : v.x;
            v.y = v.y < -180.0f ? v.y + 360.0f : v.y;
            v.z = v.z < -180.0f ? v.z + 360.0f : v.z;

            return v;
        }

        /// <summary>
        /// 校验是否发生将initAngle改变
        /// </summary>
        private void CheckAngelIsChange()
        {
            if (!Agent.isLimitAxis)
                return;

            AngleRange AR = Agent.m_dicRanges[Agent.type];
            // C# % keeps the sign of the dividend, so the extra +360 brings the value into (0,
            // 360]. For example, -30 becomes 330, and 0 becomes 360.
            float p_EularAngle = AR.m_fRotateSum % 360 > 0 ? AR.m_fRotateSum % 360 : AR.m_fRotateSum % 360 + 360;
            float EularAngle = p_EularAngle;
            switch (Agent.type)
            {
                case RotateType.XY:
                    // This is the transform's current turn on the constrained axis, measured from
                    // the captured start angles.
                    EularAngle = Agent.FlagObj.transform.localEulerAngles.z - Agent.initEularAngle.z;
                    break;
                case RotateType.XZ:
                    EularAngle = Agent.FlagObj.transform.localEulerAngles.y - Agent.initEularAngle.y;
                    break;
                case RotateType.YZ:
                    EularAngle = Agent.FlagObj.transform.localEulerAngles.x - Agent.initEularAngle.x;
                    break;
            }
            EularAngle = EularAngle % 360 > 0 ? EularAngle % 360 : EularAngle % 360 + 360;
            // A mismatch over 0.01 degrees means the transform and the sum disagree. The state is
            // then rebased: the old start becomes LocalEularAngle, the current local angles become
            // the new start, and isInit makes the next SetRotation step apply the gap.
            if (Math.Abs(EularAngle - p_EularAngle) > 0.01f)
            {
                Agent.LocalEularAngle = Agent.initEularAngle;
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles;
                Agent.isInit = true;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Keyed by the event's customButton. It is used here only to decide which buttons may
        /// start or continue a rotation.
        /// </summary>
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }
    }
}
