/*
 * A move component agent that forwards input to its manipulates. Mouse, touch, VR and VR-trigger
 * drag events, pointer-down events and the per-frame update go to each manipulate that also
 * implements the matching handler interface. It also holds the move configuration: plane,
 * detection bounds, offsets and flags. It owns a list of motor speed calculators, and
 * configuration calls such as climb, limit area and prison are handed to the first calculator of
 * the matching interface; they do nothing when no such calculator was added.
 * AddMotorSpeedCalculator copies planeType, detectBounds, boundsOffset and tableOffset at the
 * moment of adding. Bounds and plane should therefore be set before calculators are added. Later
 * RefreshBounds or SetBounds calls do reach existing calculators, but a later plane type change
 * does not.
 */
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using VL.VL3D.Interactive;
using VL.VLUnity;
using IContainer = Autofac.IContainer;

namespace SRInputPerformanceLib
{
    /// <summary>
    /// Registered against ISRMoveComponent as an agent. The handler interfaces listed on the class
    /// decide which events arrive here. Each one is passed on unchanged to manipulates that
    /// implement the same interface, so one manipulate can opt into mouse drags but not VR drags.
    /// </summary>
    [Register(typeof(ISRMoveComponent), DIType.Agent)]
    public class SRPerformanceMoveAgent:BaseComponentAgent<ISRMoveManipulate>, ISRMoveComponent, 
        ISRPerformance,ISRVLBeginDragHandler,
        ISRVLDragHandler,
        ISRVLEndDragHandler,
        ISRVLPointerDownHandler,
        ISRTouchBeginDragHandler,
        ISRTouchDragHandler,
        ISRTouchEndDragHandler,ISREventUpdateHandler,
    ISRVRBeginDragHandler,
    ISRVRDragHandler,
    ISRVREndDragHandler,
    ISRVRTriggerBeginDragHandler,
    ISRVRTriggerDragHandler,
    ISRVRTriggerEndDragHandler,
    ISRVRPointerDownHandler
    {
        /// <summary>
        /// 可移动区域
        /// </summary>
        public Bounds detectBounds;

        /// <summary>
        /// Recomputed from the colliders under the object's transform on every read, so it reflects
        /// the current pose rather than a cached value.
        /// </summary>
        private Bounds DetectBounds
        {
            get { return CalculateUtility.GetColliderBounds(gameobject.transform);}
        }

        /// <summary>
        /// Overwrites detectBounds even after SetBounds, though it leaves _bdetectBounds as it is.
        /// boundsOffset is the vector from the transform position to the bounds center: a position
        /// of (1,0,0) and a center of (1,0.5,0) give (0,0.5,0). Every calculator is then told to
        /// refresh its own bounds.
        /// </summary>
        public void RefreshBounds()
        {
            detectBounds = DetectBounds;
            boundsOffset =  detectBounds.center - gameobject.transform.position;
            foreach (var item in motorSpeedCalculatorList)
            {
                item.RefreshBounds();
            }
        }

        /// <summary>
        /// 移动方式
        /// </summary>
        public IMotor motor;


        /// <summary>
        /// 拖动碰撞整体model（即射线碰撞到的物体）
        /// </summary>
        public GameObject currentDragCollider;

        /// <summary>
        /// 移动平面
        /// </summary>
        public PlaneType planeType = PlaneType.PLANEXZ;

        /// <summary>
        /// 射线相对于模型的偏移量
        /// </summary>
        public Vector3 boundsOffset = Vector3.zero;

        public bool bBeginMove;

        /// <summary>
        /// 拖动过程、转账时移动的游戏对象
        /// </summary>
        public Transform MoveTran;

        /// <summary>
        /// Only meaningful once SetMovePlane(normal, point) has switched planeType to CUSTOM; the
        /// other overload does not reset them.
        /// </summary>
        public Vector3 planeNormal;
        public Vector3 planePoint;

        
        /// <summary>
        /// 桌面位置，用于攀爬和平面移动时的y位置计算
        /// </summary>
        public Vector3 tableOffset = new Vector3(0, 0.94449735f, 0);

        /// <summary>
        /// 移动组件速度计算集合
        /// </summary>
        public List<IMotorSpeedCalculator> motorSpeedCalculatorList = new List<IMotorSpeedCalculator>();

        /// <summary>
        /// 速度轨迹对象
        /// </summary>
        public SRMoveSpeedTrajectory _speedCom;
        
        public SRmoveInteractiveDataParam param = new SRmoveInteractiveDataParam();
        

        /// <summary>
        /// 是否启用速度系数，只有为true才可使用
        /// </summary>
        public bool _enableTimespeed = false;
        

        /// <summary>
        /// VR取消还原距离
        /// </summary>
        public float _fVRDis = 0.1f;

        /// <summary>
        /// 是否重新计算detectBounds（外部设置过位置将不重新计算detectBounds）
        /// </summary>
        public bool _bdetectBounds = true;


        /// <summary>
        /// 是否使用重力 
        /// </summary>
        public bool isUseGravity = false;

        /// <summary>
        /// Null until a mouse position is stored, so the first sample has no previous one to diff
        /// against.
        /// </summary>
        public Vector3? prevMousePosition = null;
        public bool isMouseBeginDrag = false;

        public bool _breakMove = false;

        public string _customAxisButton = "";

        /// <summary>
        /// 是否保持模型原有点击位置偏移量
        /// </summary>
        public bool isKeepOriginalOffset = true;

        public bool isRayInsertPlane;
        public float currentRayLength;
        public Vector3 originalOffset;
        public Vector3 rayPoint2ObjOffset;
        public Vector3 adjacentRayPointOffset;
        
        /// <summary>
        /// IgnoreGlobalEvent is set before any Init or event call reaches the instance.
        /// </summary>
        public SRPerformanceMoveAgent()
        {
            IgnoreGlobalEvent = true;
        }

        /// <summary>
        /// Only the manipulates are initialised, in dictionary order; the agent's own bounds and
        /// calculators are left untouched here.
        /// </summary>
        public override void Init()
        {
            foreach(var _manipute in  manipulates.Values)
            {
                _manipute.Init();
            }
        }

        #region 接口实现
        public void SetVRTakeDis(float fDistance)
        {
            _fVRDis = fDistance;
        }
        /// <summary>
        /// Runs after the base call, so every manipulate in the dictionary at that point shares the
        /// component's callback info and this agent's interactive info dictionary.
        /// </summary>
        public override void SetSupportPlatform(List<string> platformList)
        {
            base.SetSupportPlatform(platformList);
            foreach (var item in manipulates.Values)
            {
                item.m_cCallBackInfo  = SRInteractiveComponent.m_cCallBackInfo;
                item.dicInteractiveInfo = _dicInteractiveInfo;
            }
        }

        /// <summary>
        /// The climb and limit-area wrappers below all look up the first matching calculator and
        /// silently do nothing when none was added.
        /// </summary>
        public void AddClimbIgnoreObject(ISREventObject target)
        {
            var speedCalculator=GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.AddIgnoreObject(target);
            }
        }

        /// <summary>
        /// Returns the calculator's result, or 0 when no limit-area calculator has been added.
        /// </summary>
        public int AddLimitArea(PlaneType type, Vector2 min, Vector2 max)
        {
            var speedCalculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (speedCalculator != null)
            {
                return speedCalculator.AddLimitArea(type, min, max);
            }

            return 0;
        }


        public void ClearClimbIgnoreList()
        {
            var speedCalculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.ClearIgnoreList();
            }
        }

        public void ClearLimitArea()
        {
            var speedCalculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.ClearLimitArea();
            }
        }


        public void RefreshLimitArea()
        {
            var speedCalculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.RefreshLimitArea();
            }
        }

        public void EnableTimespeed(bool flag)
        {
            _enableTimespeed = flag;
        }

        public void RemoveClimbIgnoreObject(ISREventObject target)
        {
            var speedCalculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.RemoveIgnoreObject(target);
            }
        }


        /// <summary>
        /// Passes areaId through unchanged; this does nothing without a limit-area calculator.
        /// </summary>
        public void RemoveLimitArea(int areaId)
        {
            var speedCalculator = GetMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            if (speedCalculator != null)
            {
                speedCalculator.RemoveLimitArea(areaId);
            }
        }

        public void SetBreakMove(bool status)
        {
            _breakMove = status;
        }

        /// <summary>
        /// Sets bounds by hand and clears _bdetectBounds. boundsOffset is measured against the
        /// transform's current position, so moving the object first changes the offset. Every
        /// existing calculator receives the same center and size.
        /// </summary>
        public void SetBounds(Vector3 center, Vector3 size)
        {
            detectBounds.center = center;
            detectBounds.size = size;
            _bdetectBounds = false;
            boundsOffset =  detectBounds.center - gameobject.transform.position; 
            foreach (var item in motorSpeedCalculatorList)
            {
                item.SetBounds(center,size);
            }
        }

        /// <summary>
        /// Switches to a custom plane; no calculator is notified, so a limit-area calculator keeps
        /// the plane type it was given when added.
        /// </summary>
        public void SetMovePlane(Vector3 normal, Vector3 point)
        {
            planeType = PlaneType.CUSTOM;
            planeNormal = normal;
            planePoint = point;
        }

        /// <summary>
        /// The null-conditional call makes this do nothing when there is no climb calculator.
        /// </summary>
        public void SetClimbEnable(bool enable)
        {
            var speedCalculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
            speedCalculator?.SetClimbEnable(enable);
        }
        
        /// <summary>
        /// The whole point is stored as tableOffset. Only for PLANEXZ is its y passed to the climb
        /// calculator; for other types the calculators keep their previous table height.
        /// </summary>
        public void SetMovePlane(PlaneType type, Vector3 point)
        {
            planeType = type;
            tableOffset = point;
            if (type == PlaneType.PLANEXZ)
            {
                var speedCalculator = GetMotorSpeedCalculator<IClimbSpeedCalculator>();
                speedCalculator?.SetTableOffsetY(point.y);
            }
        }


        /// <summary>
        /// 设置计算速度的时间长度上限
        /// </summary>
        public void SetTimeLengthToGetSpeed(float length)
        {
            // This does nothing until _speedCom has been assigned.
            if (_speedCom == null)
            {
                return;
            }

            _speedCom.SetTimeLengthToGetSpeed(length);
        }

        #region PrisonMotorSpeedCalculator Handle
            /// <summary>
            /// This does nothing when no prison calculator has been added.
            /// </summary>
            public void SetPrisonLimit(Bounds bounds,Vector3 center,Vector3 angle)
        {
            var speedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
            speedCalculator?.SetPrisonLimit(bounds, center, angle);
        }

        public void ClearPrisonLimit()
        {
            var speedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
            speedCalculator?.ClearPrisonLimit();
        }
        
        /// <summary>
        /// Reads false when there is no prison calculator, and a value written then is dropped
        /// rather than stored on the agent.
        /// </summary>
        public bool IsPrisonLock
        {
            get
            {
                var speedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
                return speedCalculator!=null && speedCalculator.IsPrisonLock;

            }
            set
            {
                var speedCalculator = GetMotorSpeedCalculator<IPrisonMotorSpeedCalculator>();
                if (speedCalculator != null)
                {
                    speedCalculator.IsPrisonLock = value;
                }

            }
        }
        #endregion
        #region InteractiveMovement use

        /// <summary>
        /// Resolves a fresh T from the container on every call, replacing any earlier motor, and
        /// initialises it with this agent's game object.
        /// </summary>
        public void SetMotor<T>() where T:IMotor
        {
            motor = Autofac.ResolutionExtensions.Resolve<T>(DependencyInjection.Container);
            motor.Init(gameobject);
        }

        /// <summary>
        /// Keeps at most one calculator that is a T: the check uses "is T", so adding an interface
        /// type is skipped when any existing calculator implements it. Init data is a snapshot of
        /// the agent's current fields. The branches are tried in order, so a calculator
        /// implementing several of these interfaces gets only the first matching init. A calculator
        /// matching none of them is added without Init.
        /// </summary>
        public void AddMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            if (GetMotorSpeedCalculator<T>() != null)
            {
                return;
            }
            var calculator = Autofac.ResolutionExtensions.Resolve<T>(DependencyInjection.Container);
            if (calculator is ILimitAreaSpeedCalculator)
            {
                var initData = new LimitAreaInitData();
                initData.gameObject = gameobject;
                initData.planeType = planeType;
                initData.detectBounds = detectBounds;
                initData.boundsOffset = boundsOffset;
                calculator.Init(initData);
            }
            else if (calculator is IClimbSpeedCalculator)
            {
                var initData = new ClimbInitData();
                initData.gameObject = gameobject;
                initData.offsetY = tableOffset.y;
                initData.detectBounds = detectBounds;
                initData.boundsOffset = boundsOffset;
                calculator.Init(initData);
            }
            else if (calculator is IRigidbodySpeedCalculator)
            {
                calculator.Init(null);
            }
            else if (calculator is IPrisonMotorSpeedCalculator)
            {
                var initData=new PrisonInitData();
                initData.gameObject = gameobject;
                initData.detectBounds = detectBounds;
                initData.boundsOffset = boundsOffset;
                calculator.Init(initData);
            }
            motorSpeedCalculatorList.Add(calculator);
        }

        /// <summary>
        /// Returns the first match in insertion order, or default(T) (null for interface and class
        /// types) when none matches.
        /// </summary>
        public T GetMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            foreach (var c in motorSpeedCalculatorList)
            {
                if (c is T)
                {
                    return (T)c;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Removes only the first calculator that is a T; if none exists, nothing happens.
        /// </summary>
        public void RemoveMotorSpeedCalculator<T>() where T : IMotorSpeedCalculator
        {
            var item = GetMotorSpeedCalculator<T>();
            if (item != null)
            {
                motorSpeedCalculatorList.Remove(item);
            }
        }

        /// <summary>
        /// After this, every calculator-backed wrapper above turns into a no-op until calculators
        /// are added again.
        /// </summary>
        public void ClearMotorSpeedCalculator()
        {
            motorSpeedCalculatorList.Clear();
        }

        #endregion
        
        #endregion

        public void SetIsKeepOriginalOffset(bool pBool)
        {
            isKeepOriginalOffset = pBool;
        }

        #region IVLBeginDragHandler Implementation

        /// <summary>
        /// The mouse, touch and VR begin-drag entry points all end in the manipulate's single
        /// OnBeginDrag. Which device a manipulate reacts to is decided only by the marker interface
        /// it implements.
        /// </summary>
        public void OnBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLDragHandler Implementation
        /// <summary>
        /// 鼠标drag事件处理
        /// </summary>
        public void OnDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLEndDragHandler Implementation
        public void OnEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLPointerDownHandler Implementation
        /// <summary>
        /// Pointer down is mapped to the manipulate's OnDown.
        /// </summary>
        public void OnPointerDown(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVLPointerDownHandler)
                {
                    item.OnDown(eventData);
                }
            }
        }

        #endregion

        #region ITouchBeginDragHandler Implementation
        /// <summary>
        /// Touch begin-drag reaches the same OnBeginDrag as a mouse begin-drag, filtered by
        /// ISRTouchBeginDragHandler instead.
        /// </summary>
        public void OnTouchBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        #endregion

        #region IVLDragHandler Implementation
        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        #endregion

        #region ITouchEndDragHandler Implementation
        public void OnTouchEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRTouchEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        #endregion

        #region IUpdateHandler Implementation

        /// <summary>
        /// The per-frame update calls process() on each manipulate that implements
        /// ISREventUpdateHandler.
        /// </summary>
        public void OnUpdate()
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISREventUpdateHandler)
                {
                    item.process();
                }
            }
        }

        #endregion

        #region VR交互Drag事件
        /// <summary>
        /// Trigger-based VR drags use their own handler interfaces, separate from the plain VR drag
        /// ones below, so a manipulate can accept one kind without the other.
        /// </summary>
        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRTriggerEndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }


        /// <summary>
        /// Plain VR drag, filtered by ISRVRBeginDragHandler.
        /// </summary>
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRBeginDragHandler)
                {
                    item.OnBeginDrag(eventData);
                }
            }
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRDragHandler)
                {
                    item.OnDrag(eventData);
                }
            }
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVREndDragHandler)
                {
                    item.OnEndDrag(eventData);
                }
            }
        }

        /// <summary>
        /// VR pointer down also ends in OnDown, filtered by ISRVRPointerDownHandler.
        /// </summary>
        public void OnVRPointerDown(SRVLCustomEventData eventData)
        {
            foreach (var item in manipulates.Values)
            {
                if (item is ISRVRPointerDownHandler)
                {
                    item.OnDown(eventData);
                }
            }
        }

        #endregion

    }
}
