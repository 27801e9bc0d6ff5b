using MinoLix.VLEventSystems;
using UnityEngine;
using UnityEngine.EventSystems;

using System.Collections.Generic;
using SRInputPerformanceLib;
using Autofac;

using SRInputEventSystemLib;
using SRInputDeviceLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// The attribute ties this class to ISRRotateManipulate with the key "VRTrigger"; it handles
    /// controller ray and trigger input only.
    /// </summary>
    [RegisterAttribute(typeof(ISRRotateManipulate), "VRTrigger")]
    class SRRotateVRTriggerManipulate : ISRRotateManipulate,
        ISRVRTriggerBeginDragHandler, ISRVRTriggerDragHandler, ISRVRTriggerEndDragHandler,
        ISRVRTriggerPointerDownHandler, ISRVRTriggerPointerUpHandler
    {
        /// <summary>
        /// When this is PC, every rotation handler returns early, although OnDown and OnUp still
        /// start and stop the agent's update first; SetRotation also treats PC as screen mode.
        /// </summary>
        public SupportDevice support
        {
            get;
            set;
        }
        /// <summary>
        /// Single payload shared by all callbacks; the handlers that send a callback reset it
        /// first, then fill type, offset, angles and handle, and process() reads and resets it as
        /// well.
        /// </summary>
        public SRInteractiveData m_cCallBackInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Keyed by custom button name; CheckEnableRotate rejects events when this is empty or
        /// lacks eventData.customButton as a key, so it must be set before any event arrives.
        /// </summary>
        public Dictionary<string, System.Action<SRInteractiveData>> dicInteractiveInfo
        {
            get;
            set;
        }
        public bool isEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Holds all interaction state (target, wrappers, angles, flags); it stays null until
        /// SetAgent, and every handler dereferences it.
        /// </summary>
        public SRPerformanceRotateAgent Agent;

        /// <summary>
        /// The as cast yields null for any ISRPerformance that is not an SRPerformanceRotateAgent,
        /// so pass that type.
        /// </summary>
        public void SetAgent(ISRPerformance agent)
        {
            Agent = agent as SRPerformanceRotateAgent;
        }

        /// <summary>
        ///  手柄build事件
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="isTriggle">是否触发器</param>
        public void OnDown(SRVLCustomEventData eventData, bool isTriggle = false)
        {
            
            // Update starts before any check, so even a rejected or PC press starts it; OnUp stops
            // it in the same way.
            Agent.StartUpdate();
            Agent.isTrigger = isTriggle;
            // Clearing the collider lets CheckEnableRotate below record the object hit by this
            // press as the one being controlled.
            Agent.currentDragCollider = null;


            if (support == SupportDevice.PC)
            {
                return;
            }

            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            /// 占用检测
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, Agent.gameobject, Agent.isSupportMutilHandleControl);
            // Once the object has been claimed for this handle, a true result from
            // CheckObjectMutilDrag ends the press without arming rotation.
            if (Agent.CheckObjectMutilDrag(eventData.handle))
            {
                return;
            }



            // Events with handle 0 never arm rotation, even though the hold above was already
            // attempted.
            if (eventData.handle == 0)
            {
                return;
            }


            // On a limited axis, Mode1 makes the object follow the controller's orientation
            // through wrapper objects, and Mode2 projects the controller onto the rotation plane.
            // Without a limit, RotateOnBeginDrag records the start point and OnDrag turns the
            // object by the controller's movement.
            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    // Distance is measured from the object's position for trigger presses and from
                    // the ray hit point for ray presses.
                    Vector3 tempPosition;
                    /// 判断手柄和交互物体的距离
                    if (isTriggle)
                    {
                        tempPosition = Agent.gameobject.transform.position;
                    }
                    else
                    {
                        tempPosition = eventData.pointerCurrentRaycast.worldPosition;
                    }

                    /// 通过设备事件获取设备
                    var vrdoc = SRVLInputManager.GetGamePad(eventData.handle);
                    if (vrdoc != null)
                    {
                        // Trigger presses skip the distance test; ray presses need the hit point
                        // within Agent._fVRDis of the controller, e.g. 0.3 away with _fVRDis 0.5
                        // passes. When neither holds, VRMove is not set here.
                        if ((vrdoc != null && Vector3.Distance(tempPosition, vrdoc.gameobject.transform.position) < Agent._fVRDis) || isTriggle)
                        {
                            // Builds Root (FlagObj's pose, under FlagObj's parent) > Wrapper
                            // (Root's origin, the controller's current rotation) > Obj (FlagObj's
                            // pose). Because Obj is a child of Wrapper, turning Wrapper to a later
                            // controller rotation turns Obj by the same delta, and OnDrag copies
                            // Obj's rotation onto FlagObj.
                            Agent.VRRotateWrapperRoot = new GameObject("RotateWraperRoot");
                            Agent.VRRotateWrapperRoot.transform.parent = Agent.FlagObj.transform.parent;
                            Agent.VRRotateWrapperRoot.transform.position = Agent.FlagObj.transform.position;
                            Agent.VRRotateWrapperRoot.transform.rotation = Agent.FlagObj.transform.rotation;
                            Agent.VRRotateWrapper = new GameObject("RotateWraper");
                            Agent.VRRotateWrapper.transform.parent = Agent.VRRotateWrapperRoot.transform;
                            Agent.VRRotateWrapper.transform.localPosition = Vector3.zero;
                            Agent.VRRotateWrapper.transform.rotation = vrdoc.gameobject.transform.rotation;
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
                    // Mode2 records the start point, dragTran and plane normal that VRRotateOnDrag
                    // and SetRotation use later.
                    RotateOnBeginDrag(Agent.FlagObj, eventData);
                    Agent.VRMove = true;
                    return;
                }
            }
            else
            {
                // Unlimited rotation records the same start data, and VRMove lets OnBeginDrag and
                // OnDrag proceed.
                RotateOnBeginDrag(Agent.FlagObj, eventData);
                Agent.VRMove = true;

            }

        }


        /// <summary>
        ///  VR手柄build抬起事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnUp(SRVLCustomEventData eventData)
        {
            
            // Stopped before any early return, pairing with StartUpdate in OnDown.
            Agent.StopUpdate();

            if (support == SupportDevice.PC)
            {
                return;
            }

            /// 是否可以操作
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            if (Agent.CheckObjectMutilDrag(eventData.handle))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }

            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    // In Mode1, FlagObj is given the root's parent, and destroying the root
                    // removes the whole Root > Wrapper > Obj tree.
                    if (Agent.VRMove)
                    {
                        Agent.FlagObj.transform.parent = Agent.VRRotateWrapperRoot.transform.parent;
                        if (Agent.VRRotateWrapperRoot != null)
                        {
                            GameObject.Destroy(Agent.VRRotateWrapperRoot);
                        }

                    }
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    // Mode2 destroys VRRotateObj and, when present, the root, after handing the
                    // root's parent back to FlagObj.
                    if (Agent.VRRotateObj != null)
                    {
                        GameObject.Destroy(Agent.VRRotateObj);
                    }
                    if (Agent.VRRotateWrapperRoot != null)
                    {
                        Agent.FlagObj.transform.parent = Agent.VRRotateWrapperRoot.transform.parent;
                        GameObject.Destroy(Agent.VRRotateWrapperRoot);
                    }
                }
            }
            // Reached only when every check above passes; OnEndDrag also clears VRMove.
            Agent.VRMove = false;
        }


        /// <summary>
        /// VR Build按下拖拽手柄射线事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Rejects PC, drags not armed by OnDown (VRMove false), disabled buttons and handle 0,
            // in that order, before claiming the object for the handle.
            if (support == SupportDevice.PC)
            {
                return;
            }

            /// 没开启操作
            if (!Agent.VRMove)
            {
                return;
            }
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }

            // The hold is claimed again at drag start, and the multi-handle check then decides
            // whether this controller may continue.
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, Agent.gameobject, Agent.isSupportMutilHandleControl);

            /// 多个手柄点击检测
            if (Agent.CheckObjectMutilDrag(eventData.handle))
            {
                return;
            }


            /// 交互数据重置
            m_cCallBackInfo.Reset();

            // Mode1 snaps the wrapper to the controller's current rotation so the first drag frame
            // already follows it; Mode2 performs one plane-projection step.
            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    var gamepad = SRVLInputManager.GetGamePad(eventData.handle);
                    if (gamepad != null && gamepad.gameobject != null)
                    {
                        Agent.VRRotateWrapper.transform.rotation = gamepad.gameobject.transform.rotation;
                        // With EnableCtrl false, the wrapper still turns but FlagObj is left as it
                        // is.
                        if (Agent.EnableCtrl)
                        {
                            Agent.FlagObj.transform.rotation = Agent.VRRotateObj.transform.rotation;
                        }
                    }
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    VRRotateOnDrag(Agent.FlagObj, eventData);
                }
            }

            // BeginRotate is sent with zero offset, and m_v3EulerAngles is not set here.
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            m_cCallBackInfo.m_strType = RotateStrType.BeginRotate;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }


        /// <summary>
        /// VR拖拽手柄射线事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC) return;

            if (!Agent.VRMove) return;
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            /// 多个手柄点击检测
            if (Agent.CheckObjectMutilDrag(eventData.handle))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }


            // Keeps the latest event so process() can send callbacks with its customButton on
            // frames without a drag.
            Agent.data = eventData;

            /// 交互数据重置
            m_cCallBackInfo.Reset();

            /// 记录旋转之前的角度
            var startEulerAngles = Agent.FlagObj.transform.eulerAngles;
            // The start angles are captured before any change so the offset is this frame's Euler
            // delta; newRotation defaults to the unchanged rotation.
            var newRotation = Agent.FlagObj.transform.rotation;

            if (Agent.isLimitAxis)
            {
                if (Agent.rotateMode == RotateMode.Mode1)
                {
                    //  方式一：通过VLInputManager来获取设备，主要用来做VR的表现
                    var gamepad = SRVLInputManager.GetGamePad(eventData.handle);
                    if (gamepad != null && gamepad.gameobject != null)
                    {
                        Agent.VRRotateWrapper.transform.rotation = gamepad.gameobject.transform.rotation;
                        if (Agent.EnableCtrl)
                        {
                            Agent.FlagObj.transform.rotation = Agent.VRRotateObj.transform.rotation;
                        }
                        // The offset comes from the wrapper object's rotation, so it is reported
                        // even when EnableCtrl keeps FlagObj still.
                        newRotation = Agent.VRRotateObj.transform.rotation;
                    }

                    // If no gamepad is found, newRotation is unchanged and the offset is zero.
                    m_cCallBackInfo.m_v3Offset = ClmpEularAngle(newRotation.eulerAngles - startEulerAngles);
                }
                else if (Agent.rotateMode == RotateMode.Mode2)
                {
                    // In Mode2, SetRotation writes the offset itself, and only after
                    // RotateOnBeginDrag has set bBeginRotate.
                    VRRotateOnDrag(Agent.FlagObj, eventData);
                }
            }
            // 非限制模式下
            else
            {
                //  方式二：通过SRInputDevice获取基础设备的参数，与VR具体表现无关
                Vector3 mouseDeltaPosition = eventData.controllerDelta * 200;  //获取移动的向量
                // controllerDelta is scaled by 200. Both it and the vector from the object to the
                // controller's previous position are brought into camera space by the inverse
                // camera rotation, so x and y follow the camera's right and up and z its depth.
                Vector3 lineCenter2Pos = eventData.previousFramePosition - Agent.gameobject.transform.position;   //获取以直线中心点为远点的射线
                var rotateQuaternion = Quaternion.Inverse(Agent.camera.transform.rotation); 

                mouseDeltaPosition = rotateQuaternion * mouseDeltaPosition;
                lineCenter2Pos = rotateQuaternion * lineCenter2Pos;

                // The threshold is the squared half-diagonal of the collider bounds plus 0.1. For
                // example, extents (0.5,0.5,0.5) give 0.75 + 0.1 = 0.85, so a previous position
                // farther than about 0.92 from the centre takes the camera-axis branch and a
                // nearer one takes the plane-normal branch.
                float sqrMag = CalculateUtility.GetColliderBounds(Agent.gameobject.transform).extents.sqrMagnitude + 0.1f;



                if ((sqrMag) < (lineCenter2Pos.sqrMagnitude))
                {
                    //y这时，应该绕相机的right轴旋转 x绕相机的up轴旋转
                    Vector3 axisUp = lineCenter2Pos.z > 0 ? Agent.camera.transform.up : -Agent.camera.transform.up;
                    // The axes flip sign with the depth z. When |z| < 0.1, the camera's forward
                    // axis is used instead, signed by y for the horizontal axis and by x for the
                    // vertical one.
                    axisUp = Mathf.Abs(lineCenter2Pos.z) < 0.1f ?
                        (lineCenter2Pos.y > 0 ? -Agent.camera.transform.forward : Agent.camera.transform.forward) :
                        axisUp;

                    Vector3 axisRight = lineCenter2Pos.z > 0 ? -Agent.camera.transform.right : Agent.camera.transform.right;
                    axisRight = Mathf.Abs(lineCenter2Pos.z) < 0.1f ?
                        (lineCenter2Pos.x > 0 ? Agent.camera.transform.forward : -Agent.camera.transform.forward) :
                        axisRight;

                    // Horizontal motion turns about axisUp and vertical motion about axisRight at
                    // 2 degrees per scaled unit; e.g. camera-space x of 0.01, scaled to 2, gives 4
                    // degrees.
                    var rotatYAxisQuaternion = Quaternion.AngleAxis(2 * mouseDeltaPosition.x, axisUp);
                    var rotatXAxisQuaternion = Quaternion.AngleAxis(2 * mouseDeltaPosition.y, axisRight);

                    // Yaw is applied before pitch, both pre-multiplied so they act in world space;
                    // without EnableCtrl the same result is computed only for the offset.
                    if (Agent.EnableCtrl)
                    {
                        Agent.FlagObj.transform.rotation = rotatYAxisQuaternion * Agent.FlagObj.transform.rotation;
                        Agent.FlagObj.transform.rotation = rotatXAxisQuaternion * Agent.FlagObj.transform.rotation;
                        newRotation = Agent.FlagObj.transform.rotation;
                    }
                    else
                    {
                        newRotation = rotatYAxisQuaternion * Agent.FlagObj.transform.rotation;
                        newRotation = rotatXAxisQuaternion * newRotation;                       
                    }
                }
                else
                {
                    // Near the object, the axis is the normal of the plane through the object
                    // centre, the previous position and the moved position. The angle is the
                    // squared scaled delta, e.g. a 0.01 move scaled to length 2 gives 4 degrees.
                    Vector3 rotateAxis = CalculateUtility.Calculate3PointsPlaneNormal(Agent.gameobject.transform.position, eventData.previousFramePosition, eventData.previousFramePosition + eventData.controllerDelta);

                    var rotateQuaternion2 = Quaternion.AngleAxis(mouseDeltaPosition.sqrMagnitude, rotateAxis);

                    if (Agent.EnableCtrl)
                    {
                        Agent.FlagObj.transform.rotation = rotateQuaternion2 * Agent.FlagObj.transform.rotation;
                        newRotation = Agent.FlagObj.transform.rotation;
                    }
                    else
                    {
                        newRotation = rotateQuaternion2 * Agent.FlagObj.transform.rotation;
                    }                  
                }


                // ClmpEularAngle folds each component into [-180,180], since subtracting Euler
                // angles can give 350 for a -10 degree turn.
                m_cCallBackInfo.m_v3Offset = ClmpEularAngle(newRotation.eulerAngles - startEulerAngles);
            }

            // m_v3EulerAngles reads FlagObj's actual angles, which do not change while EnableCtrl
            // is false.
            m_cCallBackInfo.m_strType = RotateStrType.Rotate;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }




        /// <summary>
        /// VR使用手柄射线交互旋转物体
        /// </summary>
        private void VRRotateOnDrag(GameObject go, SRVLCustomEventData eventData)
        {
            // Runs only after RotateOnBeginDrag has set bBeginRotate, which also sets the
            // dragTran, normal and worldPoint used below.
            if (!Agent.bBeginRotate) return;

            //  1、先得到手柄射线上碰到世界坐标
            Ray rayHit;
            // If the gamepad returns no ray, a default Ray is used.
            var tmp = SRVLInputManager.GetGamePad(eventData.handle).GetGamePadRay();
            if (tmp != null)
            {
                rayHit = (Ray)tmp;
            }
            else
            {
                rayHit = new Ray();
            }

            // The VR branch intersects a line from the controller's position along Agent.normal
            // with the plane through dragTran.position, which projects the controller onto the
            // rotation plane.
            Vector3 point2World = GetWorldPointInPlane(Agent.type, Agent.dragTran.position, eventData.position, Agent.dragTran.position, Agent.normal, true, SRVLInputManager.GetGamePad(eventData.handle).gameobject.transform.position, rayHit.direction);

            // No mouseDeltaMag is passed, so it stays 0 inside SetRotation.
            SetRotation(go, point2World);
        }

        /// <summary>
        /// VR抬起交互事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC)
            {
                return;
            }


            // Cleared before the checks, so the next CheckEnableRotate call records the collider
            // from its own event.
            Agent.currentDragCollider = null;

            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            /// 多个手柄点击检测
            if (Agent.CheckObjectMutilDrag(eventData.handle))
            {
                return;
            }

            /// 表示交互占用
            SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, Agent.isSupportMutilHandleControl);



            // The hold is released (null object) before this check, so a handle-0 event releases
            // the object but sends no EndRotate.
            if (eventData.handle == 0)
            {
                return;
            }

            /// 交互数据重置
            m_cCallBackInfo.Reset();


            // EndRotate reports FlagObj's final angles with zero offset.
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = RotateStrType.EndRotate;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            Agent.CallBackInvoke(eventData.customButton, m_cCallBackInfo);

            /// VR移动关闭
            Agent.VRMove = false;
        }
        


        /// <summary>
        /// 开始旋转时记录初始交互数据
        /// </summary>
        private void RotateOnBeginDrag(GameObject go, SRVLCustomEventData eventData)
        {
            // tempScreenRotate ends false here whatever bScreenRotate is, so only bScreenRotate or
            // PC support turns on SetRotation's screen mode.
            if (!Agent.bScreenRotate)
            {
                Agent.tempScreenRotate = false;
            }
            Agent.tempScreenRotate = false;

            // Without a camera, nothing is recorded and bBeginRotate, normal and worldPoint keep
            // their previous values.
            if (Agent.camera == null) return;

            /// 记录世界坐标
            if (!Agent.isTrigger)
            {
                // The start point is the press hit for ray presses and the trigger object's
                // position for trigger presses; SetRotation measures angles from it.
                Agent.worldPoint = eventData.pointerPressRaycast.worldPosition;
            }
            else
            {
                Agent.worldPoint = eventData.triggerObject.transform.position;
            }


            /// 记录相机与物件之间的距离在交互物体前方则
            Agent.dis = Vector3.Distance(Agent.worldPoint, Agent.camera.transform.position);
            // dis is the camera's distance to the start point. It is replaced by 0.0001 when the
            // point is closer to the object than to the camera and the angle between the
            // object-to-point and camera-to-point vectors is under 60 degrees.
            if (Agent.dis > Vector3.Distance(Agent.worldPoint, Agent.gameobject.transform.position) &&
                Vector3.Angle(Agent.worldPoint - Agent.gameobject.transform.position, Agent.worldPoint - Agent.camera.transform.position) < 60)
            {
                Agent.dis = 0.0001f;
            }


            Agent.dragTran = Agent.gameobject.transform;

             // bBeginRotate unlocks VRRotateOnDrag. The normal is the object's up for XZ, forward
             // for XY and right for YZ, and it keeps its old value for any other type.
             Agent.bBeginRotate = true;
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

            /// 如果是固定轴
            if (Agent.isLimitAxis)
            {
                // Clamps the stored running sum into [Min, MAX] so a drag starts inside the
                // allowed range; Agent.type must have an entry in m_dicRanges.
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

            // On the first drag after init, the local Euler angles are saved so SetRotation can
            // offset its first step from them.
            if (Agent.isInit)
            {
                Agent.initEularAngle = Agent.FlagObj.transform.localEulerAngles;
            }
        }


        /// <summary>
        /// 获取被点击的射线对应的世界坐标
        /// </summary>
        /// <param name="type"></param>
        /// <param name="PointPosition"></param>
        /// <param name="ScreenPos"></param>
        /// <param name="OtherPointInPlane"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        private Vector3 GetWorldPointInPlane(RotateType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane, Vector3 planeNormal, bool IsVR = false, Vector3 pos = default(Vector3), Vector3 doc = default(Vector3))
        {
            // Throws instead of returning a point when the agent has no camera.
            if (Agent.camera == null)
                throw new System.Exception("Can't Find Main Camera!");

            Vector3 point;
            // Screen mode intersects the camera ray through ScreenPos with the plane through
            // OtherPointInPlane; VR mode intersects a line from pos along planeNormal with that
            // plane.
            if (!IsVR)
            {
                var ray = Agent.camera.ScreenPointToRay(ScreenPos);
                point = CalculateUtility.CalculateIntersectionOfLineAndPlane(Agent.camera.  ScreenToWorldPoint(ScreenPos), ray.direction, planeNormal, OtherPointInPlane);
            }
            else
            {
                point = CalculateUtility.CalculateIntersectionOfLineAndPlane(pos, planeNormal, planeNormal, OtherPointInPlane);
            }
            return point;
        }

        /// <summary>
        /// 设置旋转角度
        /// </summary>
        /// <param name="point"></param>
        /// <param name="mouseDeltaMag">鼠标移动量</param>
        private void SetRotation(GameObject go, Vector3 point, float mouseDeltaMag = 0)
        {
            /// 转换为本地坐标
            Vector3 A = Agent.gameobject.transform.InverseTransformPoint(point);
            // A is the new point and B the previous point in the object's local space. The from-to
            // rotation between their directions is the turn, and its Euler component for the plane
            // (y for XZ, z for XY, x for YZ) is the raw angle.
            Vector3 B = Agent.gameobject.transform.InverseTransformPoint(Agent.worldPoint);

            /// 记录角度
            float LocalAngle = 0;
            AngleRange AR = Agent.m_dicRanges[Agent.type];
            float stepAngle = 0;
            Quaternion quaternion = Quaternion.identity;
            quaternion.SetFromToRotation(B.normalized, A.normalized);

            // temp keeps the running sum from before this step, so the callback offset can become
            // the clamped change.
            float temp = AR.m_fRotateSum;

            /// 通过四元数得到点击平行的两个轨迹得到夹角
            switch (Agent.type)
            {
                case RotateType.XZ:
                    LocalAngle = quaternion.eulerAngles.y;
                    // Euler angles come in [0,360); values above 180 are shifted down, so 350
                    // becomes -10.
                    if (LocalAngle > 180)
                    {
                        LocalAngle -= 360;
                    }

                    // Screen mode keeps only the sign and uses mouseDeltaMag as the size. With a
                    // zero angle, the direction depends on whether the new point is above the old
                    // one. VRRotateOnDrag passes 0, so in this mode its step is 0.
                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (LocalAngle > 0)
                        {
                            LocalAngle = mouseDeltaMag;
                        }
                        else if (LocalAngle < 0)
                        {
                            LocalAngle = -mouseDeltaMag;
                        }
                        else
                        {
                            LocalAngle = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }


                    // This offset is overwritten after the switch by the clamped change of the
                    // running sum.
                    m_cCallBackInfo.m_v3Offset = new Vector3(0, LocalAngle, 0);

                    /// 获得固定轴需要旋转的角度
                    stepAngle = GetRotateValue(AR, LocalAngle);
                    // GetRotateValue returns the clamped absolute sum, and subtracting the
                    // previous absolute LocalEularAngle.y gives this frame's step. E.g. previous
                    // 30, sum now 45 gives a step of 15; with MAX 40 it returns 40 and the step is
                    // 10.
                    var absoluteAngle = stepAngle;

                    /// 如果在初始化中，则从初始化的欧拉角度旋转
                    if (Agent.isInit)
                    {
                        // On the first step after init, the step is the new absolute angle plus
                        // LocalEularAngle.y minus initEularAngle.y, e.g. 45 + 30 - 10 = 65, and
                        // initEularAngle.y is then set to the previous absolute angle.
                        stepAngle = stepAngle + Agent.LocalEularAngle.y - Agent.initEularAngle.y;
                        Agent.isInit = false;

                        /// 将旋转的角度重置
                        Agent.initEularAngle.y = Agent.LocalEularAngle.y;
                    }
                    else
                    {
                        
                        stepAngle -= Agent.LocalEularAngle.y;
                    }
                    // Stored so that the next frame subtracts it.
                    Agent.LocalEularAngle.y = absoluteAngle;

                    break;
                // Same steps as XZ, using the z component and LocalEularAngle.z.
                case RotateType.XY:
                    LocalAngle = quaternion.eulerAngles.z;
                    if (LocalAngle > 180)
                    {
                        LocalAngle -= 360;
                    }

                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (LocalAngle > 0)
                        {
                            LocalAngle = mouseDeltaMag;
                        }
                        else if (LocalAngle < 0)
                        {
                            LocalAngle = -mouseDeltaMag;
                        }
                        else
                        {
                            LocalAngle = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }


                    m_cCallBackInfo.m_v3Offset = new Vector3(0, 0, LocalAngle);
                    /// 获得固定轴需要旋转的角度
                    stepAngle = GetRotateValue(AR, LocalAngle);
                    absoluteAngle = stepAngle;

                    /// 如果在初始化中，则从初始化的欧拉角度旋转
                    if (Agent.isInit)
                    {
                        stepAngle = stepAngle + Agent.LocalEularAngle.z - Agent.initEularAngle.z;
                        Agent.isInit = false;

                        /// 将旋转的角度重置
                        Agent.initEularAngle.z = Agent.LocalEularAngle.z;
                    }
                    else
                    {
                        
                        stepAngle -= Agent.LocalEularAngle.z;
                    }
                    Agent.LocalEularAngle.z = absoluteAngle; 
                    break;
                // Same steps as XZ, using the x component and LocalEularAngle.x.
                case RotateType.YZ:
                    LocalAngle = quaternion.eulerAngles.x;
                    if (LocalAngle > 180)
                    {
                        LocalAngle -= 360;
                    }

                    if (Agent.bScreenRotate || Agent.tempScreenRotate || support == SupportDevice.PC)
                    {
                        if (LocalAngle > 0)
                        {
                            LocalAngle = mouseDeltaMag;
                        }
                        else if (LocalAngle < 0)
                        {
                            LocalAngle = -mouseDeltaMag;
                        }
                        else
                        {
                            LocalAngle = (point - Agent.worldPoint).y > 0 ? -mouseDeltaMag : mouseDeltaMag;
                        }
                    }


                    m_cCallBackInfo.m_v3Offset = new Vector3(LocalAngle, 0, 0);
                    /// 获得固定轴需要旋转的角度
                    stepAngle = GetRotateValue(AR, LocalAngle);

                    absoluteAngle = stepAngle;
                    /// 如果在初始化中，则从初始化的欧拉角度旋转
                    if (Agent.isInit)
                    {
                        stepAngle = stepAngle + Agent.LocalEularAngle.x - Agent.initEularAngle.x;
                        Agent.isInit = false;

                        /// 将旋转的角度重置
                        Agent.initEularAngle.x = Agent.LocalEularAngle.x;
                    }
                    else
                    {
                        
                        stepAngle -= Agent.LocalEularAngle.x;
                    }
                    Agent.LocalEularAngle.x = absoluteAngle;


                    break;
            }


            /// 获得宽领的旋转
            Quaternion rotation = Quaternion.AngleAxis(stepAngle, Agent.normal);

            // The step turns the object about Agent.normal in world space only when EnableCtrl is
            // set; the running sum has already advanced either way.
            if (Agent.EnableCtrl)
            {
                go.transform.rotation = rotation * go.transform.rotation;
            }

            // temp2 is the sum after the step. With a range, both sums are clamped so the offset
            // is the change actually allowed; e.g. Min 0, MAX 90 and sum 85 → 100 give temp 85,
            // temp2 90 and offset 5.
            float temp2 = AR.m_fRotateSum;

            if (AR.bSetRange)
            {
                if (temp > AR.MAX)
                {
                    temp = AR.MAX;
                }
                else if (temp < AR.Min)
                {
                    temp = AR.Min;
                }



                if (temp2 > AR.MAX)
                {
                    temp2 = AR.MAX;
                }
                else if (temp2 < AR.Min)
                {
                    temp2 = AR.Min;
                }

                // Progress is the sum's position within the range, clamped to [0,1]; e.g. Min 0,
                // MAX 90 and sum 45 give 0.5.
                m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
            }

            switch (Agent.type)
            {
                case RotateType.XY:
                    m_cCallBackInfo.m_v3Offset = Vector3.forward * (temp2 - temp);
                    break;
                case RotateType.XZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.up * (temp2 - temp);
                    break;
                case RotateType.YZ:
                    m_cCallBackInfo.m_v3Offset = Vector3.right * (temp2 - temp);
                    break;
            }

            // Without EnableCtrl, the clamped change is subtracted from the running sum; when
            // nothing was clamped this returns it to its earlier value, e.g. 45 → 50 → 45.
            if (!Agent.EnableCtrl)
            {
                GetRotateValue(AR, -temp2 + temp);
            }
            
            // The new point becomes the reference for the next call, so each call measures only
            // its own increment.
            Agent.worldPoint = point;
        }



        /// <summary>
        /// 计算基于欧拉的近似最近 返回 -360 < v < +360
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private Vector3 ClmpEularAngle(Vector3 v)
        {
            // One fold each way means differences of two Euler angles (between -360 and 360) end
            // in [-180,180]; e.g. 350 → -10 and -200 → 160.
            v.x = v.x > 180 ? (v.x - 360) : v.x;
            v.y = v.y > 180 ? (v.y - 360) : v.y;
            v.z = v.z > 180 ? (v.z - 360) : v.z;

            v.x = v.x < -180 ? (v.x + 360) : v.x;
            v.y = v.y < -180 ? (v.y + 360) : v.y;
            v.z = v.z < -180 ? (v.z + 360) : v.z;

            return v;
        }

        /// <summary>
        /// 是否在交互中，处理每个帧同时一个相机和一个手柄的情况
        /// </summary>
        public void process()
        {

            // While dragging or VR-moving, sends a Rotate callback with FlagObj's angles and range
            // progress only when the stored angles have magnitude below 1e-5 and Agent.data holds
            // an event. The info is reset on every such frame.
            if (Agent.isDrag || Agent.VRMove)
            {
                if (m_cCallBackInfo.m_v3EulerAngles.magnitude < 1e-05f)
                {
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.Rotation;
                    m_cCallBackInfo.m_v3Offset = Vector3.zero;
                    m_cCallBackInfo.m_v3EulerAngles = Agent.FlagObj.transform.eulerAngles;
                    m_cCallBackInfo.m_strType = RotateStrType.Rotate;


                    /// 如果是固定轴
                    if (Agent.isLimitAxis)
                    {
                        AngleRange AR = Agent.m_dicRanges[Agent.type];
                        if (AR.bSetRange)
                        {
                            m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                            m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0, 1);
                        }
                    }
                    if (Agent.data != null)
                    {
                        Agent.CallBackInvoke(Agent.data.customButton, m_cCallBackInfo);
                    }
                }

                m_cCallBackInfo.Reset();
            }
        }





        /// <summary>
        /// 检测旋转是否可用
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private bool CheckEnableRotate(SRVLCustomEventData eventData)
        {
            // Checks in order that the event is present, IObject is set, and the dictionary is
            // non-empty and holds the event's button; then it records the controlled collider and
            // rejects ignored ones.
            if (eventData == null)
            {
                return false;
            }

            /// SRInteractiveObject异常检测
            if (Agent.IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return false;
            }

            /// 交互数据异常检测
            if (dicInteractiveInfo.Count == 0)
            {
                return false;
            }

            /// 是否匹配
            if (!dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                return false;
            }

            /// 检测旋转其他部分禁用，这时交互没有任何进行
            if (dicInteractiveInfo.Count <= 0)
            {
                return false;
            }

            // 记录该组件第一次控制的collider
            // 优化点：原先只要在滑钮内拖动即可
            if (Agent.currentDragCollider == null)
            {
                // Only the first call after the collider was cleared records it, so later events
                // keep the press's collider even if the ray moves off it.
                if (Agent.isTrigger)
                {
                    Agent.currentDragCollider = eventData.triggerObject;
                }
                else
                {
                    Agent.currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
                }
            }

            // 优化点2：有碰撞忽略列表，检查被拖动的物体是否被忽略，是则不操作
            if (Agent.currentDragCollider != null && Agent.GetIgnoreObjectCount() != 0 && Agent.GetIgnoreObject(Agent.currentDragCollider))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Adds angle to the range's running sum, which is stored unclamped, and returns that sum
        /// clamped to [Min, MAX] when bSetRange is set; e.g. 80 + 20 with MAX 90 stores 100 and
        /// returns 90.
        /// </summary>
        private float GetRotateValue(AngleRange AR, float angle)
        {
            float ret = 0;

            AR.m_fRotateSum += angle;

            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    ret = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    ret = AR.Min;
                }
                else
                {
                    ret = AR.m_fRotateSum;
                }
            }
            else
            {
                ret = AR.m_fRotateSum;
            }

           
            return ret;
        }


        public void OnUpdate()
        {
        }

        /// <summary>
        /// These interface handlers have empty bodies; rotation is driven by OnDown, OnBeginDrag,
        /// OnDrag, OnEndDrag and OnUp.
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

        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
        }

        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
        }
    }
}
