/*
 * Turns ("shakes") a target, which is the object given to SetShakeObject or else this component's
 * own object, in response to screen drags and VR controller drags, and reports BeginShake, Shaking
 * and EndShake stages through CallBackInvoke using the shared m_cCallBackInfo. On screen input,
 * begin-drag captures the horizontal camera axis `normal` and sets bBeginShake, and drag and
 * end-drag require that flag. In limited mode each drag projects the pointer onto a vertical plane
 * through the object and turns the change in its angle around the object into a step. That step is
 * accumulated in AR, and the object is rotated about `normal` within the optional range, with
 * progress reported. VR pointer-down either builds temporary wrapper objects so the target follows
 * the controller's rotation or sets up the same screen rotation state, and it sets VRMove, which
 * the VR drag handlers require. EnableCtrl decides whether the transform is actually changed or
 * only the would-be offset is reported.
 */
using System;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 摇晃组件
    /// </summary>
    [Register(Singleton = false)]
    class SRShakeComponent : SRInteractiveComponent,ISRShakeComponent
    {
        /// <summary>
        /// 当前拖拽的碰撞体
        /// </summary>
        private GameObject currentDragCollider = null;

        /// <summary>
        /// 是否限制角度越界
        /// </summary>
        private bool isLimitAxis = true;

        /// <summary>
        /// 标记是否初始化
        /// </summary>
        public bool isInit = true;

        private SRVLCustomEventData data;

        /// <summary>
        /// 角度范围
        /// </summary>
        private AngleRange AR = new AngleRange();

        /// <summary>
        /// VR 手柄和交互物体的最大距离
        /// </summary>
        private float _fVRDis = 1f;

        /// <summary>
        /// Transform being rotated, set at begin-drag and cleared at drag end; its position anchors
        /// the projection plane.
        /// </summary>
        Transform dragTran;

        /// <summary>
        /// Set by RotateOnBeginDrag and cleared at drag end; RotateOnDrag and RotateEveOnDragEnd do
        /// nothing without it, so a drag whose begin failed CheckEnableRotate is ignored.
        /// </summary>
        private bool bBeginShake = false;

        /// <summary>
        /// When true, SetRotation takes the step size from the pointer delta magnitude, as it does
        /// on PC.
        /// </summary>
        private bool bScreenShake = false;

        /// <summary>
        /// VR 下是否支持摇晃物体跟随手柄
        /// </summary>
        public bool VRMove;

        /// <summary>
        /// VR 拖动参数--上一个拖动位置
        /// </summary>
        private Vector3 lastPoint = Vector3.zero;

        /// <summary>
        /// VR拖动参数--角度限制
        /// </summary>
        private float AngleLimit = 45f;

        /// <summary>
        /// 是否在拖拽过程中
        /// </summary>
        public bool isDrag = false;

        /// <summary>
        /// 渲染摄像机
        /// </summary>
        private Camera _camera;

        /// <summary>
        /// 渲染摄像机
        /// </summary>
        private Camera camera
        {
            get
            {
                // Fetched lazily and retried on each access while still null; RotateOnBeginDrag
                // returns and GetWorldPointInPlane throws if it stays null.
                if (_camera == null)
                {
                    _camera = SRVLInputManager.deviceMainInput.CameraComponent;
                }

                return _camera;
            }
        }

        /// <summary>
        /// 摇晃控制
        /// </summary>
        private float rotateoffset=0f;

        /// <summary>
        /// 局部欧拉角
        /// </summary>
        private Vector3 LocalEularAngle;

        /// <summary>
        /// 结束角度
        /// </summary>
        private Vector3 normal;

        /// <summary>
        /// 按下时的欧拉角
        /// </summary>
        private Vector3 initEularAngle;

        /// <summary>
        /// vr摇晃根级
        /// </summary>
        private GameObject VRRotateWrapperRoot;

        /// <summary>
        /// Middle link of the temporary VR chain under VRRotateWrapperRoot; turning it to the
        /// controller's rotation carries its child VRRotateObj through the controller's change
        /// since the grab.
        /// </summary>
        private GameObject VRRotateWrapper;

        private GameObject VRRotateObj;

        /// <summary>
        /// 转动节点
        /// </summary>
        private GameObject _rotateGo;

        /// <summary>
        /// 记录物体标志
        /// </summary>
        private GameObject _flagObj;

        /// <summary>
        /// 标志物体
        /// </summary>
        private GameObject FlagObj
        {
            get
            {
                if (_flagObj == null)
                {
                    // Falls back to the component's own object; the result is cached until
                    // SetShakeObject clears it.
                    _flagObj = _rotateGo == null ? gameobject : _rotateGo;
                }

                return _flagObj;
            }
        }

        public SRShakeComponent()
        {
            IgnoreGlobalEvent = true;
        }

        public override void Init()
        {
            // Captures the target's current local angles as the base for SetRotation's relative
            // steps.
            EularAngelInit();
        }

        #region EventSystem
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // 如果是VR那么跳过
            if (this.support == SupportDevice.VR)
            {
                return;
            }

            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            // Must run before the callback: it sets bBeginShake, normal and dragTran, which later
            // drag events rely on.
            RotateOnBeginDrag(FlagObj, eventData);

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = ShakeStrType.BeginShake;
            m_cCallBackInfo.m_bFocus = true;

            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        private void RotateOnBeginDrag(GameObject go, SRVLCustomEventData eventData,bool isTrigger=false)
        {
            // Clearing lastPoint makes this drag's first SetRotation only record a point, so no
            // step spans from a previous drag.
            lastPoint = Vector3.zero;
            rotateoffset = 0f;
            // 获取渲染摄像机
            if (camera == null)
            {
                return;
            }

            dragTran = go.transform;

            bBeginShake = true;

            // 碰撞体法线
            normal = new Vector3(camera.transform.forward.x, 0f, camera.transform.forward.z);

            // Pulls a sum left beyond the range by an earlier drag back to the nearest bound, so
            // turning back moves at once. Example: Min -30, MAX 30, sum 42 becomes 30.
            if (isLimitAxis&& AR.bSetRange)
            {
                // 设置角度范围
                if (AR.m_fRotateSum > AR.MAX)
                {
                    AR.m_fRotateSum = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    AR.m_fRotateSum = AR.Min;
                }
            }

            // Only refreshed until the first SetRotation step; after that the start angle is kept.
            if (isInit)
            {
                initEularAngle = FlagObj.transform.localEulerAngles;
            }
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {
            isDrag = true;
            data = eventData;
            // 如果是VR那么跳过
            if (this.support == SupportDevice.VR)
            {
                return;
            }

            if (_rotateGo == null)
                RotateOnDrag(base.gameobject, eventData, isLimitAxis);
            else
                RotateOnDrag(_rotateGo, eventData, isLimitAxis);
        }

        private void RotateOnDrag(GameObject go, SRVLCustomEventData eventData, bool isLimitAxis=true)
        {
            if (eventData == null)
            {
                return;
            }

            if (!bBeginShake)
            {
                return;
            }

            // Falls back to the object hit now if no pointer-down recorded one.
            if (currentDragCollider == null)
                currentDragCollider = eventData.pointerCurrentRaycast.gameObject;

            // 射线硬件过滤
            if (currentDragCollider != null && GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(currentDragCollider))
                    return;
            }

            if (!isLimitAxis)
            {
                // 水平，垂直旋转角度
                float ver = eventData.delta.x, hor = eventData.delta.y;

                // 局部坐标系的方向
                Vector3 axis1 = -camera.transform.up;
                Vector3 axis2 = camera.transform.right;

                Quaternion quaternion = Quaternion.AngleAxis(ver, axis1);
                Quaternion quaternion2 = Quaternion.AngleAxis(hor, axis2);

                m_cCallBackInfo.m_v3Offset = Vector3.zero;

                var startEulerAngles = go.transform.eulerAngles;
                Quaternion quaternionR;
                // Without EnableCtrl the transform is left alone and the rotation is only
                // computed, so the callback still reports the offset the drag would have caused.
                if (EnableCtrl)
                {
                    go.transform.rotation = quaternion * go.transform.rotation;
                    go.transform.rotation = quaternion2 * go.transform.rotation;
                    quaternionR = FlagObj.transform.rotation; 
                }
                else
                {
                    quaternionR = quaternion * go.transform.rotation;
                    quaternionR = quaternion2 * quaternionR;
                }

                m_cCallBackInfo.m_v3Offset = ClmpEularAngle(quaternionR.eulerAngles - startEulerAngles);
            } 
            else{
                // 物体转动
                Vector3 localVector = GetWorldPointInPlane(dragTran.position, eventData.position, dragTran.position, -normal, false, default(Vector3), default(Vector3));
                SetRotation(go, localVector, eventData.delta.magnitude);
            }   

            m_cCallBackInfo.m_strType = ShakeStrType.Shaking;
            m_cCallBackInfo.m_v3EulerAngles = go.transform.eulerAngles;
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            isDrag = false;

            // 如果是VR那么跳过
            if (this.support == SupportDevice.VR)
            {
                return;
            }

            if (_rotateGo == null)
                RotateEveOnDragEnd(base.gameobject, eventData, isLimitAxis);
            else
                RotateEveOnDragEnd(_rotateGo, eventData, isLimitAxis);
        }

        private void RotateEveOnDragEnd(GameObject go,SRVLCustomEventData eventData, bool isLimitAxis=true)
        {
            if (eventData == null)
            {
                return;
            }

            // Cleared before the bBeginShake check, so the next drag records a fresh collider even
            // if this one never began.
            currentDragCollider = null;

            if (!bBeginShake)
            {
                return;
            }

            bBeginShake = false;

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;          
            m_cCallBackInfo.m_v3EulerAngles = dragTran.eulerAngles;
            m_cCallBackInfo.m_strType = ShakeStrType.EndShake;
            if (isLimitAxis)
            {
                if (AR.bSetRange)
                {
                    // Progress through the range: for example, Min -30, MAX 30 and sum 15 give (15
                    // + 30) / 60 = 0.75, and a sum past a bound clamps to 0 or 1.
                    m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                    m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0f, 1f);
                }
                else
                {
                    m_cCallBackInfo.m_fProcess = 0f;
                }        
            }
            // False when nothing is under the pointer; otherwise checkBoxObject decides from the
            // object under the pointer and the target.
            m_cCallBackInfo.m_bFocus = eventData.pointerEnter != null && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, go);
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            dragTran = null;
        }

        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            // Remembers the hit object so RotateOnDrag can test it against the ignore list.
            currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
        }

        private void OnVRDown(SRVLCustomEventData eventData,bool isTriggle=false)
        {
            if (support == SupportDevice.PC)
                return;

            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }

            //3d物体转动
            if (isLimitAxis)
            {
                Vector3 point;
                // A trigger grab measures from the object's position and a pointer grab from the
                // ray hit point; trigger grabs also bypass the distance check below.
                if (isTriggle)
                {
                    point = gameobject.transform.position;
                }
                else {
                    point = eventData.pointerCurrentRaycast.worldPosition;
                }  
                
                var gamePad = SRVLInputManager.GetGamePad(eventData.handle);
                if (gamePad != null)
                {
                    if (((gamePad != null && Vector3.Distance(point, gamePad.gameobject.transform.position) < _fVRDis)) || isTriggle)
                    {
                        if (gamePad.gameobject != null)
                            FlagObj.transform.position = gamePad.gameobject.transform.position;
                        // The root copies the object's parent and pose, the wrapper inside it
                        // starts at the controller's rotation, and VRRotateObj inside that starts
                        // at the object's rotation. Setting the wrapper to a later controller
                        // rotation therefore turns VRRotateObj by the controller's change since
                        // the grab.
                        VRRotateWrapperRoot = new GameObject("ShakeWraperRoot");
                        VRRotateWrapperRoot.transform.parent = FlagObj.transform.parent;
                        VRRotateWrapperRoot.transform.position = FlagObj.transform.position;
                        VRRotateWrapperRoot.transform.rotation = FlagObj.transform.rotation;
                        VRRotateWrapper = new GameObject("ShakeWraper");

                        VRRotateWrapper.transform.parent = VRRotateWrapperRoot.transform;
                        VRRotateWrapper.transform.localPosition = Vector3.zero;
                        VRRotateWrapper.transform.rotation = gamePad.gameobject.transform.rotation;
                        VRRotateObj = new GameObject("ShakeWraperObj");
                        VRRotateObj.transform.parent = VRRotateWrapper.transform;
                        VRRotateObj.transform.position = FlagObj.transform.position;
                        VRRotateObj.transform.rotation = FlagObj.transform.rotation;
                        // 允许移动
                        VRMove = true;
                    }
                }
            }
            else
            {
                // Unlimited mode reuses the screen begin-drag state instead of building wrappers.
                RotateOnBeginDrag(FlagObj, eventData, isTriggle);
                VRMove = true;
            }
        }

        public void OnVRPointerUp(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC)
                return;

            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }

            if (isLimitAxis&& VRMove)
            {
                // Puts the object under the parent the wrapper root was created with, then
                // destroys the root; Unity destroys the child wrappers along with it.
                FlagObj.transform.parent = VRRotateWrapperRoot.transform.parent;
                if (VRRotateWrapperRoot != null)
                {
                    UnityEngine.Object.Destroy(VRRotateWrapperRoot);
                }
            }

            // Cleared in every case that gets past the guards, so VR drags stop until the next
            // grab.
            VRMove = false;
        }

        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC)
                return;

            // VRMove is set only by OnVRDown, so drags without a grab are ignored.
            if (!VRMove)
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

            m_cCallBackInfo.Reset();
            if (isLimitAxis)
            {
                var hand = SRVLInputManager.GetGamePad(eventData.handle);
                if (hand != null)
                {
                    if (hand.gameobject != null)
                    {
                        // Turns the chain to the controller and, with EnableCtrl, copies the
                        // result to the object and moves the object onto the controller.
                        VRRotateWrapper.transform.rotation = hand.gameobject.transform.rotation;
                        if (EnableCtrl)
                        {
                            FlagObj.transform.rotation = VRRotateObj.transform.rotation;
                            FlagObj.transform.position = hand.gameobject.transform.position;
                        }
                    }
                }
            }

            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            m_cCallBackInfo.m_strType = ShakeStrType.BeginShake;

            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC)
                return;

            if (!VRMove)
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
            data = eventData;

            m_cCallBackInfo.Reset();
            // Baseline for the offset; newRotation keeps this value when no controller is found,
            // which gives a zero offset.
            var startEulerAngles = FlagObj.transform.eulerAngles;
            Quaternion newRotation = FlagObj.transform.rotation;
            if (isLimitAxis)
            {
                var hand = SRVLInputManager.GetGamePad(eventData.handle);
                if (hand != null)
                {
                    if (hand.gameobject != null)
                    {
                        VRRotateWrapper.transform.rotation = hand.gameobject.transform.rotation;
                        if (EnableCtrl)
                        {
                            FlagObj.transform.rotation = VRRotateObj.transform.rotation;
                            FlagObj.transform.position = hand.gameobject.transform.position;
                        }
                        newRotation = VRRotateObj.transform.rotation;
                    }
                }
                m_cCallBackInfo.m_v3Offset = ClmpEularAngle(newRotation.eulerAngles - startEulerAngles);
            }
            else {
                // Controller movement is scaled by 200, and both it and the controller's previous
                // offset from the object are expressed in camera space, so the axis choices below
                // are camera-relative.
                Vector3 LOCPos = eventData.controllerDelta * 200f;
                Vector3 LocOri = eventData.previousFramePosition - gameobject.transform.position;
                Quaternion CAMR = Quaternion.Inverse(camera.transform.rotation);
                LOCPos = CAMR * LOCPos;
                LocOri = CAMR * LocOri;

                // Squared half-size of the collider bounds plus 0.1: a controller farther than
                // this (squared) from the centre turns the object about camera axes, and a closer
                // one turns it about the plane of its own motion.
                var TPOS = CalculateUtility.GetColliderBounds(gameobject.transform).extents.sqrMagnitude + 0.1f;

                if (TPOS < LocOri.sqrMagnitude)
                {
                    // Axes flip with the side of the object the controller is on (z > 0 or not),
                    // and when |z| < 0.1 the forward axis is used, signed by y or x. Each angle is
                    // twice the scaled delta; for example, a 0.01 sideways move gives LOCPos.x = 2
                    // and a 4 degree turn.
                    Vector3 Wan = LocOri.z > 0 ? camera.transform.up : -camera.transform.up;
                    Wan = Mathf.Abs(LocOri.z) < 0.1f ? LocOri.y > 0 ? -camera.transform.forward : camera.transform.forward : Wan;
                    Vector3 Wap = LocOri.z > 0 ? -camera.transform.right : camera.transform.right;
                    Wap = Mathf.Abs(LocOri.z) < 0.1f ? LocOri.x > 0 ? camera.transform.forward : -camera.transform.forward : Wap;
                    Quaternion Quaternion_X = Quaternion.AngleAxis(2 * LOCPos.x, Wan);
                    Quaternion Quaternion_Y = Quaternion.AngleAxis(2 * LOCPos.y, Wap);
                    if (EnableCtrl)
                    {
                        FlagObj.transform.rotation = Quaternion_X * FlagObj.transform.rotation;
                        FlagObj.transform.rotation = Quaternion_Y * FlagObj.transform.rotation;
                        newRotation = FlagObj.transform.rotation;
                    }
                    else {
                        newRotation = Quaternion_X * FlagObj.transform.rotation;
                        newRotation = Quaternion_Y * newRotation;
                    }                    
                }
                else {
                    // Axis normal to the plane through the object centre and the controller's
                    // previous and next positions; the angle is LOCPos's squared length, so a move
                    // of length 0.01 gives 2 squared = 4 degrees.
                    Vector3 enuAxis = CalculateUtility.Calculate3PointsPlaneNormal(gameobject.transform.position, eventData.previousFramePosition, eventData.previousFramePosition + eventData.controllerDelta);
                    Quaternion stepRotation = Quaternion.AngleAxis(LOCPos.sqrMagnitude, enuAxis); 
                    if (EnableCtrl)
                    {
                        FlagObj.transform.rotation = stepRotation * FlagObj.transform.rotation;
                        newRotation = FlagObj.transform.rotation;
                    }
                    else
                    {
                        newRotation = stepRotation * FlagObj.transform.rotation;
                    }
                }
                m_cCallBackInfo.m_v3Offset = ClmpEularAngle(newRotation.eulerAngles - startEulerAngles);
            }

            m_cCallBackInfo.m_strType = ShakeStrType.Shaking;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            m_cCallBackInfo.m_v3EulerAngles = FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            if (support == SupportDevice.PC)
                return;
            if (!CheckEnableRotate(eventData))
            {
                return;
            }

            if (eventData.handle == 0)
            {
                return;
            }

            m_cCallBackInfo.Reset();
            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Shake;
            m_cCallBackInfo.m_v3Offset = Vector3.zero;
            m_cCallBackInfo.m_v3EulerAngles = FlagObj.transform.eulerAngles;
            m_cCallBackInfo.m_strType = ShakeStrType.EndShake;
            m_cCallBackInfo.m_nVrHandIndex = eventData.handle;
            CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            // Stops further VR drag handling until the next pointer-down sets VRMove again.
            VRMove = false;
        }
        #endregion EventSystem

        #region Calculate
        /// <summary>
        /// 检查是否可以旋转
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private bool CheckEnableRotate(SRVLCustomEventData eventData)
        {
            if (eventData == null)
            {
                return false;
            }

            // Rotation needs an interactive object and a callback registered for the event's
            // button.
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return false;
            }

            if (_dicInteractiveInfo.Count == 0)
            {
                return false;
            }

            if (!_dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                return false;
            }

            if (_dicInteractiveInfo.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the step to m_fRotateSum before the check, so only the returned value is limited to
        /// [Min, MAX]. Example: Min -30, MAX 30, sum 25 and angle 10 give sum 35 and a return of
        /// 30.
        /// </summary>
        private float GetRotateValue(AngleRange AR, float angle)
        {
            float result = 0f;
            AR.m_fRotateSum += angle;
            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    result = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    result = AR.Min;
                }
                else
                {
                    result = AR.m_fRotateSum;
                }
            }
            else
            {
                result = AR.m_fRotateSum;
            }
            return result;
        }

        /// <summary>
        /// 获取点到平面的交点
        /// </summary>
        private Vector3 GetWorldPointInPlane(Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane, Vector3 planeNormal, bool IsVR = false, Vector3 pos = new Vector3(), Vector3 doc = new Vector3())
        {
            if (camera == null)
            {
                throw new Exception("Can't Find Main Camera!");
            }

            Vector3 result;
            if (!IsVR)
            {
                // Screen path: the ray through the screen point, starting at that point's world
                // position, meets the plane. The VR path uses pos as the line origin and the plane
                // normal as its direction.
                Ray ray = camera.ScreenPointToRay(ScreenPos);
                result = CalculateUtility.CalculateIntersectionOfLineAndPlane(camera.ScreenToWorldPoint(ScreenPos), ray.direction, planeNormal, OtherPointInPlane);
            }
            else
            {
                result = CalculateUtility.CalculateIntersectionOfLineAndPlane(pos, planeNormal, planeNormal, OtherPointInPlane);
            }
            return result;
        }

        private void SetRotation(GameObject go, Vector3 point, float mouseDeltaMag = 0f)
        {          
            //会变化的离散值
            float angleStep = 0f;
            float pointAngle = 0f;
            float upAngle = 0f;
            float lastPointAngle = 0f;

            //当前位置相对物体坐标的Vector
            Vector3 from = point - gameobject.transform.position; 
            Vector3 cameraRight = camera.transform.right;
            //计算两向量间的角度
            pointAngle = Vector3.Angle(from, cameraRight);
            pointAngle = from.y - cameraRight.y > 0 ? pointAngle : -pointAngle;
            if (pointAngle < 0f)
            {
                pointAngle += 360f;
            }
            //等于0时仅设置lastPoint  第一次
            if (lastPoint == Vector3.zero)
            {
                //记录本次位置
                lastPoint = point;
                return;
            }
            //上次位置相对物体坐标的Vector
            Vector3 from2 = lastPoint - gameobject.transform.position;
            //求夹角
            lastPointAngle = Vector3.Angle(from2, cameraRight);
            lastPointAngle = from2.y - cameraRight.y > 0 ? lastPointAngle : -lastPointAngle;
            if (lastPointAngle < 0f)
            {
                lastPointAngle += 360f;
            }
            // Wraps the step the shorter way round: 10 now after 350 before gives -340, which
            // becomes +20.
            angleStep = pointAngle - lastPointAngle;
            if (angleStep < -180f)
            {
                angleStep += 360f;
            }
            if (angleStep > 180f)
            {
                angleStep -= 360f;
            }

            rotateoffset += angleStep;
            // Large accumulated turns, such as 270 with AngleLimit 45, let a step at the limit
            // jump through the band instead of stopping.
            bool rotateAllowed = Mathf.Abs(rotateoffset) >= 360f - 2 * AngleLimit;
            var RA = Vector3.Angle(gameobject.transform.up, Vector3.up);
            Vector3 objectUp = gameobject.transform.up;
            upAngle = Vector3.Angle(objectUp, cameraRight);
            upAngle = objectUp.y - cameraRight.y > 0 ? upAngle : -upAngle;
            // RA is the object's tilt from world up. If this step would take it past AngleLimit,
            // the step is cut to what keeps it 0.0001 inside the limit, unless the jump rule
            // applies; upAngle and the step's sign choose which side is checked.
            if (RA + Mathf.Abs(angleStep) > AngleLimit)
            {

                if (upAngle > 90f && angleStep > 0)
                {
                    if (pointAngle<=90f&& pointAngle > 90f - AngleLimit && rotateAllowed)
                    {
                        angleStep = -2 * AngleLimit + pointAngle - (90f - AngleLimit);
                        rotateoffset = 0f;
                    }
                    else
                        angleStep = AngleLimit - Vector3.Angle(gameobject.transform.up, Vector3.up) - 0.0001f;
                }
                if (upAngle < 90f && angleStep < 0)
                {
                    if (pointAngle>=90f && pointAngle <= 90f + AngleLimit && rotateAllowed)
                    {
                        angleStep = 2 * AngleLimit + pointAngle - (90f + AngleLimit);
                        rotateoffset = 0f;
                    }
                    else
                        angleStep = -(AngleLimit - Vector3.Angle(gameobject.transform.up, Vector3.up)) + 0.0001f;
                }
            }
            lastPoint = point;
            if (angleStep > 180f)
            {
                angleStep -= 360f;
            }

            // On PC or with bScreenShake only the sign of the step survives, and its size becomes
            // the pointer delta length; for example, step -3 with delta length 7 gives -7.
            if (bScreenShake || support == SupportDevice.PC)
            {
                if (angleStep >= 0)
                    angleStep = mouseDeltaMag;
                else
                    angleStep = -mouseDeltaMag;
            }
            m_cCallBackInfo.m_v3Offset = new Vector3(0f, 0f, angleStep);

            float eularAngle = GetRotateValue(AR, angleStep);

            // GetRotateValue returns an absolute angle, and subtracting the previous absolute z
            // turns it into this step's turn. Example: previous 20 and new 25 give a 5 degree
            // turn, and when pinned at MAX the turn is 0, so the object stops at the range edge.
            float currRotateZ = eularAngle;
            if (isInit)
            {
                // The first step after EularAngelInit rotates by the full absolute value plus any
                // gap between LocalEularAngle.z and initEularAngle.z (zero if the object has not
                // turned since), then aligns initEularAngle.z.
                eularAngle = eularAngle + LocalEularAngle.z - initEularAngle.z;
                isInit = false;
                initEularAngle.z = LocalEularAngle.z;
            }
            else
            {
                eularAngle -= LocalEularAngle.z;
            }

            LocalEularAngle.z = currRotateZ;

            // World-space turn about `normal`, applied before the current rotation.
            Quaternion oldRotation = Quaternion.AngleAxis(eularAngle,normal);
            
            var startEulerAngles = go.transform.eulerAngles;
            Quaternion quaternionR;
            if (EnableCtrl)
            {
                go.transform.rotation = oldRotation * go.transform.rotation;
                quaternionR = go.transform.rotation;
            }
            else
            {
                quaternionR = oldRotation * go.transform.rotation;
            }

            m_cCallBackInfo.m_v3Offset = ClmpEularAngle(quaternionR.eulerAngles- startEulerAngles);

            if (AR.bSetRange)
            {
                m_cCallBackInfo.m_fProcess = (AR.m_fRotateSum - AR.Min) / (AR.MAX - AR.Min);
                m_cCallBackInfo.m_fProcess = Mathf.Clamp(m_cCallBackInfo.m_fProcess, 0f, 1f);
            }
        }

        /// <summary>
        /// Wraps each component of an euler-angle difference into [-180, 180]. The inputs are
        /// differences of [0, 360) angles, so one add or subtract is enough; for example, 350 - 10
        /// = 340 gives -20.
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
        /// 设置摇晃的模型
        /// </summary>
        /// <param name="rotateGo"></param>
        public void SetShakeObject(GameObject rotateGo)
        {
            if (rotateGo == null)
            {
                return;
            }

            _rotateGo = rotateGo;
            // Clearing the cache makes FlagObj pick the new object before EularAngelInit reads its
            // angles.
            _flagObj = null;
            EularAngelInit();
            // Gives the new object an axis before its first begin-drag; the camera must already be
            // available here.
            normal = new Vector3(camera.transform.forward.x, 0f, camera.transform.forward.z);
        }

        /// <summary>
        /// 设置角度范围
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetAngleRange(float min, float max)
        {
            // Equal or reversed bounds are rejected, so the progress division by MAX - Min never
            // gets a zero or negative divisor from this setter.
            if (max <= min)
            {
                Debug.Log("param error");
                return;
            }

            AR.bSetRange = true;
            AR.MAX = max;
            AR.Min = min;
        }

        /// <summary>
        /// 设置角度限制
        /// </summary>
        /// <param name="angleLimit"></param>
        public void SetAngleLimit(float angleLimit)
        {
            AngleLimit = angleLimit;
        }

        /// <summary>
        /// 角度重置
        /// </summary>
        private void EularAngelInit()
        {
            // Both start from the target's current pose, so the next first step adds no extra
            // offset.
            LocalEularAngle = FlagObj.transform.localEulerAngles;
            initEularAngle = FlagObj.transform.localEulerAngles;
            isInit = true;
        }
        #endregion Calculate

        #region New EventSystem
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            // Touch drags use the screen-drag path unchanged.
            OnBeginDrag(eventData);
        }

        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            OnEndDrag(eventData);
        }

        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            OnVRBeginDrag(eventData);
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            OnVRDrag(eventData);
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            OnVREndDrag(eventData);
        }

        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
            // Trigger input shares the controller handlers; only pointer-down differs, passing
            // true so the grab measures from the object and bypasses the distance check.
            OnVRDown(eventData,true);
        }

        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
            OnVRDown(eventData);
        }

        public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
        {
            OnVRPointerUp(eventData);
        }
        #endregion New EventSystem
    }
}
