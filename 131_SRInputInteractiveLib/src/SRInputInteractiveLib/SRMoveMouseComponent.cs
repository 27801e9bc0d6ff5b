/*
 * Drags the attached object across a plane with the mouse or touch. OnPointerDown records where
 * the pointer hit relative to the bottom centre of the bounds. OnBeginDrag checks the button and
 * ignore rules, starts the motor, refreshes bounds and limit areas, and reports BeginMove. Each
 * OnDrag projects the screen point onto the move plane and turns it into a displacement from the
 * bounds' bottom centre. It runs that displacement through the speed calculators, moves or stops
 * the motor, and reports the position change. OnEndDrag stops the motor, reports the final speed
 * and can delete the component. bBeginMove, _customAxisButton, MoveTran and originalOffset carry
 * state between these calls.
 */
using Autofac;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using SRMathUtility;
using MinoLix.VLEventSystems;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 鼠标输入模式的平移组件
    /// </summary>
    [RegisterAttribute(typeof(ISRMoveComponent), "Mouse")]
    class SRMoveMouseComponent : SRBaseMoveComponent, ISRMoveComponent
          , ISRVLBeginDragHandler
        , ISRPCEventSystemHandler
        , ISRVLEventSystemHandler
        , IEventSystemHandler
        , ISRVLDragHandler
        , ISRVLEndDragHandler
        , ISRVLPointerDownHandler
        , ISRTouchBeginDragHandler
        , ISRTouchEventSystemHandler
        , ISRTouchDragHandler
        , ISRTouchEndDragHandler
        , ISREventUpdateHandler
    {
        /// <summary>
        /// One instance reused by every callback. It is cleared and refilled before each invoke, so
        /// a receiver keeping the reference sees later values.
        /// </summary>
        SRmoveInteractiveDataParam param = new SRmoveInteractiveDataParam();
        /// <summary>
        /// Object under the pointer at begin drag. Drag and end-drag events return early while it
        /// is on the ignore list.
        /// </summary>
        private GameObject currentDragObject;//当前拖动的物体，判断是否虚线包围
        /// <summary>
        /// Set only after OnBeginDrag passes all its checks and cleared in OnEndDrag. OnDrag and
        /// OnEndDrag do nothing while it is false.
        /// </summary>
        private bool bBeginMove;
        private Transform MoveTran;//当前拖动的Transform
        private float _fVRDis = 0.1f;//VR射线放置的距离
        /// <summary>
        /// planeNormal and planePoint are read only when planeType is CUSTOM, and are set by
        /// SetMovePlane(normal, point).
        /// </summary>
        private Vector3 planeNormal;// 自定义平面的法向量
        private Vector3 planePoint;// 自定义平面上的向量
        /// <summary>
        /// Created in Init. It is started at begin drag and ended at end drag, and supplies the
        /// speed and direction sent to callbacks.
        /// </summary>
        private SRMoveSpeedTrajectory _speedCom;

        /// <summary>
        /// When true, _speedCom.Update is also called at begin drag, on every drag event and at end
        /// drag.
        /// </summary>
        private bool _enableTimespeed = false; //禁用速度组件
        /// <summary>
        /// True means bounds come from the colliders. SetBounds turns it off so a fixed box is
        /// kept.
        /// </summary>
        private bool _bdetectBounds = true;

        /// <summary>
        /// Button that started the current drag. Drag and end events from any other button are
        /// ignored, and it is reset to "" at end drag.
        /// </summary>
        private string _customAxisButton = "";//移动时的按键
        private bool isUseGravity = false; //使用使用重力
        /// <summary>
        /// When true, OnDrag keeps the grabbed point under the pointer instead of snapping the
        /// bounds' bottom centre to it. CUSTOM planes skip this.
        /// </summary>
        protected bool isKeepOriginalOffset = true;//是否保持射线和物体原始的偏差进行移动

        private Bounds DetectBounds {
            get {
                // Union of this object's collider bounds and those of every object in
                // boundIncludes.
                var bounds =  CalculateUtility.GetColliderBounds(gameobject.transform, null, null);
                foreach (var o in boundIncludes) {
                    bounds.Encapsulate(CalculateUtility.GetColliderBounds(o.gameobject.transform,null,null));
                }

               
                //检查是否异常
                if (bounds.size.sqrMagnitude > 10000)
                {
                    // A squared size above 10000 is treated as bad, e.g. a union of size
                    // (60,60,60) gives 10800. The own bounds are returned instead, and the flag
                    // makes the next drag recompute.
                    _forceRefreshBounds = true;
                    return CalculateUtility.GetColliderBounds(gameobject.transform,null,null);
                }

                return bounds;

            }
        }

        /// <summary>
        /// Pointer position on the previous polled frame. It is null on the first frame, and null
        /// never equals a Vector3 here, so that frame skips motor.Update.
        /// </summary>
        private Vector3? prevMousePosition = null;
        private bool isMouseBeginDrag = false;

        /// <summary>
        /// Set through SetBreakMove. While true, OnDrag calls StopMove instead of Move. It is
        /// cleared at end drag.
        /// </summary>
        private bool _breakMove = false;
        /// <summary>
        /// Consumed only in OnDrag, and only while _bdetectBounds is true.
        /// </summary>
        private bool _forceRefreshBounds = false;

        #region VR射线视角辅助

        /// <summary>
        /// isRayInsertPlane records whether the last projected point lay behind the camera.
        /// currentRayLength keeps the camera-to-object distance from the last frame on which it did
        /// not.
        /// </summary>
        private bool isRayInsertPlane = false;
        private float currentRayLength = 0;

        #endregion

        /// <summary>
        /// Without an IPrisonMotorSpeedCalculator the getter returns false and the setter does
        /// nothing.
        /// </summary>
        public bool IsPrisonLock
        {
            get
            {
                if (GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>() != null)
                    return GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>().IsPrisonLock;
                return false;
            }
            set
            {
                if (GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>() != null)
                    GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>().IsPrisonLock = value;
            }
        }

        /// <summary>
        /// Pointer hit point minus the bounds' bottom centre at pointer down, e.g. position
        /// (0,0,0), boundsOffset (0,1,0), extents.y 1 and hit (0.2,2,0) give (0.2,2,0).
        /// </summary>
        protected Vector3 originalOffset;

        #region 对象重载

        /// <summary>
        /// 初始化平移组件
        /// </summary>
        public override void Init()
        {
            // The motor depends on whether a Rigidbody is attached. Both branches add the
            // boundary, climb and limit-area calculators, and only the Rigidbody branch adds the
            // rigidbody calculator.
            StartUpdate(-1);
            if (gameobject.GetComponent<Rigidbody>() != null)
            {
                SetMotor<IRigidbodyMotor>();
                AddMotorSpeedCalculator<IBoundaryLimitAreaSpeedCalculator>();
                AddMotorSpeedCalculator<IClimbSpeedCalculator>();
                AddMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
                AddMotorSpeedCalculator<IRigidbodySpeedCalculator>();
            }
            else
            {
                SetMotor<ITransformMotor>();
                AddMotorSpeedCalculator<IBoundaryLimitAreaSpeedCalculator>();
                AddMotorSpeedCalculator<IClimbSpeedCalculator>();
                AddMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            }


            // Bounds are measured once here, so pointer-down math has values even before any
            // refresh.
            if (_bdetectBounds) RefreshBounds();

            _speedCom = new SRMoveSpeedTrajectory();
            _speedCom.SetObject(gameobject);

        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void process()
        {
            // Runs every calculator's Update each frame. While a mouse drag is active,
            // motor.Update runs only on frames where the pointer has not moved since the previous
            // frame.
            foreach (IMotorSpeedCalculator calculator in motorSpeedCalculatorList)
            {
                calculator.Update();
            }

            if (isMouseBeginDrag == true)
            {
                if (prevMousePosition == SRVLInputManager.mousePosition)
                {
                    motor.Update();
                }
                prevMousePosition = SRVLInputManager.mousePosition;
            }
        }
        /// <summary>
        /// 每帧执行的方法
        /// </summary>
        public void OnUpdate()
        {
            // Per-frame entry point; all work is in process.
            process();
        }

        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            // Bounds are refreshed first so the offset is taken against the object's current
            // extent.
            if (_bdetectBounds) RefreshBounds();
            if (isKeepOriginalOffset)
            {
                originalOffset = eventData.pointerCurrentRaycast.worldPosition - (gameobject.transform.position + boundsOffset - new Vector3(0, detectBounds.extents.y, 0));
            }
        }

        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            // Begin drag needs interaction info, a registered button, EnableCtrl, a non-null
            // IObject and a hit object not on the ignore list. Any failure leaves bBeginMove
            // false, so the rest of the gesture is ignored.
            if (_dicInteractiveInfo.Count != 0 && eventData != null)
            {
                if (_dicInteractiveInfo.ContainsKey(eventData.customButton))
                {
                    if (!EnableCtrl)
                        return;
                    if (IObject == null)
                    {
                        Debug.LogError("SRInteractiveObject is null");
                        return;
                    }
                    // Stored before the ignore check. OnDrag and OnEndDrag test the same object.
                    currentDragObject = eventData.pointerCurrentRaycast.gameObject;
                    if (GetIgnoreObjectCount() != 0)
                    {
                        if (GetIgnoreObject(currentDragObject))
                        {
                            return;
                        }
                    }

                    // The button and transform are captured before the motor starts. Limit areas
                    // and the prison centre are then rebuilt from freshly measured bounds.
                    _customAxisButton = eventData.customButton;
                    MoveTran = gameobject.transform;
                    motor.BeginMove();

                    if (_bdetectBounds) RefreshBounds();
                    GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>()?.RefreshLimitArea();
                    // Prison centre is the bounds centre in world space, and its size is the
                    // bounds size.
                    GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>()?.RefreshCenterPrison(boundsOffset + gameobject.transform.position, detectBounds.size);
                    bBeginMove = true;
                    isMouseBeginDrag = true;
                    // The BeginMove callback reports a zero offset and the current world position.
                    m_cCallBackInfo.Reset();
                    m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
                    m_cCallBackInfo.m_v3Offset = Vector3.zero;
                    m_cCallBackInfo.m_v3WorldPosition = MoveTran.position;
                    m_cCallBackInfo.m_strType = MoveType.BeginMove;
                    var PrisonMotorSpeedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
                    param.Clear();

                    if (PrisonMotorSpeedCalculator != null)
                    {
                        param.isMouseEnterPrison = PrisonMotorSpeedCalculator.isMouseEnterPrison;
                        param.fleeDir = PrisonMotorSpeedCalculator.fleeDir;
                        param.isEnterPrison = PrisonMotorSpeedCalculator.isEnterPrison;
                    }


                    m_cCallBackInfo.m_interactiveDataParam = param;
                    CallBackInvoke(eventData.customButton, m_cCallBackInfo);


                    // Speed tracking restarts for each drag, so end-drag speed covers only this
                    // gesture.
                    _speedCom.Clear();
                    _speedCom.Start();

                    if (_enableTimespeed)
                        _speedCom.Update();


                }
            }
        }

        public void OnDrag(SRVLCustomEventData eventData)
        {

            // Runs only for an active drag started by the same button.
            if (bBeginMove)
            {

                if (eventData != null)
                {
                    if (_customAxisButton == eventData.customButton)
                    {
                        if (_enableTimespeed)
                            _speedCom.Update();
                        if (GetIgnoreObjectCount() != 0)
                        {
                            if (GetIgnoreObject(currentDragObject))
                            {
                                return;
                            }
                        }

                        Camera cam = Camera.main;
                        if (cam != null)
                        {
                            // Bounds marked stale by include-list changes, ForceRefreshBounds or
                            // an oversize union are recomputed here, once.
                            if (_bdetectBounds && _forceRefreshBounds)
                            {
                                RefreshBounds();
                                _forceRefreshBounds = false;
                            }

                            // Shared static flags mark a move as active and whether it came from a
                            // VR trigger.
                            SRDragObjectInfoCenter.isMoveComActive = true;
                            SetMoveComRayActive(IObject.eventTriggerType == EventTriggerType.VR);

                            // The drag plane passes through tableOffset, shifted by originalOffset
                            // unless the plane is CUSTOM.
                            var currentTableOffsetThr = tableOffset;
                            if (isKeepOriginalOffset && planeType != PlaneType.CUSTOM)
                            {
                                currentTableOffsetThr = currentTableOffsetThr + originalOffset;
                            }

                            Vector3 point = GetWorldPointInPlane(planeType, MoveTran.position, eventData.position, currentTableOffsetThr);
                            // Displacement from the bounds' bottom centre to the plane point.
                            // Subtracting originalOffset keeps the grabbed point under the
                            // pointer, e.g. bottom centre (0,0,0), offset (0.2,0,0) and point
                            // (1.2,0,0) give (1,0,0).
                            var thr = point - (gameobject.transform.position + boundsOffset - new Vector3(0, detectBounds.extents.y, 0));

                            Vector3 prePos = gameobject.transform.position;

                            if (isKeepOriginalOffset && planeType != PlaneType.CUSTOM)
                            {
                                thr = thr - originalOffset;
                            }

                            var target = thr;

                            // Each calculator takes the previous one's result. The limit-area
                            // calculator, if present, is then applied once more to the chained
                            // value.
                            foreach (IMotorSpeedCalculator calculator in motorSpeedCalculatorList)
                            {
                                target = calculator.Calculate(target);
                            }
                            if (GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>() != null)
                            {
                                target = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>().Calculate(target);
                            }
                            // Vertical components under 0.001 are zeroed, e.g. 0.0004 becomes 0.
                            if (Mathf.Abs(target.y) < 0.001f)
                            {
                                target.y = 0;
                            }

                            // With control disabled or a break requested, the motor is stopped but
                            // the Moving callback is still sent.
                            if (EnableCtrl && !_breakMove)
                            {
                                motor.Move(target);
                            }
                            else
                            {
                                motor.StopMove();
                            }

                            Vector3 curPos = gameobject.transform.position;
                            m_cCallBackInfo.Reset();
                            m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
                            // Offset is the position change produced by this event only.
                            m_cCallBackInfo.m_v3Offset = curPos - prePos;
                            m_cCallBackInfo.m_v3WorldPosition = MoveTran.position;
                            m_cCallBackInfo.m_strType = MoveType.Moving;
                            m_cCallBackInfo.m_bFocus = true;
                            m_cCallBackInfo.MoveSpeed = _speedCom.GetSpeed();
                            m_cCallBackInfo.MoveDirect = _speedCom.GetDirect();
                            var PrisonMotorSpeedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
                            param.Clear();

                            if (PrisonMotorSpeedCalculator != null)
                            {
                                param.isMouseEnterPrison = PrisonMotorSpeedCalculator.isMouseEnterPrison;
                                param.fleeDir = PrisonMotorSpeedCalculator.fleeDir;
                                param.isEnterPrison = PrisonMotorSpeedCalculator.isEnterPrison;
                            }


                            m_cCallBackInfo.m_interactiveDataParam = param;
                            CallBackInvoke(eventData.customButton, m_cCallBackInfo);

                        }
                    }





                }

            }
        }

        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            if (bBeginMove)
            {
                if (eventData != null)
                {
                    if (_customAxisButton == eventData.customButton)
                    {
                        if (GetIgnoreObjectCount() != 0)
                        {
                            if (GetIgnoreObject(currentDragObject))
                            {
                                return;
                            }
                        }
                        // Clears the shared move flags and stops the motor before resetting drag
                        // state.
                        SRDragObjectInfoCenter.isMoveComActive = false;
                        SetMoveComRayActive(false);
                        motor.StopMove();
                        if (_enableTimespeed)
                            _speedCom.Update();

                        _customAxisButton = "";
                        bBeginMove = false;
                        isMouseBeginDrag = false;
                        _breakMove = false;
                        m_cCallBackInfo.Reset();
                        m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
                        m_cCallBackInfo.m_v3Offset = Vector3.zero;
                        m_cCallBackInfo.m_v3WorldPosition = MoveTran.position;

                        m_cCallBackInfo.m_strType = MoveType.EndMove;


                        //射线检测是否与自己相交
                        m_cCallBackInfo.m_bFocus = eventData.pointerEnter != null && SRInteractiveUtils.checkBoxObject(eventData.pointerEnter, gameobject);

                        // The final speed and direction are read before _speedCom.End and stored
                        // in both the regular and DragEnd fields.
                        m_cCallBackInfo.MoveSpeed = m_cCallBackInfo.MoveSpeedInDragEnd = _speedCom.GetSpeed();
                        m_cCallBackInfo.MoveDirect = m_cCallBackInfo.MoveDirectInDragEnd = _speedCom.GetDirect();
                        var PrisonMotorSpeedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
                        param.Clear();

                        if (PrisonMotorSpeedCalculator != null)
                        {
                            param.isMouseEnterPrison = PrisonMotorSpeedCalculator.isMouseEnterPrison;
                            param.fleeDir = PrisonMotorSpeedCalculator.fleeDir;
                            param.isEnterPrison = PrisonMotorSpeedCalculator.isEnterPrison;
                        }


                        m_cCallBackInfo.m_interactiveDataParam = param;

                        _speedCom.End();

                        CallBackInvoke(eventData.customButton, m_cCallBackInfo);

                        // MoveTran is cleared only after the callback, so receivers still get the
                        // final position.
                        MoveTran = null;

                        // With auto release on, the move component is deleted once the drag has
                        // finished reporting.
                        if (_autoReleaseCom)
                            SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(IObject.gameobject);
                    }


                }

            }
        }

        #endregion

        /// <summary>
        /// 设置包围盒
        /// </summary>
        /// <param name="center"></param>
        /// <param name="size"></param>
        public void SetBounds(Vector3 center, Vector3 size)
        {
            // Fixes the bounds to the given box and turns off collider measuring, so later
            // automatic refreshes are skipped. Every calculator gets the same box.
            detectBounds.center = center;
            detectBounds.size = size;
            _bdetectBounds = false;
            boundsOffset = detectBounds.center - gameobject.transform.position;
            foreach (IMotorSpeedCalculator calculator in motorSpeedCalculatorList)
            {
                calculator.SetBounds(center, size);
            }

        }

        /// <summary>
        /// 设置平面
        /// </summary>
        /// <param name="type">平面类型</param>
        /// <param name="point">点偏移</param>
        public void SetMovePlane(PlaneType type, Vector3 point)
        {
            // For the XZ plane, its y value becomes the climb calculator's table height. The
            // limit-area calculator always learns the plane type.
            this.planeType = type;
            tableOffset = point;
            if (type == PlaneType.PLANEXZ)
            {
                GetMotorSpeedCalculator<IClimbSpeedCalculator>()?.SetTableOffsetY(point.y);
            }
            GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>()?.SetPlaneType(type);
        }
        /// <summary>
        /// 设置平面
        /// </summary>
        /// <param name="normal">自定义平面法向量</param>
        /// <param name="point">自定义平面上的某一点</param>
        public void SetMovePlane(Vector3 normal, Vector3 point)
        {
            // tableOffset is left unchanged. A CUSTOM plane uses planePoint instead.
            planeType = PlaneType.CUSTOM;
            planeNormal = normal;
            planePoint = point;
        }


        /// <summary>
        /// 获取鼠标所在平面的坐标点
        /// </summary>
        /// <returns></returns>
        Vector3 GetWorldPointInPlane(PlaneType type, Vector3 PointPosition, Vector2 ScreenPos, Vector3 OtherPointInPlane)
        {
            // Two points one unit along the plane's axes give three points for the normal, e.g. XZ
            // uses right and forward. CUSTOM has no case, so its normal comes from planeNormal
            // instead.
            Vector3 v_One = Vector3.zero;
            Vector3 v_Two = Vector3.zero;
            //确定要拖动的平面
            switch (type)
            {
                case PlaneType.PLANEXY:
                    {
                        v_One = PointPosition + Vector3.right;
                        v_Two = PointPosition + Vector3.up;
                    }
                    break;
                case PlaneType.PLANEXZ:
                    {
                        v_One = PointPosition + Vector3.right;
                        v_Two = PointPosition + Vector3.forward;
                    }

                    break;
                case PlaneType.PLANEZY:
                    {
                        v_One = PointPosition + Vector3.up;
                        v_Two = PointPosition + Vector3.forward;
                    }

                    break;
               

            }
         
            var v_normal = CalculateUtility.Calculate3PointsPlaneNormal(PointPosition, v_One, v_Two);
            if (type == PlaneType.CUSTOM)
            {
                v_normal = planeNormal;
                OtherPointInPlane = planePoint;
            }
            Vector3 point;
            Camera _mainCamera = Camera.main;
            if (_mainCamera == null)
            {
                // Throws when no camera is tagged main.
                throw new System.Exception("Can't Find Main Camera!");
            }
            var _ray = _mainCamera.ScreenPointToRay(ScreenPos);
            // ScreenPos becomes a Vector3 with z = 0, so the line starts at zero depth from the
            // camera along the pointer ray.
            var _screenPos = _mainCamera.ScreenToWorldPoint(ScreenPos);

            point = CalculateUtility.CalculateIntersectionOfLineAndPlane(_screenPos, _ray.direction, v_normal, OtherPointInPlane);

            //射线平面反向时
            if (!isRayInsertPlane)
                currentRayLength = Vector3.Distance(_mainCamera.transform.position, gameobject.transform.position);

            isRayInsertPlane = Vector3.Angle(_mainCamera.transform.forward, point - _mainCamera.transform.position) > 90;

            if (isRayInsertPlane)
            {
                //旋转射线
                point = _mainCamera.transform.position + _ray.direction * currentRayLength;

            }


            return point;

        }

        /// <summary>
        /// 攀爬规则中是否允许攀爬
        /// </summary>
        public void SetClimbEnable(bool enable)
        {
            GetMotorSpeedCalculator<IClimbSpeedCalculator>()?.SetClimbEnable(enable);
        }

        /// <summary>
        /// 刷新Bounds
        /// </summary>
        public void RefreshBounds()
        {
            // Recomputes from colliders and updates the offset from the object's position to the
            // bounds centre. Each calculator receives both values.
            detectBounds = DetectBounds;
            boundsOffset = detectBounds.center - gameobject.transform.position;
            foreach (IMotorSpeedCalculator calculator in motorSpeedCalculatorList)
            {
                calculator.RefreshBounds(detectBounds, boundsOffset);
            }
        }

        /// <summary>
        /// 刷新限制区域
        /// </summary>
        public void RefreshLimitArea()
        {
            // Each helper below forwards to its calculator and is a no-op, or returns an empty
            // value, when that calculator is not registered.
            ILimitAreaSpeedCalculator calculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (calculator != null)
            {
                calculator.RefreshLimitArea();
            }
        }

        /// <summary>
        /// 添加攀爬所忽略的物体
        /// </summary>
        /// <param name="target"></param>
        public void AddClimbIgnoreObject(ISREventObject target)
        {
            IClimbSpeedCalculator calculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (calculator != null)
            {
                calculator.AddIgnoreObject(target);
            }
        }


        /// <summary>
        /// 移除攀爬所忽略的物体
        /// </summary>
        /// <param name="target"></param>
        public void RemoveClimbIgnoreObject(ISREventObject target)
        {
            IClimbSpeedCalculator calculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (calculator != null)
            {
                calculator.RemoveIgnoreObject(target);
            }
        }

        /// <summary>
        /// 清除攀爬所忽略的所有物体
        /// </summary>
        public void ClearClimbIgnoreList()
        {
            IClimbSpeedCalculator calculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (calculator != null)
            {
                calculator.ClearIgnoreList();
            }
        }

        /// <summary>
        /// 获取攀爬所忽略的所有物体
        /// </summary>
        public List<ISREventObject> GetClimbIgnoreList()
        {
            IClimbSpeedCalculator calculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (calculator != null)
            {
                return calculator.GetIgnoreList();
            }
            return new List<ISREventObject>();
        }

        /// <summary>
        /// 添加限制区域（此方法添加的区域描述为相对于父物体挂载点的相对坐标，默认区域区域是AABB包围盒，不会进行区域旋转处理）
        /// </summary>
        /// <param name="type">添加区域的平面类型</param>
        /// <param name="min">相对坐标min</param>
        /// <param name="max">相对坐标max</param>
        /// <returns>The limit area.</returns>
        public int AddLimitArea(PlaneType type, Vector2 min, Vector2 max)
        {
            ILimitAreaSpeedCalculator calculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (calculator != null)
            {
                return calculator.AddLimitArea(type, min, max);
            }
            // Returns 0 when there is no limit-area calculator to add to.
            return 0;
        }

        /// <summary>
        /// 移除指定限制区域
        /// </summary>
        public void RemoveLimitArea(int areaId)
        {
            ILimitAreaSpeedCalculator calculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (calculator != null)
            {
                calculator.RemoveLimitArea(areaId);
            }
        }

        /// <summary>
        /// 清除所有限制区域
        /// </summary>
        public void ClearLimitArea()
        {
            ILimitAreaSpeedCalculator calculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (calculator != null)
            {
                calculator.ClearLimitArea();
            }
        }


        /// <summary>
        /// 设置是否保持射线与鼠标的偏移
        /// </summary>
        /// <param name="pBool"></param>
        public void SetIsKeepOriginalOffset(bool pBool)
        {
            isKeepOriginalOffset = pBool;
        }

        /// <summary>
        /// 设置获取速度的时间长度
        /// </summary>
        /// <param name="length">时间长度</param>
        public void SetTimeLengthToGetSpeed(float length)
        {
            // Ignored before Init, because _speedCom does not exist until then.
            if (_speedCom != null) _speedCom.SetTimeLengthToGetSpeed(length);
        }

        public void EnableTimespeed(bool flag)
        {
            _enableTimespeed = flag;
        }


        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            // The touch handlers reuse the mouse drag path unchanged.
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

        public void SetBreakMove(bool status)
        {
            _breakMove = status;
        }

        /// <summary>
        /// 添加监狱限制
        /// </summary>
        /// <param name="bounds">监狱边界</param>
        /// <param name="center">监狱中心</param>
        /// <param name="angle">欧拉角</param>
        public void SetPrisonLimit(Bounds bounds, Vector3 center, Vector3 angle)
        {
            // Requires an IPrisonMotorSpeedCalculator. Without one this call throws
            // NullReferenceException, and ClearPrisonLimit does the same.
            GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>().SetPrisonLimit(bounds, center, angle);
        }

        /// <summary>
        /// 清除监狱限制
        /// </summary>
        public void ClearPrisonLimit()
        {
            GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>().ClearPrisonLimit();
        }

        void SetMoveComRayActive(bool status)
        {
            SRDragObjectInfoCenter.isMoveComRayActive = status;
        }

        public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            // Carries drag state, including an in-progress drag and the shared _speedCom instance,
            // so a replacement component can continue. The custom plane, isKeepOriginalOffset and
            // boundIncludes are not carried.
            var result = new SRMoveMigrateData();
            result.CopyFromBaseData(base.GetDataToBeMigrate());
            result.currentDragCollider = currentDragObject;
            result.bBeginMove = bBeginMove;
            result.MoveTran = MoveTran;
            result.planeType = planeType;
            result._fVRDis = _fVRDis;
            result.tableOffset = tableOffset;
            result.boundsOffset = boundsOffset;
            result._speedCom = _speedCom;
            result._enableTimespeed = _enableTimespeed;
            result.isUseGravity = isUseGravity;
            result.prevMousePosition = prevMousePosition;
            result.isMouseBeginDrag = isMouseBeginDrag;
            result._breakMove = _breakMove;
            result.customAxisButton = _customAxisButton;
            result.originalOffset = originalOffset;
            return result;
        }


        public override void MigrateData(SRPerformanceMigrateDataBase data)
        {
            base.MigrateData(data);
            // data must be an SRMoveMigrateData, otherwise target is null and the next line
            // throws.
            var target = data as SRMoveMigrateData;

            currentDragObject = target.currentDragCollider;
            bBeginMove = target.bBeginMove;
            MoveTran = target.MoveTran;
            planeType = target.planeType;
            _fVRDis = target._fVRDis;
            tableOffset = target.tableOffset;
            boundsOffset = target.boundsOffset;
            _speedCom = target._speedCom;
            _enableTimespeed = target._enableTimespeed;
            isUseGravity = target.isUseGravity;
            prevMousePosition = target.prevMousePosition;
            isMouseBeginDrag = target.isMouseBeginDrag;
            _breakMove = target._breakMove;
            _customAxisButton = target.customAxisButton;
            originalOffset = target.originalOffset;
        }

        public void ForceRefreshBounds()
        {
            // The flag takes effect on the next drag event, and only while bounds are measured
            // from colliders.
            _forceRefreshBounds = true;
        }

        /// <summary>
        /// Extra objects whose collider bounds are merged into DetectBounds. Each change below
        /// marks the bounds stale.
        /// </summary>
        private readonly List<ISREventObject> boundIncludes = new List<ISREventObject>();
        public void AddBoundIncludeObject(ISREventObject interactiveObject)
        {
            boundIncludes.Add(interactiveObject);
            _forceRefreshBounds = true;
        }

        public void RemoveBoundIncludeObject(ISREventObject interactiveObject)
        {
            boundIncludes.Remove(interactiveObject);
            _forceRefreshBounds = true;
        }

        public void RemoveAllBoundIncludeObjects()
        {
            boundIncludes.Clear();
            _forceRefreshBounds = true;
        }
    }

}
