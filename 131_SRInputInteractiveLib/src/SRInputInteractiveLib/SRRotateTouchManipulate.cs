/*
 * Turns touch drags into rotations of a scene object and reports each stage through callbacks.
 * OnDown records the pressed collider. OnBeginDrag checks the button and ignore list, then fixes
 * the rotation plane and the start point. Each OnDrag either spins the object freely about the
 * camera's axes or turns it about one local axis by a cumulative angle that a range can limit.
 * OnEndDrag closes the drag with a progress fraction. All drag state lives on the agent passed to
 * SetAgent, so SetAgent must run before any event, and one SRInteractiveData instance is reused
 * for every callback.
 */
using Autofac;
using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SRInputDeviceLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Tagged by RegisterAttribute with the ISRRotateManipulate interface and the key "Touch".
    /// </summary>
    [RegisterAttribute(typeof(ISRRotateManipulate), "Touch")]
    internal class SRRotateTouchManipulate : ISRRotateManipulate
    {
        /// <summary>
        /// Shared rotation state: plane normal, start point, running sums, baselines and flags.
        /// Every handler dereferences it.
        /// </summary>
        public SRPerformanceRotateAgent Agent;
        /// <summary>
        /// Device kind. VR makes the drag handlers stop early, and PC makes SetRotation size each
        /// step by the pointer delta.
        /// </summary>
        public SupportDevice support { get; set; }
        /// <summary>
        /// Single callback payload, reset and refilled for the begin, drag and end events.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }
        public bool isEnable { get; set; }
        #region PerformanceRorate
        public void SetAgent(ISRPerformance agent)
        {
            // The as-cast yields null for any other performance type, and every later handler
            // would then throw on its first Agent access.
            Agent = agent as SRPerformanceRotateAgent;
        }
        #endregion

        /// <summary>
        /// 开始拖拽物体
        /// </summary>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Touch handling stops here for VR without starting the agent.
            if (support == SupportDevice.VR)
            {
                return;
            }
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            // Started before the callback so process can run while the drag lasts; OnEndDrag stops
            // it.
            Agent.StartUpdate(-1);

            // Must precede the callback, since it sets bBeginRotate, the plane normal and the
            // start point that the drag steps rely on.
            RotateOnBeginDrag(Agent.FlagObj, eventData);

            // Clears data left from the previous event before the BeginRotate fields are filled.
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;//旋转时获得初始化的信息
            m_cCallBackInfo.m_strType = RotateStrType.BeginRotate;
            m_cCallBackInfo.m_bFocus = true;

            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            // When isInit is false, checks whether the object was turned by something else since
            // the last drag. If it was, isInit is re-armed for the first SetRotation step.
            if (!Agent.isInit)
            {
                CheckAngelIsChange();

            }

        }

        private void RotateOnBeginDrag(GameObject go, SRVLCustomEventData eventData)
        {
            if (Agent.camera == null)
            {
                return;
            }
            // A trigger-driven press measures from the trigger object's position; otherwise it
            // measures from where the press raycast hit.
            if (!Agent.isTrigger)
            {
                Agent.worldPoint = eventData.pointerPressRaycast.worldPosition;
            }
            else
            {
                Agent.worldPoint = eventData.triggerObject.gameObject.transform.position;
            }
            if (!Agent.bScreenRotate)
            {
                // Screen-space fallback is chosen when the camera forward or the ray to the press
                // point lies within 15 degrees of parallel to the plane. There the plane is seen
                // nearly edge-on and a pointer ray would meet it at a grazing angle. For example,
                // 80 degrees to the normal gives abs(80 - 90) = 10 < 15. This test reads
                // Agent.normal before it is recomputed for this drag below.
                float angle = Vector3.Angle(Agent.camera.transform.forward, Agent.normal);
                float angleWP = Vector3.Angle(Agent.worldPoint - Agent.camera.transform.position, Agent.normal);
                Agent.tempScreenRotate = (Mathf.Abs(angle - 90) < 15 || Mathf.Abs(angleWP - 90) < 15) ? true : false;
            }
            else { Agent.tempScreenRotate = false; }
            // Camera-to-press distance. Halved, it later serves as the depth for
            // ScreenToWorldPoint in screen-space mode.
            Agent.dis = Vector3.Distance(Agent.worldPoint, Agent.camera.transform.position);

            // Scaled to a hundredth when the camera is at least as far from the press point as the
            // pivot is, and the directions from the press point to pivot and camera are within 60
            // degrees.
            if (Agent.dis >= Vector3.Distance(Agent.worldPoint, Agent.gameobject.transform.position) && Vector3.Angle(Agent.worldPoint - Agent.gameobject.transform.position, Agent.worldPoint - Agent.camera.transform.position) <= 60)
            {
                Agent.dis *= 0.01f;
            }

            // Remembered so that the plane centre during the drag and the end angles come from the
            // same transform.
            Agent.dragTran = Agent.gameobject.transform;

            // 设置初试值
            Agent.bBeginRotate = true;
            // Rotation axis: local up for XZ, forward for XY, right for YZ. SetRotation turns
            // about this normal.
            if (Agent.type == RotateType.XZ)
            {
                Agent.normal = Agent.gameobject.transform.up;
            }
            else if (Agent.type == RotateType.XY)
            {
                Agent.normal = Agent.gameobject.transform.forward;
            }
            else if (Agent.type == RotateType.YZ)
            {
                Agent.normal = Agent.gameobject.transform.right;
            }

            // Pulls a running sum that overshot the range back to the bound, so overshoot from an
            // earlier drag does not delay a reverse turn. For example, MAX 90 and sum 110 gives
            // 90.
            if (Agent.isLimitAxis)
            {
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

            // Captures the flag object's local angles as the baseline used on the first
            // SetRotation step after isInit.
            if (Agent.isInit)
            {
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles; ;
            }

        }

        /// <summary>
        /// 正在拖动中
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(SRVLCustomEventData eventData)
        {
            // Set before the VR and enable checks, so process still sees an active drag and its
            // last event.
            Agent.isDrag = true;
            Agent.data = eventData;
            if (support == SupportDevice.VR)
            {
                return;
            }
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            // _rotateGo, when set, is turned in place of the agent's own object.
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
        /// 旋转拖动中
        /// </summary>
        private void RotateOnDrag(GameObject go, SRVLCustomEventData eventData, bool isLimitAxis = true)
        {
            SRVLCustomEventData CustomEventData = eventData;
            if (null == CustomEventData) return;
            // Nothing turns unless OnBeginDrag completed its setup for this drag.
            if (!Agent.bBeginRotate)
            {
                return;
            }

            // Free mode uses the pointer delta in pixels directly as degrees. Horizontal motion
            // turns about the negated camera up, vertical motion about the camera right.
            if (!isLimitAxis)
            {
                // x单轴变化值
                float x = eventData.delta.x;
                // y单轴变化值
                float y = eventData.delta.y;

                var q1 = Quaternion.AngleAxis(x, -Agent.camera.transform.up); // 本座标->世界座标
                var q2 = Quaternion.AngleAxis(y, Agent.camera.transform.right);
                // 自欧拉角转换至四元数
                // 记录改变前的欧拉角
                // 改变后减去之前的欧拉角，就可得出改变的欧拉角
                m_cCallBackInfo.m_v3Offset = Vector3.zero;
                // Euler angles before the turn, used to derive this frame's change.
                var temp = go.transform.eulerAngles;
                Quaternion tmpQ;
                // With control enabled the object really turns. Premultiplying applies both turns
                // in world space, horizontal first, and the result is read back from FlagObj.
                // Without control the turn is only computed, so the offset is still reported.
                if (Agent.EnableCtrl)
                {
                    // 使此旋转绕世界Y轴旋转 'x' 度,
                    go.transform.rotation = q1 * go.transform.rotation;
                    // 使此旋转绕世界X轴旋转 'y' 度
                    go.transform.rotation = q2 * go.transform.rotation;
                    tmpQ = Agent.FlagObj.transform.rotation;
                }
                else
                {
                    // 使此旋转绕世界Y轴旋转 'x' 度,
                    tmpQ = q1 * go.transform.rotation;
                    // 使此旋转绕世界X轴旋转 'y' 度
                    tmpQ = q2 * tmpQ;

                }
                // 把欧拉角往-180~180限制
                var clmpEularAngle = ClmpEularAngle(tmpQ.eulerAngles - temp);
                // 获得改变的欧拉角
                m_cCallBackInfo.m_v3Offset = clmpEularAngle;

            }
            else
            {
                Vector3 p1;
                // Plane mode intersects the current pointer with the rotation plane through the
                // dragged transform, unless a screen-space case applies.
                if (!Agent.bScreenRotate && !Agent.tempScreenRotate)
                {
                    p1 = GetWorldPointInPlane(Agent.type, Agent.dragTran.position, eventData.position, Agent.dragTran.position, Agent.normal);
                }
                else
                {
                    // Screen-space case places the live pointer position at half the begin
                    // distance in front of the camera.
                    Vector3 temppos = SRVLInputManager.mousePosition.Value;
                    temppos.z = Agent.dis / 2;
                    p1 = Agent.camera.ScreenToWorldPoint(temppos);

                }
                // 设置旋转
                SetRotation(go, p1, eventData.delta.magnitude);
            }

            // Sent on every drag step in both modes, carrying the object's resulting world Euler
            // angles.
            m_cCallBackInfo.m_strType = RotateStrType.Rotate;
            m_cCallBackInfo.m_v3EulerAngles = go.transform.eulerAngles;//旋转过程中得到的欧拉角
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            Agent.CallBackInvoke(CustomEventData.customButton, m_cCallBackInfo);
        }

        /// <summary>
        /// 鼠标结束拖拽
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            // Stopping the agent and clearing isDrag happen before the VR check, so they apply on
            // every device.
            Agent.StopUpdate();
            Agent.isDrag = false;
            if (support == SupportDevice.VR)
            {
                return;
            }

            if (Agent._rotateGo == null)
            {
                RotateEveOnDragEnd(Agent.gameobject, eventData, Agent.isLimitAxis);
            }
            else
            {
                RotateEveOnDragEnd(Agent._rotateGo, eventData, Agent.isLimitAxis);
            }
        }
        void RotateEveOnDragEnd(GameObject go, SRVLCustomEventData eventData, bool isLimitAxis = true)
        {
            SRVLCustomEventData CustomEventData = eventData;
            if (null == CustomEventData) return;
            // Cleared even when no rotation started, so the next drag picks its collider afresh.
            Agent.currentDragCollider = null;
            if (!Agent.bBeginRotate)
            {
                return;
            }
            // 设置为不可旋转
            Agent.bBeginRotate = false;

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.dragTran.eulerAngles;//旋转结束时想得到的欧拉角
            m_cCallBackInfo.m_strType = RotateStrType.EndRotate;
            if (isLimitAxis)
            {
                AngleRange AR = Agent.m_dicRanges[Agent.type];
                if (AR.bSetRange)
                {
                    // Progress is the running sum's share of the range, clamped. With Min 0 and
                    // MAX 90, a sum of 45 gives 0.5, and a sum of 120 gives 1.33, clamped to 1.
                    m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                    m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
                }
                else
                {
                    m_cCallBackInfo.m_fProcess = 0;
                }
            }

            // Focus stays true only if the pointer still rests on something that checkBoxObject
            // matches with the rotated object.
            m_cCallBackInfo.m_bFocus = (eventData.pointerEnter != null) && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, go);



            Agent.CallBackInvoke(CustomEventData.customButton, m_cCallBackInfo);
            // Cleared after the callback, since the end angles above were read from it.
            Agent.dragTran = null;

        }

        // The agent hands every manipulate the release; this one ends its rotation on the drag's end.
        public void OnUp(SRVLCustomEventData eventData)
        {
        }

        public void OnDown(SRVLCustomEventData eventData, bool isTrigger = false)
        {
            // Clears isTrigger whatever the argument, so this path measures from raycast hits. It
            // also records the pressed object for CheckEnableRotate and the ignore list.
            Agent.isTrigger = false;
            Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
        }

        public void process()
        {

            // Acts only while a touch drag or VR move is active.
            if (Agent.isDrag || Agent.VRMove)
            {
                // A fallback Rotate callback is sent only when the stored Euler angles have
                // near-zero length. The Reset below runs on every active call.
                if (m_cCallBackInfo.m_v3EulerAngles.magnitude < 0.00001f)
                {
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
                    m_cCallBackInfo.m_v3Offset = Vector3.zero;
                    m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;//旋转时获得初始化的信息
                    m_cCallBackInfo.m_strType = RotateStrType.Rotate;
                    if (Agent.isLimitAxis)
                    {
                        AngleRange AR = Agent.m_dicRanges[Agent.type];
                        if (AR.bSetRange)
                        {
                            m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                            m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
                        }
                    }
                    // Agent.data is filled by OnDrag; before the first OnDrag there is no button
                    // to report.
                    if (Agent.data != null)
                        Agent.CallBackInvoke(Agent.data.customButton, m_cCallBackInfo);
                }
                m_cCallBackInfo.Reset();
            }
        }
        /// <summary>
        /// 接口启用信息
        /// </summary>
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>
        /// 检测是否能旋转
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private bool CheckEnableRotate(SRVLCustomEventData eventData)
        {
            if (eventData == null)
            {
                return false;
            }

            // A missing interactive object is logged and blocks rotation, as do an empty button
            // table and a button absent from it.
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return false;
            }
            // 如果没有实现接口则直接返回
            if (dicInteractiveInfo.Count == 0)
            {
                return false;
            }

            // 如果当前点击键值不在启用列表中则结束旋转
            if (!dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                return false;
            }
            if (dicInteractiveInfo.Count <= 0)
            {
                return false;
            }

            // The first check of a drag picks the collider, from the trigger object or the current
            // raycast, unless OnDown already set it. Later checks reuse it.
            if (Agent.currentDragCollider == null)
            {
                if (Agent.isTrigger)
                {
                    Agent.currentDragCollider = eventData.triggerObject;
                }
                else
                {
                    Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
                }
            }

            // An ignored collider vetoes the rotation. The lookup is skipped when the ignore list
            // is empty.
            if (Agent.currentDragCollider != null && Agent.GetIgnoreObjectCount() != 0)
            {
                if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取旋转范围内的值
        /// </summary>
        /// <param name="AR"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private float GetRotateValue(AngleRange AR, float angle)
        {
            // Adds the step to the range's running sum and returns that sum clamped to [Min, MAX]
            // when a range is set; the sum itself stays unclamped. For example, with MAX 90, sum
            // 85 and step 10, the sum becomes 95 and 90 is returned.
            float rotateVal = 0;
            AR.m_fRotateSum += angle;
            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    rotateVal = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    rotateVal = AR.Min;
                }
                else
                {
                    rotateVal = AR.m_fRotateSum;
                }
            }
            else
            {
                rotateVal = AR.m_fRotateSum;
            }

            return rotateVal;
        }

        /// <summary>
        /// 返回平面上一点生成的射线在平面上的交点
        /// </summary>
        /// <param name="type"></param>
        /// <param name="PointPosition"></param>
        /// <param name="ScreenPos"></param>
        /// <param name="OtherPointInPlane"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        private Vector3 GetWorldPointInPlane(RotateType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane, Vector3 planeNormal, bool IsVR = false, Vector3 pos = default(Vector3), Vector3 doc = default(Vector3))
        {

            // Fails hard without a camera, since no ray can be built.
            if (Agent.camera == null)
            {
                throw new Exception("Can't Find Main Camera!");
            }

            Vector3 rotarePoint;
            // The line starts at ScreenToWorldPoint of the 2D position, whose depth is zero, and
            // runs along the pointer ray to meet the plane through OtherPointInPlane.
            if (!IsVR)
            {
                //射线
                Ray ray = Agent.camera.ScreenPointToRay(ScreenPos);
                //通过射线与平面计算交点
                rotarePoint = CalculateUtility.CalculateIntersectionOfLineAndPlane
                    (Agent.camera.ScreenToWorldPoint(ScreenPos), ray.direction, planeNormal, OtherPointInPlane);
            }
            else
            {
                // VR case projects pos onto the plane by moving along its normal.
                rotarePoint = CalculateUtility.CalculateIntersectionOfLineAndPlane
                    (pos, planeNormal, planeNormal, OtherPointInPlane);
            }
            return rotarePoint;

        }

        /// <summary>
        /// 设置旋转
        /// </summary>
        /// <param name="go"></param>
        /// <param name="point"></param>
        /// <param name="mouseDeltaMag"></param>
        private void SetRotation(GameObject go, Vector3 point, float mouseDeltaMag = 0)
        {
            // 以对应点为准
            Vector3 localCurPoint = Agent.gameobject.transform.InverseTransformPoint(point);
            // The new point and the previous one are both taken into the object's local space, so
            // the from-to rotation between their directions gives the angle swept on the plane.
            Vector3 localSourcePoint = Agent.gameobject.transform.InverseTransformPoint(Agent.worldPoint);
            float angle = 0;
            AngleRange AR = Agent.m_dicRanges[Agent.type];

            float rotateVal = 0;
            Quaternion rotation = Quaternion.identity;
            // The raw step is the swept rotation's Euler component on the plane's axis: y for XZ,
            // z for XY, x for YZ.
            rotation.SetFromToRotation(localSourcePoint.normalized, localCurPoint.normalized);
            // Running sum before this step, kept to compute the clamped change afterwards.
            float lastRotateSum = AR.m_fRotateSum;
            switch (Agent.type)
            {
                case RotateType.XZ:
                    angle = rotation.eulerAngles.y;
                    // Wraps to the range -180 to 180, so a small sweep the other way reads
                    // negative: 350 becomes -10.
                    if (angle > 180)
                    {
                        angle -= 360;
                    }
                    // In screen-space mode or on PC, only the sign of the sweep is kept and the
                    // size comes from the pointer delta. With no sweep, the sign follows the
                    // vertical offset from the previous point.
                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (angle > 0)
                        {
                            angle = mouseDeltaMag;
                        }
                        else if (angle < 0)
                        {
                            angle = -mouseDeltaMag;
                        }
                        else
                        {
                            angle = ((point - Agent.worldPoint).y > 0) ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }
                    m_cCallBackInfo.m_v3Offset = new Vector3(0, angle, 0);

                    // rotateVal becomes this step's change in the clamped total, that is the new
                    // clamped total minus the previous one kept in LocalEularAngle. For example,
                    // previous 85, MAX 90 and step 10 give a clamped total of 90 and a turn of 5
                    // degrees.
                    rotateVal = GetRotateValue(AR, angle);
                    float y = rotateVal;
                    // On the first step after isInit, the gap between LocalEularAngle and
                    // initEularAngle is added once instead, and then the flag is cleared.
                    if (Agent.isInit)
                    {
                        rotateVal += Agent.LocalEularAngle.y - Agent.initEularAngle.y;
                        Agent.isInit = false;
                        Agent.initEularAngle.y = Agent.LocalEularAngle.y;
                    }
                    else
                    {
                        rotateVal -= Agent.LocalEularAngle.y;
                    }

                    // Stores the clamped total for the next step's difference.
                    Agent.LocalEularAngle.y = y;
                    break;
                // Same steps as XZ, on z; with no sweep, the sign follows the horizontal offset.
                case RotateType.XY:
                    angle = rotation.eulerAngles.z;
                    if (angle > 180)
                    {
                        angle -= 360;
                    }
                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (angle > 0)
                        {
                            angle = mouseDeltaMag;
                        }
                        else if (angle < 0)
                        {
                            angle = -mouseDeltaMag;
                        }
                        else
                        {
                            angle = ((point - Agent.worldPoint).x > 0) ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }
                    m_cCallBackInfo.m_v3Offset = new Vector3(0, 0, angle);
                    rotateVal = GetRotateValue(AR, angle);
                    float z = rotateVal;
                    if (Agent.isInit)
                    {
                        rotateVal += Agent.LocalEularAngle.z - Agent.initEularAngle.z;
                        Agent.isInit = false;
                        Agent.initEularAngle.z = Agent.LocalEularAngle.z;
                    }
                    else
                    {
                        rotateVal -= Agent.LocalEularAngle.z;
                    }

                    Agent.LocalEularAngle.z = z;
                    break;
                // Same steps as XZ, on x.
                case RotateType.YZ:
                    angle = rotation.eulerAngles.x;
                    if (angle > 180)
                    {
                        angle -= 360;
                    }
                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (angle > 0)
                        {
                            angle = mouseDeltaMag;
                        }
                        else if (angle < 0)
                        {
                            angle = -mouseDeltaMag;
                        }
                        else
                        {
                            angle = ((point - Agent.worldPoint).y > 0) ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }
                    m_cCallBackInfo.m_v3Offset = new Vector3(angle, 0, 0);
                    rotateVal = GetRotateValue(AR, angle);
                    float x = rotateVal;
                    if (Agent.isInit)
                    {
                        rotateVal += Agent.LocalEularAngle.x - Agent.initEularAngle.x;
                        Agent.isInit = false;
                        Agent.initEularAngle.x = Agent.LocalEularAngle.x;
                    }
                    else
                    {
                        rotateVal -= Agent.LocalEularAngle.x;
                    }
                    Agent.LocalEularAngle.x = x;
                    break;
            }

            // 通过围绕指定轴的旋转角度创建旋转。    
            var q1 = Quaternion.AngleAxis(rotateVal, Agent.normal);

            // Premultiplying turns the object about the normal captured at drag begin.
            if (Agent.EnableCtrl)
            {
                go.transform.rotation = q1 * go.transform.rotation;
            }

            float nowRotateSum = AR.m_fRotateSum;

            // Both sums are clamped so the reported offset covers only the change inside the
            // range.
            if (AR.bSetRange)
            {
                if (lastRotateSum > AR.MAX)
                {
                    lastRotateSum = AR.MAX;
                }
                else if (lastRotateSum < AR.Min)
                {
                    lastRotateSum = AR.Min;
                }
                if (nowRotateSum > AR.MAX)
                {
                    nowRotateSum = AR.MAX;
                }
                else if (nowRotateSum < AR.Min)
                {
                    nowRotateSum = AR.Min;
                }
                m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);

            }

            // The offset sent to callbacks becomes the clamped change along the plane's axis,
            // replacing the raw one set above.
            switch (Agent.type)
            {
                case RotateType.XY:
                    m_cCallBackInfo.m_v3Offset = Vector3.forward * (nowRotateSum - lastRotateSum);
                    break;
                case RotateType.XZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.up * (nowRotateSum - lastRotateSum);
                    break;
                case RotateType.YZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.right * (nowRotateSum - lastRotateSum);
                    break;

            }
            // Without control the object did not turn, so the clamped change is taken back out of
            // the running sum.
            if (!Agent.EnableCtrl)
                GetRotateValue(AR, -nowRotateSum + lastRotateSum);
            // The next step measures its sweep from this point.
            Agent.worldPoint = point;
        }

        /// <summary>
        /// 欧拉角变换，处理正负绕转情况
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private Vector3 ClmpEularAngle(Vector3 v)
        {
            // Maps each component of a difference of two 0 to 360 Euler angles into the range -180
            // to 180. For example, -345 becomes 15 and 200 becomes -160.
            v.x = v.x > 180 ? v.x - 360 : v.x;
            v.y = v.y > 180 ? v.y - 360 : v.y;
            v.z = v.z > 180 ? v.z - 360 : v.z;
            v.x = v.x < -180 ? v.x + 360 : v.x;
            v.y = v.y < -180 ? v.y + 360 : v.y;
            v.z = v.z < -180 ? v.z + 360 : v.z;
            return v;
        }
        void CheckAngelIsChange()
        {
            // Detects that the flag object was turned on the plane's axis by something other than
            // this manipulator; only range-tracked axes are checked.
            if (!Agent.isLimitAxis)
            {
                return;
            }
            AngleRange AR = Agent.m_dicRanges[Agent.type];
            // Normalises into (0, 360]: -30 gives 330, 370 gives 10 and 0 gives 360.
            float m_fRotateSum = AR.m_fRotateSum % 360 > 0 ? AR.m_fRotateSum % 360 : AR.m_fRotateSum % 360 + 360;
            float tempAngle = m_fRotateSum;

            switch (Agent.type)
            {
                case RotateType.XY:
                    // Measured turn of the flag object since the baseline, normalised the same way
                    // below.
                    tempAngle = Agent.FlagObj.transform.localEulerAngles.z - Agent.initEularAngle.z;
                    break;
                case RotateType.XZ:
                    tempAngle = Agent.FlagObj.transform.localEulerAngles.y - Agent.initEularAngle.y;
                    break;
                case RotateType.YZ:
                    tempAngle = Agent.FlagObj.transform.localEulerAngles.x - Agent.initEularAngle.x;
                    break;
            }

            tempAngle = tempAngle % 360 > 0 ? tempAngle % 360 : tempAngle % 360 + 360;
            // A mismatch over 0.01 degrees re-bases. The old baseline moves into LocalEularAngle,
            // the current angles become the baseline, and isInit makes the next SetRotation add
            // their gap once.
            if (Math.Abs(tempAngle - m_fRotateSum) > 0.01f)
            {
                Agent.LocalEularAngle = Agent.initEularAngle;
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles;
                Agent.isInit = true;
            }
        }
    }
}
