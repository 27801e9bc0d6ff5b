/*
 * Turns VR controller press, drag and release events into rotation of an agent-held object
 * (Agent.FlagObj), then reports each step through Agent.CallBackInvoke with a filled
 * SRInteractiveData. All gesture state lives on the shared SRPerformanceRotateAgent, so SetAgent
 * must run before any handler. OnDown picks one of three paths: a controller-following wrapper
 * hierarchy (limited axis, Mode1), a plane-constrained rotation set up by RotateOnBeginDrag
 * (limited axis, Mode2), or free rotation driven by controller motion. OnBeginDrag and OnDrag act
 * only while Agent.VRMove is set, and OnUp or OnEndDrag clear it. process reports the current
 * angles when a drag is active but OnDrag has not filled the callback data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRInputDeviceLib;
using UnityEngine.EventSystems;
using Autofac;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using MinoLix;
using MinoLix.VLEventSystems;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// ISRRotateManipulate实现
    /// VR手柄射线旋转操作
    /// </summary>
    [Register(typeof(ISRRotateManipulate), "VRRay")]
    class SRRotateVRRayManipulate : ISRRotateManipulate
    {
        /// <summary>
        /// Shared gesture state set by SetAgent; every handler below reads and writes it, so it
        /// must be assigned before the first event arrives.
        /// </summary>
        public SRPerformanceRotateAgent Agent;

        /// <summary>支持设备</summary>
        public SupportDevice support { get; set; }

        /// <summary>回调属性</summary>
        public SRInteractiveData m_cCallBackInfo { get; set; }

        /// <summary>可交互物体集合（SR150/SR500使用）</summary>
        public Dictionary<string, Action<SRInteractiveData>> dicInteractiveInfo { get; set; }

        /// <summary>是否可交互（SR150/SR500使用）</summary>
        public bool isEnable { get; set; }

        /// <summary>
        /// The as-cast leaves Agent null when the given performance object is not a
        /// SRPerformanceRotateAgent.
        /// </summary>
        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceRotateAgent;
        }

        public void OnDown(SRVLCustomEventData eventData, bool isTriggle = false)
        {
            // Runs before every check, so each press starts the agent's update; OnUp pairs it with
            // StopUpdate.
            Agent.StartUpdate( -1);
            Agent.isTrigger = isTriggle;
            // Clearing the collider and setting isTrigger first lets CheckEnableRotate capture the
            // collider from the right source for this press.
            Agent.currentDragCollider = null;
            if (support == SupportDevice.None)
                return;
            if (!CheckEnableRotate(eventData))
                return;

            // The hold is taken before the multi-drag and zero-handle checks, so it stays in place
            // even when the press stops at those checks.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle,
                Agent.gameobject, Agent.isSupportMutilHandleControl);

            if (Agent.CheckObjectMutilDrag(eventData.handle)) return;

            if (eventData.handle == 0)
                return;

            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode==RotateMode.Mode1)
                {
                    // In trigger mode the object's own position stands in for the ray hit point.
                    Vector3 RVectItamLocaltion = Vector3.zero;//射线碰撞点位置
                    if (isTriggle) RVectItamLocaltion = Agent.gameobject.transform.position;
                    else RVectItamLocaltion = eventData.pointerCurrentRaycast.worldPosition;
                    var gamepad = SRVLInputManager.GetGamePad(eventData.handle);
                    if (gamepad != null)
                    {
                        // When the hit point is not within _fVRDis of the controller and this is
                        // not a trigger press, Mode1 returns without setting VRMove, so the drag
                        // handlers ignore the rest of the gesture.
                        if ((gamepad != null && Vector3.Distance(RVectItamLocaltion, gamepad.gameobject.transform.position) < Agent._fVRDis) || isTriggle)//射线控制旋转时，射线碰撞点离移动对象位置过近的时候则以手柄位置为球心距离对象最近的位置的娃娃的切线作为旋转目标
                        {
                            // The root copies FlagObj's world pose, and the wrapper sits at the
                            // root's origin with the controller's rotation at press time. The
                            // object child then takes FlagObj's pose inside the wrapper. Later
                            // rotating the wrapper to the current controller rotation turns the
                            // child by the controller's change since the press. For example, 30°
                            // more yaw on the controller turns the child 30° about the root
                            // origin.
                            Agent.VRRotateWrapperRoot= new GameObject("RotateWraperRoot");
                            Agent.VRRotateWrapperRoot.transform.parent = Agent.FlagObj.transform.parent;
                            Agent.VRRotateWrapperRoot.transform.position = Agent.FlagObj.transform.position;
                            Agent.VRRotateWrapperRoot.transform.rotation = Agent.FlagObj.transform.rotation;
                            Agent.VRRotateWrapper = new GameObject("RotateWraper");
                            Agent.VRRotateWrapper.transform.parent = Agent.VRRotateWrapperRoot.transform;
                            Agent.VRRotateWrapper.transform.localPosition = Vector3.zero;
                            Agent.VRRotateWrapper.transform.rotation = gamepad.gameobject.transform.rotation;
                            Agent.VRRotateObj = new GameObject("RotateWraperObj");
                            Agent.VRRotateObj.transform.parent = Agent.VRRotateWrapper.transform;   
                            Agent.VRRotateObj.transform.position = Agent.FlagObj.transform.position;
                            Agent.VRRotateObj.transform.rotation = Agent.FlagObj.transform.rotation;
                            Agent.VRMove = true;
                            return;
                        }
                    }
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    // Mode2 stores the start point, plane normal and range state that
                    // VRRotateOnDrag and SetRotation read later.
                    RotateOnBeginDrag(Agent.FlagObj, eventData);
                    Agent.VRMove = true;
                    return;
                }
            }
            else 
            {
                // Free rotation also runs RotateOnBeginDrag, although OnDrag's free path only
                // reads Agent.camera and the controller deltas from it.
                RotateOnBeginDrag(Agent.FlagObj, eventData);
                Agent.VRMove = true;
            }

        }

        public void OnUp(SRVLCustomEventData eventData)
        {
            // Stops the update before any check, matching the unconditional StartUpdate in OnDown.
            Agent.StopUpdate();
            if (support == SupportDevice.None)
                return;
            if (!CheckEnableRotate(eventData))
                return;

            if (Agent.CheckObjectMutilDrag(eventData.handle)) return;

            if (eventData.handle == 0)
                return;
            if (Agent.isLimitAxis) {
                if (Agent.rotateMode== RotateMode.Mode1)
                {
                    if (Agent.VRMove)
                    {
                        // The root was parented to FlagObj's parent in OnDown, so this parent
                        // assignment keeps FlagObj where it was. Destroying the root also removes
                        // the wrapper and wrapper-object children created under it.
                        Agent.FlagObj.transform.parent = Agent.VRRotateWrapperRoot.transform.parent;
                        if (Agent.VRRotateWrapperRoot != null) UnityEngine.Object.Destroy(Agent.VRRotateWrapperRoot);
                    }
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    // Mode2 tears down any wrapper objects still present, destroying the child
                    // object first and then the root after FlagObj's parent is restored.
                    if (Agent.VRRotateObj != null) UnityEngine.Object.Destroy(Agent.VRRotateObj);
                    if (Agent.VRRotateWrapperRoot != null)
                    {
                        Agent.FlagObj.transform.parent = Agent.VRRotateWrapperRoot.transform.parent;
                        UnityEngine.Object.Destroy(Agent.VRRotateWrapperRoot);
                    } 
                }
            }
            
            // Reached only when every check above passes; on an early return VRMove keeps its
            // value.
            Agent.VRMove = false;
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.None)
                return;
            // Only gestures that OnDown accepted, by setting VRMove, go on to rotate.
            if (!Agent.VRMove)
                return;
            if (!CheckEnableRotate(eventData))
                return;
            if (eventData.handle == 0)
                return;
            // Takes the hold again for this handle, with the same multi-handle flag as OnDown.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle,
                Agent.gameobject, Agent.isSupportMutilHandleControl);

            if (Agent.CheckObjectMutilDrag(eventData.handle)) return;

            m_cCallBackInfo.Reset();
            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    var gamepad = SRVLInputManager.GetGamePad(eventData.handle);
                    if (gamepad != null) {
                        if (gamepad.gameobject != null)
                        {
                            // The child wrapper object follows the controller, and with EnableCtrl
                            // its world rotation is copied onto the real object. Without
                            // EnableCtrl the object stays put, but the callback is still sent.
                            Agent.VRRotateWrapper.transform.rotation = gamepad.gameobject.transform.rotation;//射线控制设置射线指向射线碰撞点的方向 修改手柄的值就会反映到虚拟的手柄上
                           
                            if (Agent.EnableCtrl)
                            {
                                Agent.FlagObj.transform.rotation = Agent.VRRotateObj.transform.rotation;
                            }
                        }
                    }
                } else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    VRRotateOnDrag(Agent.FlagObj,eventData);
                }
            }
            // The begin event always reports a zero offset, whatever rotation Mode1 or Mode2 has
            // just applied.
            m_cCallBackInfo.m_strInteractiveType=InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            m_cCallBackInfo.m_strType = RotateStrType.BeginRotate;
            Agent.CallBackInvoke(eventData.customButton,m_cCallBackInfo);
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.None)
                return;
            if (!Agent.VRMove)
                return;
            if (!CheckEnableRotate(eventData))
                return;
            if (Agent.CheckObjectMutilDrag(eventData.handle)) return;

            if (eventData.handle == 0)
                return;
            // Stored so that process can later call back with the same custom button.
            Agent.data = eventData;

            m_cCallBackInfo.Reset();

            // Snapshot of the angles before this step. The quaternion variable is overwritten
            // below with the rotation after the step, so the reported offset is "after minus
            // before".
            Vector3 RotateBeginEulerAngle = Agent.FlagObj.transform.eulerAngles;
            Quaternion RotateBeginQuaternion = Agent.FlagObj.transform.rotation;
            if (Agent.isLimitAxis) {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    var gamepad = SRVLInputManager.GetGamePad(eventData.handle);
                    if (gamepad != null)
                    {
                        if (gamepad.gameobject != null)
                        {
                            Agent.VRRotateWrapper.transform.rotation = gamepad.gameobject.transform.rotation;//射线控制设置射线指向射线碰撞点的方向 修改手柄的值就会反映到虚拟的手柄上
                           
                            if (Agent.EnableCtrl)
                            {
                                Agent.FlagObj.transform.rotation = Agent.VRRotateObj.transform.rotation;
                            }
                            // Taken from the wrapper object rather than FlagObj, so the offset is
                            // computed even when EnableCtrl is off. If no gamepad or gamepad
                            // object is found, the quaternion stays unchanged and the offset is
                            // zero.
                            RotateBeginQuaternion = Agent.VRRotateObj.transform.rotation;
                        }
                    }
                    Vector3 angle = ClmpEularAngle(RotateBeginQuaternion.eulerAngles - RotateBeginEulerAngle);
                    m_cCallBackInfo.m_v3Offset = angle;
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    // Mode2 writes m_v3Offset and m_fProcess itself inside SetRotation.
                    VRRotateOnDrag(Agent.FlagObj, eventData);
                }
            }
            else
            {
                // Scales the controller movement; a 0.01 step on x becomes 2 before the
                // camera-space conversion below.
                Vector3 delta = eventData.controllerDelta * 200;//手柄移动的速度
                // Vector from the object to the event's previous-frame position. Both it and delta
                // are moved into camera space so that their x, y and z read as camera right, up
                // and forward.
                Vector3 deltaLoacl = eventData.previousFramePosition - Agent.gameobject.transform.position;
                Quaternion inverse = Quaternion.Inverse(Agent.camera.transform.rotation);
                delta = inverse * delta;
                deltaLoacl = inverse * deltaLoacl;

                // Compares squared lengths. With bounds extents of (0.5, 0.5, 0.5) the limit is
                // 0.75 + 0.1 = 0.85, so a point 1 unit away (1 > 0.85) takes the far branch.
                var hitSphere = CalculateUtility.GetColliderBounds(Agent.gameobject.transform, null);
                var dist = hitSphere.extents.sqrMagnitude + 0.1f;
                float dis = deltaLoacl.sqrMagnitude;
                if (dist < dis)
                {
                    // The axes flip with the sign of the camera-space z offset. When |z| is under
                    // 0.1 the point is nearly level with the object in depth, so both axes switch
                    // to the camera's forward direction, signed by the y or x offset.
                    var Up = deltaLoacl.z > 0 ? Agent.camera.transform.up : -Agent.camera.transform.up;
                    Up = Mathf.Abs(deltaLoacl.z) < 0.1f ? (deltaLoacl.y > 0 ? -Agent.camera.transform.forward : Agent.camera.transform.forward) : Up;
                    var rht = deltaLoacl.z > 0 ? -Agent.camera.transform.right : Agent.camera.transform.right;
                    rht = Mathf.Abs(deltaLoacl.z) < 0.1f ? (deltaLoacl.x > 0 ? Agent.camera.transform.forward : -Agent.camera.transform.forward) : rht;
                  
                    // Two degrees per unit of scaled delta; a 0.01 controller move on x gives 2,
                    // which turns the object 4° about Up.
                    Quaternion rotateUp = Quaternion.AngleAxis(2 * delta.x, Up);
                    Quaternion rotateRht = Quaternion.AngleAxis(2 * delta.y, rht);
                    if (Agent.EnableCtrl)
                    {
                        Agent.FlagObj.transform.rotation = rotateUp * Agent.FlagObj.transform.rotation;
                        Agent.FlagObj.transform.rotation = rotateRht * Agent.FlagObj.transform.rotation;
                        RotateBeginQuaternion = Agent.FlagObj.transform.rotation;
                    }
                    else
                    {
                        // Without EnableCtrl the same two rotations are only composed into the
                        // local quaternion, so the callback still reports the offset they would
                        // produce.
                        RotateBeginQuaternion = rotateUp * Agent.FlagObj.transform.rotation;
                        RotateBeginQuaternion = rotateRht * RotateBeginQuaternion;
                    }
                }
                else
                {
                    // The rotation axis is the normal of the plane through the object, the
                    // previous point and that point moved by the controller delta. The angle is
                    // the squared scaled length, which a rotation does not change. A 0.01 move
                    // gives 2² = 4°, and a 0.02 move gives 16°.
                    Vector3 fa = CalculateUtility.Calculate3PointsPlaneNormal(Agent.gameobject.transform.position, eventData.previousFramePosition, eventData.previousFramePosition + eventData.controllerDelta);
                    Quaternion rotateXYZ = Quaternion.AngleAxis(delta.sqrMagnitude, fa);
                    if (Agent.EnableCtrl)
                    {
                        Agent.FlagObj.transform.rotation = rotateXYZ * Agent.FlagObj.transform.rotation;
                        RotateBeginQuaternion = Agent.FlagObj.transform.rotation;
                    }
                    else
                    {
                        RotateBeginQuaternion = rotateXYZ * Agent.FlagObj.transform.rotation;
                    }
                }
                // Euler differences can jump across the 0/360 wrap. For example, 10 − 350 = −340
                // becomes +20 after clamping.
                Vector3 angle = ClmpEularAngle(RotateBeginQuaternion.eulerAngles - RotateBeginEulerAngle);
                m_cCallBackInfo.m_v3Offset = angle;
            }
            m_cCallBackInfo.m_strType = RotateStrType.Rotate;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            // The current euler angles are written here, which is what process checks to tell
            // whether a drag event has already reported in.
            m_cCallBackInfo.m_v3EulerAngles= Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        /// <summary>
        /// VR手柄射线拖动物体旋转
        /// </summary>
        /// <param name="go"></param>
        /// <param name="eventData"></param>
        private void VRRotateOnDrag(GameObject go, SRVLCustomEventData eventData)
        {
            // bBeginRotate is set only by RotateOnBeginDrag, and only after it finds a camera.
            if (!Agent.bBeginRotate) return; //必须先OnBeginDrag
            Ray ray;
            // When the gamepad has no ray, a default Ray is used; its direction only feeds the doc
            // parameter.
            if (SRVLInputManager.GetGamePad(eventData.handle).GetGamePadRay().HasValue) ray = SRVLInputManager.GetGamePad(eventData.handle).GetGamePadRay().Value; else ray = new Ray();
            // With IsVR true, GetWorldPointInPlane runs its line from the controller position
            // along Agent.normal and meets the rotation plane through dragTran.position. The
            // screen position, type and ray direction passed here do not affect that result.
            Vector3 point = GetWorldPointInPlane(Agent.type, Agent.dragTran.position, eventData.position, Agent.dragTran.position, Agent.normal, true, SRVLInputManager.GetGamePad(eventData.handle).gameobject.transform.position, ray.direction);
            SetRotation(go, point);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.None)
                return;
            // Cleared before the checks, so the CheckEnableRotate call below captures the collider
            // under the pointer now.
            Agent.currentDragCollider = null;
            if (!CheckEnableRotate(eventData))
                return;

            if (Agent.CheckObjectMutilDrag(eventData.handle)) return;

            // Passing null as the object releases this handle's hold; this happens before the
            // zero-handle check.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, Agent.isSupportMutilHandleControl);

            if (eventData.handle == 0)
                return;
            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = RotateStrType.EndRotate;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            // Cleared last, so the end callback above is still sent while the gesture counts as
            // active.
            Agent.VRMove = false;
        }

        /// <summary>
        /// 旋转开始
        /// </summary>
        private void RotateOnBeginDrag(GameObject go, SRVLCustomEventData eventData)
        {
            // Both branches set tempScreenRotate to false, so after this method it is always
            // false.
            if (!Agent.bScreenRotate)    //检查没有屏幕旋转
            {
                Agent.tempScreenRotate = false;
            }
            else    //检查是否异常 ，视线异常
            {
                Agent.tempScreenRotate = false;
            }
            // Without a camera this returns before bBeginRotate is set, so VRRotateOnDrag does
            // nothing unless an earlier gesture left bBeginRotate true.
            if (Agent.camera == null)
                return;
            //存储旋转起始点
            if(!Agent.isTrigger)   Agent.worldPoint = eventData.pointerPressRaycast.worldPosition;
            else  Agent.worldPoint = eventData.triggerObject.gameObject.transform.position; 
            // For example, with the camera 5 units from the hit point, the object 0.5 units away
            // and a 10° angle between the two directions, both tests pass and dis drops to 0.0001.
            Agent.dis = Vector3.Distance(Agent.worldPoint, Agent.camera.transform.position);
            if (Agent.dis > Vector3.Distance(Agent.worldPoint, Agent.gameobject.transform.position) && Vector3.Angle(Agent.worldPoint-Agent.gameobject.transform.position, Agent.worldPoint - Agent.camera.transform.position)<60f) //射线XY旋转优化，如果摄像机目标点之间的距离大于摄像机旋转对象之间的距离则是按路程增量计算（防止摄像机外头射线打目标点旋转导致旋转转不过来问题）
            {
                Agent.dis = 0.0001f;
            }
            // The rotation plane passes through this transform's position and uses the normal
            // chosen below.
            Agent.dragTran = Agent.gameobject.transform;   //对象位置
            Agent.bBeginRotate = true;

            // Each plane type takes the object's own perpendicular axis. Any other type keeps the
            // normal left by an earlier gesture.
            if (Agent.type == RotateType.XZ)   //确定旋转轴  旋转平面的法向量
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

            if (Agent.isLimitAxis)    //约束旋转角度检测，设置当前旋转累计角度RotateSum，  
            {
                // m_dicRanges must hold an entry for the current type, or the lookup throws. The
                // stored sum is clamped into [Min, MAX] here so a new gesture starts inside the
                // range.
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

            if (Agent.isInit)
            {
                // Recorded so that the first SetRotation of a gesture can offset its angle from
                // this starting local rotation.
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles;
            }
        }

        public void process()
        {
            // Acts only while a drag or a VR rotation gesture is active.
            if (Agent.isDrag || Agent.VRMove)
            {
                // Near-zero euler angles in the callback data mean OnDrag has not filled it since
                // it was last reset, so this sends a Rotate report with a zero offset and the
                // object's current angles.
                if (m_cCallBackInfo.m_v3EulerAngles.magnitude < 0.00001f)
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
                            // Fraction of the allowed range already used. With Min 0, MAX 90 and a
                            // sum of 45 it gives 0.5, and the clamp keeps it within 0 to 1 when
                            // the sum has run past a limit.
                            m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                            m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
                        }
                    }
                    // Agent.data is only set in OnDrag; until the first drag event no callback is
                    // sent.
                    if (Agent.data != null)
                    {
                        Agent.CallBackInvoke(Agent.data.customButton, m_cCallBackInfo);
                    }
                }
                m_cCallBackInfo.Reset();
            }
        }

        /// <summary>
        /// Gate shared by every handler. The event must exist, the agent must have an interactive
        /// object, and the event's custom button must be registered in dicInteractiveInfo.
        /// </summary>
        private bool CheckEnableRotate(SRVLCustomEventData eventData)
        {
            if (eventData == null)
                return false;
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return false;
            }
            if (dicInteractiveInfo.Count == 0)
                return false;
            if (!dicInteractiveInfo.ContainsKey(eventData.customButton))
                return false;
            if (dicInteractiveInfo.Count <= 0)
                return false;
            // The collider is captured only once per gesture. OnDown and OnEndDrag clear it, so
            // later events in the same gesture keep the object first hit.
            if (Agent.currentDragCollider == null)
            {
                if (Agent.isTrigger)
                {
                    Agent.currentDragCollider=eventData.triggerObject;
                }
                else
                {
                    Agent.currentDragCollider=eventData.pointerCurrentRaycast.gameObject;
                }
            }
            // Returns false when the captured collider is on the agent's ignore list; an empty
            // list skips the lookup.
            if (Agent.currentDragCollider!=null && Agent.GetIgnoreObjectCount() != 0)
            {
                if (Agent.GetIgnoreObject(Agent.currentDragCollider))
                {
                    return false;
                }
            }
            return true;
        }

       /// <summary>
        /// 限制旋转角度
        /// </summary>
        /// <param name="AR"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private float GetRotateValue(AngleRange AR, float angle)
        {
            // The raw sum always takes the full angle, and only the returned value is clamped.
            // With a sum of 80, MAX 90 and an angle of 15, the sum becomes 95 and 90 is returned.
            // Without a range set, the sum itself is returned.
            float newRotateAngle = 0f;
            AR.m_fRotateSum += angle;
            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    newRotateAngle = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    newRotateAngle = AR.Min;
                }
                else
                {
                    newRotateAngle = AR.m_fRotateSum;
                }
            }
            else
            {
                newRotateAngle = AR.m_fRotateSum;
            }
            return newRotateAngle;
        }

        /// <summary>
        /// 射线控制时射线上点的世界坐标点
        /// </summary>
        /// <param name="type"></param>
        /// <param name="PointPosition"></param>
        /// <param name="ScreenPos"></param>
        /// <param name="OtherPointInPlane"></param>
        /// <param name="planeNormal"></param>
        /// <param name="IsVR"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private Vector3 GetWorldPointInPlane(RotateType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane, Vector3 planeNormal, bool IsVR = false, Vector3 pos=new Vector3(),Vector3 doc=new Vector3())
        {
            // Throws when the agent has no camera, even on the VR path, which does not use it.
            if (Agent.camera == null)
            {
                throw new Exception("Can't Find Main Camera!");
            }
            //实际与平面平行的射线平面交点
            Vector3 actualPoint;
            if (!IsVR)
            {
                // Screen path: the line starts at the world point under the screen position and
                // runs along the camera ray through it, meeting the plane through
                // OtherPointInPlane with normal planeNormal.
                Ray ray = Agent.camera.ScreenPointToRay(ScreenPos);
                actualPoint = CalculateUtility.CalculateIntersectionOfLineAndPlane(Agent.camera.ScreenToWorldPoint(ScreenPos), ray.direction, planeNormal, OtherPointInPlane);
            }
            else
            {
                // VR path: the line starts at pos and runs along the plane normal itself.
                actualPoint = CalculateUtility.CalculateIntersectionOfLineAndPlane(pos, planeNormal, planeNormal, OtherPointInPlane);
            }
            return actualPoint;
        }

        /// <summary>
        /// 设置旋转
        /// </summary>
        /// <param name="point"></param>
        private void SetRotation(GameObject go, Vector3 point, float mouseDeltaMag = 0f)
        {
            // Both the new point and the previous one are taken into the object's local space, so
            // the from-to rotation between their directions measures the swing around the object.
            Vector3 newPoint = Agent.gameobject.transform.InverseTransformPoint(point);
            Vector3 worldPoint = Agent.gameobject.transform.InverseTransformPoint(Agent.worldPoint);
            float newRotate = 0;

            //存储场景相关的旋转角度，然后根据限制旋转角度进行调整 
            AngleRange AR = Agent.m_dicRanges[Agent.type];
            float newRotateAngle = 0f;
            Quaternion rotateQ = Quaternion.identity;
            rotateQ.SetFromToRotation(worldPoint.normalized, newPoint.normalized);

            // Accumulated sum before this step, compared with the sum after it to build the
            // reported offset.
            float TemptProcess = AR.m_fRotateSum;    //记录旋转之前的累计值

            switch (Agent.type)
            {
                case RotateType.XZ:
                    // The euler component about the plane's normal is taken and mapped into (−180,
                    // 180]; for example, 350 becomes −10.
                    newRotate = rotateQ.eulerAngles.y;
                    if (newRotate > 180)
                    {
                        newRotate -= 360;
                    }

                    // In these modes only the sign of the swing is kept and the size comes from
                    // mouseDeltaMag. VRRotateOnDrag passes the default 0, so there the step
                    // becomes 0.
                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.None)
                    {
                        if (newRotate > 0)
                        {
                            newRotate = mouseDeltaMag;
                        }
                        else if (newRotate < 0)
                        {
                            newRotate = -mouseDeltaMag;
                        }
                        else
                        {
                            // With no swing at all, the sign comes from whether the new point lies
                            // above or below the previous one in world y.
                            newRotate = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }

                    m_cCallBackInfo.m_v3Offset = new Vector3(0, newRotate, 0);

                    // Turns the clamped accumulated angle into an incremental step by subtracting
                    // the last value stored in LocalEularAngle. For example, with 80 stored and a
                    // new angle of 15, the clamped sum of 90 gives a step of 10. On a gesture's
                    // first call the difference between the stored value and initEularAngle is
                    // added instead, and isInit is cleared.
                    newRotateAngle = GetRotateValue(AR,newRotate);
                    var temp = newRotateAngle;
                    if (Agent.isInit)    //当启动的时候，基于物体本身当前的轴进行调整，最终的轴为 当前轴+物体本身的轴
                    {
                        newRotateAngle = newRotateAngle + Agent.LocalEularAngle.y - Agent.initEularAngle.y;
                        Agent.isInit = false;
                        Agent.initEularAngle.y = Agent.LocalEularAngle.y;
                    }
                    else
                    {
                        newRotateAngle -= Agent.LocalEularAngle.y;
                    }
                    // Stores the clamped sum so the next call can subtract it.
                    Agent.LocalEularAngle.y = temp;
                    break;
                case RotateType.XY:
                    // Same steps as the XZ case, using the z component and LocalEularAngle.z.
                    newRotate = rotateQ.eulerAngles.z;
                    if (newRotate > 180)
                    {
                        newRotate -= 360;
                    }

                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.None)
                    {
                        if (newRotate > 0)
                        {
                            newRotate = mouseDeltaMag;
                        }
                        else if (newRotate < 0)
                        {
                            newRotate = -mouseDeltaMag;
                        }
                        else
                        {
                            newRotate = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }

                    m_cCallBackInfo.m_v3Offset = new Vector3(0, 0, newRotate);

                    newRotateAngle = GetRotateValue(AR, newRotate);
                    var temp1 = newRotateAngle;
                    if (Agent.isInit)    //当启动的时候，基于物体本身当前的轴进行调整，最终的轴为 当前轴+物体本身的轴
                    {
                        newRotateAngle = newRotateAngle + Agent.LocalEularAngle.z - Agent.initEularAngle.z;
                        Agent.isInit = false;
                        Agent.initEularAngle.z = Agent.LocalEularAngle.z;
                    }
                    else
                    {
                        newRotateAngle -= Agent.LocalEularAngle.z;
                    }
                    Agent.LocalEularAngle.z = temp1;
                    break;
                case RotateType.YZ:
                    // Same steps as the XZ case, using the x component and LocalEularAngle.x.
                    newRotate = rotateQ.eulerAngles.x;
                    if (newRotate > 180)
                    {
                        newRotate -= 360;
                    }

                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.None)
                    {
                        if (newRotate > 0)
                        {
                            newRotate = mouseDeltaMag;
                        }
                        else if (newRotate < 0)
                        {
                            newRotate = -mouseDeltaMag;
                        }
                        else
                        {
                            newRotate = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }

                    m_cCallBackInfo.m_v3Offset = new Vector3(newRotate, 0, 0);

                    newRotateAngle = GetRotateValue(AR, newRotate);
                    var temp2 = newRotateAngle;

                    if (Agent.isInit)    //当启动的时候，基于物体本身当前的轴进行调整，最终的轴为 当前轴+物体本身的轴
                    {
                        newRotateAngle = newRotateAngle + Agent.LocalEularAngle.x - Agent.initEularAngle.x;
                        Agent.isInit = false;
                        Agent.initEularAngle.x = Agent.LocalEularAngle.x;
                    }
                    else
                    {
                        newRotateAngle -=Agent. LocalEularAngle.x;
                    }
                    Agent.LocalEularAngle.x = temp2;

                    break;
            }

            //构建旋转后的四元数
            Quaternion newQuaternion = Quaternion.AngleAxis(newRotateAngle, Agent.normal);

            //设置旋转
            if (Agent.EnableCtrl)
            {
                go.transform.rotation = newQuaternion * go.transform.rotation;
            }
            // Both sums are clamped to the range before they are subtracted. With 80 before and 95
            // after and MAX 90, the reported change is 10, not 15.
            float processProcess = AR.m_fRotateSum;//记录旋转之后的累计度数
            if (AR.bSetRange)
            {
                if (TemptProcess > AR.MAX)
                {
                    TemptProcess = AR.MAX;
                }
                else if (TemptProcess < AR.Min)
                {
                    TemptProcess = AR.Min;
                }
                if (processProcess > AR.MAX)
                {
                    processProcess = AR.MAX;
                }
                else if (processProcess < AR.Min)
                {
                    processProcess = AR.Min;
                }
                m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
            }
            // This replaces the offset written in the switch above with the clamped change along
            // the matching world axis.
            switch (Agent.type)  //旋转的圆盘平行面偏移量(相对上一次的)
            {
                case RotateType.XY:
                    m_cCallBackInfo.m_v3Offset = Vector3.forward * (processProcess - TemptProcess);
                    break;
                case RotateType.XZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.up * (processProcess - TemptProcess);
                    break;
                case RotateType.YZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.right * (processProcess - TemptProcess);
                    break;
            }
            // When the object is not rotated, the clamped change is taken back off the sum. With
            // no range set, this returns the sum to its value before this call.
            if (!Agent.EnableCtrl)
            {
                float rotateed = GetRotateValue(AR, -processProcess + TemptProcess);
            }
            // The next call measures its swing from this point.
            Agent.worldPoint = point;
        }

        /// <summary>
        /// One ±360 step per component is enough for differences of two angles in [0, 360), which
        /// always lie within (−360, 360).
        /// </summary>
        private Vector3 ClmpEularAngle(Vector3 v)
        {
            v.x = v.x > 180 ? v.x - 360 : v.x;
            v.y = v.y > 180 ? v.y - 360 : v.y;
            v.z = v.z > 180 ? v.z - 360 : v.z;
            v.x = v.x < -180 ? v.x + 360 : v.x;
            v.y = v.y < -180 ? v.y + 360 : v.y;
            v.z = v.z < -180 ? v.z + 360 : v.z;
            return v;
        }

        /// <summary>
        /// These interface members have empty bodies, so calling them changes neither the agent nor
        /// the callback data.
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

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
        }

        public void OnUpdate()
        {
        }
    }
}
