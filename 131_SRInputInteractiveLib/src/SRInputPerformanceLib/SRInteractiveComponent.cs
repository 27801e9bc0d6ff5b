/*
 * Holds the state for rotating an object by dragging, and turns pointer, touch and VR input into
 * calls on rotate manipulates. It also creates, finds and deletes "performance" components on
 * GameObjects for whichever input platform is current. CreatePerformance first tries an
 * implementation registered under the "Agent" key, falling back to a plain resolve. It gives an
 * agent the current platform's manipulate names through SetSupportPlatform, registers the result
 * with the interactive manager, and remembers each agent so TransformPlatform can later push
 * another platform's list to all of them. The rotate agent adds each angle passed to
 * SetRotateOffset to a per-plane running sum and writes the result, clamped to that plane's range,
 * into one Euler component of LocalEularAngle. The static facade resolves its two managers from
 * the container on first use and forwards calls to them.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using Vector3 = UnityEngine.Vector3;

namespace SRInputPerformanceLib
{
    #region SRRotateMigrateData

    /// <summary>
    /// Rotation state as a plain data object whose fields mirror SRPerformanceRotateAgent's. Its
    /// initializers match the agent constructor's defaults: isLimitAxis and isInit are true and
    /// _fVRDis is 1. The shared input settings come from the base class through CopyFromBaseData.
    /// </summary>
    public class SRRotateMigrateData : SRPerformanceMigrateDataBase
    {
	    //拖拽中当前拖拽的物体（SRMoveComponent）
		public GameObject currentDragCollider;
		public SRVLCustomEventData customEventData;
		/// <summary>
		/// Holds one angle range per rotation plane, like the agent's m_dicRanges.
		/// </summary>
		internal Dictionary<RotateType,AngleRange> m_dicRanges;
		public Transform dragTran;
		public RotateType type;
		public RotateMode rotateMode;
		public bool bBeginRotate;
		//平面模式下的旋转
		public bool bScreenRotate;
		public bool tempScreenRotate;
		public bool isLimitAxis = true;
        public bool isTrigger;
        public bool VRMove;
        public bool isDrag;
        public bool isInit = true;
		public float dis;
        public float _fVRDis = 1f;
		public Vector3 worldPoint;
		public Vector3 LocalEularAngle;
		//计算被拖拽物体距离相机绝对距离用的方向向量
		public Vector3 normal;
		public Vector3 initEularAngle;
		//VR旋转模式下的被拖拽物体的父物体
		public GameObject VRRotateWrapperRoot;
		public GameObject VRRotateWrapper;
        public GameObject VRRotateObj;
        public GameObject _rotateGo;
    }

    #endregion

    #region SRPerformanceRotateAgent

    /// <summary>
    /// Registered under the same "Agent" key that SRPerformanceFactoryMgr.CreatePerformance checks
    /// before it falls back to a plain resolve.
    /// </summary>
    [Register(typeof(ISRRotateComponent), "Agent")]
    public class SRPerformanceRotateAgent : BaseComponentAgent<ISRRotateManipulate>,ISRRotateComponent,
        ISRVLBeginDragHandler, ISRVLDragHandler, ISRVLEndDragHandler, ISRVLPointerDownHandler,
        ISRTouchBeginDragHandler, ISRTouchDragHandler, ISRTouchEndDragHandler, ISRTouchDownHandler, ISREventUpdateHandler,
        ISRVRTriggerPointerDownHandler, ISRVRTriggerPointerUpHandler, ISRVRTriggerBeginDragHandler, ISRVRTriggerDragHandler, ISRVRTriggerEndDragHandler,
        ISRVRBeginDragHandler, ISRVRDragHandler, ISRVREndDragHandler, ISRVRPointerDownHandler, ISRVRPointerUpHandler
    {
      /// <summary>
      /// Public state fields that mirror SRRotateMigrateData.
      /// </summary>
      public GameObject currentDragCollider;
      public SRVLCustomEventData data;
      public Dictionary<RotateType, AngleRange> m_dicRanges;
      public Transform dragTran;
      public RotateType type;
      public RotateMode rotateMode;
      public bool bBeginRotate;
      //平面模式下的旋转
      public bool bScreenRotate;
      public bool tempScreenRotate;
      public bool isLimitAxis;
      public bool isTrigger;
      public bool VRMove;
      public bool isDrag;
      public bool isInit;
      public float dis;
      public float _fVRDis;
      private Camera _camera;
      public Camera camera
      {
          get
          {
              // The camera is fetched from the main input device on the first read and cached.
              // Unity's null test also treats a destroyed camera as null, so a destroyed camera is
              // fetched again on the next read.
              if (_camera == null)
              {
                  _camera = SRVLInputManager.deviceMainInput.CameraComponent;
              }
              return _camera;
          }
      }
      public Vector3 worldPoint;
      public Vector3 LocalEularAngle;
      //计算被拖拽物体距离相机绝对距离用的方向向量
      public Vector3 normal;
      public Vector3 initEularAngle;
      //VR旋转模式下的被拖拽物体的父物体
      public GameObject VRRotateWrapperRoot;
      public GameObject VRRotateWrapper;
      public GameObject VRRotateObj;
      public GameObject _rotateGo;
      private GameObject _flagObj;
      public GameObject FlagObj
      {
          get
          {
              if (_flagObj == null)
              {
                  // Resolves to the object set by SetRotateObject, or to the agent's own
                  // gameobject when none is set. The value is cached, so SetRotateObject must
                  // clear _flagObj or this would keep returning the old target.
                  _flagObj = _rotateGo == null ? gameobject : _rotateGo;
              }
              return _flagObj;
          }
      }
      public SRPerformanceRotateAgent()
      {
          // Only XZ, XY and YZ get a range, and RotateType.None has no entry. So isLimitAxis must
          // be false whenever type is None, or SetRotateOffset would index a missing key.
          // SetRotateAxies keeps that pairing.
          m_dicRanges = new Dictionary<RotateType, AngleRange>();
          m_dicRanges.Add(RotateType.XZ,new AngleRange());
          m_dicRanges.Add(RotateType.XY, new AngleRange());
          m_dicRanges.Add(RotateType.YZ, new AngleRange());
          type = RotateType.XZ;
          isLimitAxis = true;
          isInit = true;
          _fVRDis = 1;
	      IgnoreGlobalEvent = true;

      }
      
      /// <summary>
      /// After the base class handles the platform list, each manipulate gets the agent's support
      /// value, the shared callback info and the interactive info dictionary. The factory calls
      /// this when the agent is created and again on every TransformPlatform.
      /// </summary>
      public override  void SetSupportPlatform(List<string> platformList)
      {
          base.SetSupportPlatform(platformList);
          foreach (ISRRotateManipulate manipulate in manipulates.Values)
          {
              manipulate.support = support;
	          manipulate.m_cCallBackInfo = SRInteractiveComponent.m_cCallBackInfo;
              manipulate.dicInteractiveInfo = _dicInteractiveInfo;
          }
      }

      public void SetSupport(SupportDevice device)
      {
          // The agent and every manipulate it holds receive the requested device.
          support = device;
          // Unlike SetSupportPlatform, this leaves the manipulates' callback info and interactive
          // dictionaries untouched.
          foreach (ISRRotateManipulate manipulate in manipulates.Values)
          {
              manipulate.support = device;
          }
      }

      public override void Init()
      {
        // Captures the rotated object's current local Euler angles as both the working angles and
        // the initial angles.
        EularAngelInit();
      }

      //分别设置绕XYZ轴旋转的最大最小角度
      public void SetAngleRange(RotateType type, float min, float max)
      {
          // Equal bounds are rejected as well, so SetAngleRange(XZ, 90, 90) only logs "param
          // error" and leaves any earlier range in place.
          if (max <= min)
          {
              Debug.Log("param error");
              return;
          }
          // RotateType.None has no entry, so a call with it does nothing. The range is switched on
          // here, but the running sum m_fRotateSum keeps its value.
          if (m_dicRanges.ContainsKey(type))
          {
              m_dicRanges[type].bSetRange = true;
              m_dicRanges[type].MAX = max;
              m_dicRanges[type].Min = min;
          }
      }
      /// <summary>
      /// 平面旋转
      /// </summary>
      public void SetPlaneRotateEnable()
      {
	      // Only sets the flag that selects rotation in screen-plane mode.
	      bScreenRotate = true;
      }
      public void SetRotateAxies(RotateType type)
      {
          this.type = type;
          // normal is the agent gameobject's axis perpendicular to the chosen plane: up for XZ,
          // forward for XY, right for YZ. For None it keeps its previous value.
          if (type == RotateType.XZ)
          {
              normal = gameobject.transform.up;
          }
          else if (type == RotateType.XY)
          {
              normal = gameobject.transform.forward;
          }
          else if (type == RotateType.YZ)
          {
              normal = gameobject.transform.right;
          }
          // Angles are read again after the axis changes, so later offsets start from the object's
          // current pose.
          EularAngelInit();
          // isLimitAxis is tied to type so that SetRotateOffset never looks up the None key, which
          // m_dicRanges lacks.
          if (type == RotateType.None)
          {
              isLimitAxis = false;
          }
          else
          {
              isLimitAxis = true;
          }
      }

     private void EularAngelInit()
      {
          // Reads from FlagObj, which is the rotated object, not necessarily the agent's own
          // gameobject.
          LocalEularAngle = FlagObj.transform.localEulerAngles;
          initEularAngle = FlagObj.transform.localEulerAngles;
          // isInit stays true until the first SetRotateOffset writes an angle.
          isInit = true;
      }

      public void SetRotateMode(RotateMode mode)
      {
          rotateMode = mode;
      }
      //设置被旋转物体（绕⾃⾝左⼿坐标系三个轴旋转）
      public void SetRotateObject(GameObject rotateGo)
      {
          // A null argument is ignored, and the previous rotate target stays in effect.
          if (rotateGo == null)
          {
              return;
          }
          _rotateGo = rotateGo;
          // Clears the cache so the next FlagObj read returns rotateGo before EularAngelInit reads
          // its angles.
          _flagObj = null;
	      EularAngelInit();
	      // The normal still comes from the agent's own gameobject, not from rotateGo, in the same
	      // mapping as SetRotateAxies.
	      if (type == RotateType.XZ)
          {
              normal = gameobject.transform.up;
          }
          else if (type == RotateType.XY)
          {
              normal = gameobject.transform.forward;
          }
          else if (type == RotateType.YZ)
          {
              normal = gameobject.transform.right;
          }
      }

    //外部使用Act接口，是否旋转
    public void SetRotateOffset(float angle)
    {
        // When axis limiting is off (type None), the offset is ignored entirely.
        if (isLimitAxis)
        {
            AngleRange AR = m_dicRanges[type];
            if (AR.bSetRange)
            {
                // GetRotateValue clamps only the value it returns, not the stored sum, so an
                // earlier call can leave the sum past a bound. Pulling it back here lets a reverse
                // drag respond at once. Example with range -30..30 and sum 25: an offset of +20
                // stores 45 and yields 30. A following -10 first clamps the sum to 30, then stores
                // 20 and yields 20.
                if (AR.m_fRotateSum > AR.MAX)
                {
                    AR.m_fRotateSum = AR.MAX;
                }
                else if (AR.m_fRotateSum < AR.Min)
                {
                    AR.m_fRotateSum = AR.Min;
                }

            }
            float value = GetRotateValue(AR, angle);
            // Each plane maps to the axis it turns around: XY writes z, XZ writes y and YZ writes
            // x. The value replaces that component as an absolute angle and is not added to
            // initEularAngle. This method never writes the transform itself.
            switch (type)
            {
                case RotateType.XY:
                    LocalEularAngle.z = value;
                    if (isInit)
                    {
                        isInit = false;
                    }
                    break;
                case RotateType.XZ:
                    LocalEularAngle.y = value;
                    if (isInit)
                    {
                        isInit = false;
                    }
                    break;
                case RotateType.YZ:
                    LocalEularAngle.x = value;
                    if (isInit)
                    {
                        isInit = false;
                    }
                    break;
                default:
                    break;
            }
                return;
            }
    }

    /// <summary>
    /// AngleRange is a class, so adding to AR.m_fRotateSum changes the dictionary entry itself. The
    /// sum accumulates across calls.
    /// </summary>
    private float GetRotateValue(AngleRange AR,float angle)
    {
        float value = 0;
        AR.m_fRotateSum += angle;
            // With a range set, the result is the sum clamped to Min..MAX, while the stored sum
            // may stay outside that range.
            if (AR.bSetRange)
            {
                if (AR.m_fRotateSum > AR.MAX)
                {
                    value = AR.MAX;
                }else if (AR.m_fRotateSum < AR.Min)
                {
                    value = AR.Min;
                }
                else
                {
                    value = AR.m_fRotateSum;
                }
            }
            else
            {
                // With no range set, the sum grows without bound. Three offsets of 150 give 450.
                value = AR.m_fRotateSum;
            }
        return value;
    }


    /// <summary>
    /// 拖拽开始事件
    /// </summary>
    public void OnBeginDrag(SRVLCustomEventData eventData)
    {
	    // Every handler below follows one pattern: it forwards the event to each held manipulate
	    // that implements the matching handler interface and skips the others. Dictionary value
	    // order decides the call order.
	    foreach (ISRRotateManipulate manipulate in manipulates.Values)
	    {
		    if (manipulate is ISRVLBeginDragHandler)
		    {
			    manipulate.OnBeginDrag(eventData);
		    }
	    }
    }
    /// <summary>
    /// 产生拖拽事件，可重复执行
    /// </summary>
    public void OnDrag(SRVLCustomEventData eventData)
    {
	    foreach (ISRRotateManipulate manipulate in manipulates.Values)
	    {
		    if (manipulate is ISRVLDragHandler)
		    {
			    manipulate.OnDrag(eventData);
		    }
	    }
    }
    /// <summary>
    /// 拖拽结束事件
    /// </summary>
    public void OnEndDrag(SRVLCustomEventData eventData)
    {
	    foreach (ISRRotateManipulate manipulate in manipulates.Values)
	    {
		    if (manipulate is ISRVLEndDragHandler)
		    {
			    manipulate.OnEndDrag(eventData);
		    }
	    }
    }

	    /// <summary>
	    /// 普通事件 PC端-完成拖拽按下的坐标更新
	    /// </summary>
	    public void OnPointerDown(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVLPointerDownHandler)
			    {
				    // The second argument is false for the mouse, touch and VR-ray presses.
				    manipulate.OnDown(eventData, false);
			    }
		    }
	    }
	    /// <summary>
	    /// 触屏触发的拖拽开始事件
	    /// </summary>
	    public void OnTouchBeginDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRTouchBeginDragHandler)
			    {
				    manipulate.OnBeginDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 触屏触发的拖动产生的拖拽事件
	    /// </summary>
	    public void OnTouchDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRTouchDragHandler)
			    {
				    manipulate.OnDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 触屏触发的拖拽结束事件
	    /// </summary>
	    public void OnTouchEndDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRTouchEndDragHandler)
			    {
				    manipulate.OnEndDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 触控-完成拖拽按下的坐标更新
	    /// </summary>
	    public void OnTouchDown(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRTouchDownHandler)
			    {
				    // Touch press, forwarded the same way as the mouse press, with false.
				    manipulate.OnDown(eventData, false);
			    }
		    }
	    }
        public void OnUpdate()
        {
	        foreach (ISRRotateManipulate manipulate in manipulates.Values)
	        {
		        if (manipulate is ISREventUpdateHandler)
		        {
			        // Per-frame work runs through process() on each manipulate that implements the
			        // update handler.
			        manipulate.process();
		        }
	        }
        }
        /// <summary>
        /// VR扳机事件下-完成拖拽按下的坐标更新
        /// </summary>
        public void OnVRTriggerPointerDown(SRVLCustomEventData eventData)
        {
	        foreach (ISRRotateManipulate manipulate in manipulates.Values)
	        {
		        if (manipulate is ISRVRTriggerPointerDownHandler)
		        {
			        // Only the VR trigger press passes true to OnDown.
			        manipulate.OnDown(eventData, true);
		        }
	        }
        }
     	    /// <summary>
	    /// VR扳机事件抬起时启动
	    /// </summary>
	    public void OnVRTriggerPointerUp(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRTriggerPointerUpHandler)
			    {
				    // Only the VR trigger and VR ray paths forward a release to OnUp. The mouse
				    // and touch handlers here have no matching up event.
				    manipulate.OnUp(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 扳机射线拖拽开始
	    /// </summary>
	    public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRTriggerBeginDragHandler)
			    {
				    manipulate.OnBeginDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 扳机产生的拖拽
	    /// </summary>
	    public void OnVRTriggerDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRTriggerDragHandler)
			    {
				    manipulate.OnDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// 扳机拖拽结束
	    /// </summary>
	    public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRTriggerEndDragHandler)
			    {
				    manipulate.OnEndDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// VR触发的拖拽开始事件
	    /// </summary>
	    public void OnVRBeginDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRBeginDragHandler)
			    {
				    manipulate.OnBeginDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// VR射线产生的拖拽
	    /// </summary>
	    public void OnVRDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRDragHandler)
			    {
				    manipulate.OnDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// VR射线拖拽结束
	    /// </summary>
	    public void OnVREndDrag(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVREndDragHandler)
			    {
				    manipulate.OnEndDrag(eventData);
			    }
		    }
	    }
	    /// <summary>
	    /// VR射线按下时启动事件
	    /// </summary>
	    public void OnVRPointerDown(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRPointerDownHandler)
			    {
				    // VR ray press, forwarded with false like the mouse and touch presses.
				    manipulate.OnDown(eventData, false);
			    }
		    }
	    }	
	    /// <summary>
	    /// VR射线抬起时启动
	    /// </summary>
	    public void OnVRPointerUp(SRVLCustomEventData eventData)
	    {
		    foreach (ISRRotateManipulate manipulate in manipulates.Values)
		    {
			    if (manipulate is ISRVRPointerUpHandler)
			    {
				    // VR ray release, forwarded to OnUp like the trigger release.
				    manipulate.OnUp(eventData);
			    }
		    }
	    }
    }

    #endregion


    #region SRPerformanceFacade

   public static class SRPerformanceFacade
   {
       static ISRInputInteractiveManager _inputInteractiveManager;
       internal static ISRInputInteractiveManager InputInteractiveManager
       {
           get
           {
               // The manager is resolved from the container on first use and cached for all later
               // facade calls.
               if (_inputInteractiveManager == null)
               {
                   _inputInteractiveManager = DependencyInjection.Container.Resolve<ISRInputInteractiveManager>();
               }

               return _inputInteractiveManager;
           }

       }

       static ISRPerformanceFactoryMgr _performanceFactoryMgr;

       public static ISRPerformanceFactoryMgr PerformanceFactoryMgr
       {
           get
           {
               if (_performanceFactoryMgr == null)
               {
                   // Resolved on first use and cached. The setter can replace the instance, and
                   // assigning null makes the next read resolve from the container again.
                   _performanceFactoryMgr = DependencyInjection.Container.Resolve<ISRPerformanceFactoryMgr>();
               }
               return _performanceFactoryMgr;
           }
           set { _performanceFactoryMgr = value; }
       }

       public static T CreatePerformance<T>(GameObject target, string strPath,out int id) where T: ISRPerformance
       {
           // Thin pass-through. An existing performance of type T on target is returned instead of
           // creating another, as CreatePerformance shows.
           return PerformanceFactoryMgr.CreatePerformance<T>(target, strPath,out id);
       }
       public static T CreatePerformance<T>(GameObject target, string strPath,string param,out int id) where T : ISRPerformance
       {
           return PerformanceFactoryMgr.CreatePerformance<T>(target, strPath,param, out id);
       }

       public static void TransformPlatform(string platfrom)
       {
           // Unknown platform names are ignored by the factory manager.
           PerformanceFactoryMgr.TransformPlatform(platfrom);
       }
       public static T GetPerformance<T>(GameObject target) where T: ISRPerformance
       {
           return PerformanceFactoryMgr.GetPerformance<T>(target);
       }

       public static T GetPerformance<T>(int id) where T : ISRPerformance
       {
           return PerformanceFactoryMgr.GetPerformance<T>(id);
       }

       public static bool DelPerformance<T>(GameObject target) where T : ISRPerformance
       {
           return PerformanceFactoryMgr.DelPerformance<T>(target);
       }
       public static bool DelPerformance<T>(int id) where T : ISRPerformance
       {
           return PerformanceFactoryMgr.DelPerformance<T>(id);
       }


      
       public static void RemoveAllInteractives(GameObject obj)
       {
           // Removes every event component registered for obj, not just performances. An object
           // with no event object only gets a log message.
           ISREventObject iObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(obj);
           if (iObject != null)
           {
               iObject.RemoveAllEvent();
               return;
           }
           Debug.Log("RemoveAllInteractives iObject == null");
       }

        /// <summary>
        /// 添加空白区域双击监听,仅支持VR设备
        /// </summary>
        /// <param name="key">交互唯一标识</param>
        /// <param name="callback">交互回调，在SRInteractiveData的TryInfo中可查看交互信息</param>
        public static void AddDoubleClickBlank(string key, Action<SRInteractiveData> callback)
        {
            // Forwards straight to the interactive manager, which is resolved on the first call to
            // any such method.
            InputInteractiveManager.AddDoubleClickBlank(key, callback);
        }

        public static void DelDoublicClickBlank(string key, Action<SRInteractiveData> callback)
        {
            InputInteractiveManager.DelDoublicClickBlank(key, callback);
        }

        /// <summary>
        /// 添加普通按钮的监听
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public static void AddKeysClick(HashSet<VLKeyCode> listKeyCode,Action<SRInteractiveData> action,float pressTriggerTime = 0)
        {
            // pressTriggerTime defaults to 0 and is passed through unchanged.
            InputInteractiveManager.AddKeysClick(listKeyCode, action, pressTriggerTime);
        }

        /// <summary>
        /// 删除按键的监听回调，当action为null时全部回调都会删掉
        /// </summary>
        public static void DelKeysClick(HashSet<VLKeyCode> listKeyCode, Action<SRInteractiveData> action = null)
        {
            // Forwards straight to the interactive manager, passing a null action through as
            // given.
            InputInteractiveManager.DelKeysClick(listKeyCode, action);
        }


        /// <summary>
        /// 添加空白区域监听
        /// </summary>
        /// <param name="key">交互唯一标识</param>
        /// <param name="callback">交互回调，在SRInteractiveData的TryInfo中可查看交互信息</param>
        public static void AddClickBlank(string key, Action<SRInteractiveData> callback)
        {
            // Forwards straight to the interactive manager under the given key.
            InputInteractiveManager.AddClickBlank(key, callback);
        }
        /// <summary>
        /// 删除空白区域监听
        /// </summary>
        /// <param name="key">交互唯一标识</param>
        /// <param name="callback">交互回调，在SRInteractiveData的TryInfo中可查看交互信息</param>

        public static void DelClickBlank(string key, Action<SRInteractiveData> callback)
        {
            InputInteractiveManager.DelClickBlank(key, callback);
        }
        /// <summary>
        /// 当交互源获取到时移除器件交互回调
        /// </summary>
        /// <param name="action">回调</param>
        public static void RemoveInteractiveOnWork(Action<SRInteractiveData> action)
        {
	        InputInteractiveManager.RemoveInteractiveOnWork(action);
        }

        /// <summary>
        /// 当交互源失去时增加交互回调
        /// </summary>
        /// <param name="action">回调</param>
        public static void AddInteractiveOnWork(Action<SRInteractiveData> action)
        {
	        InputInteractiveManager.AddInteractiveOnWork(action);
        }

        /// <summary>
        /// 单击事件字符串方式监听
        /// （即将废弃，下个版本删除！）
        /// </summary>
        [Obsolete("即将废弃，下个版本删除！")]
        public static void AddAxisKeyClick(HashSet<string> listAxisCode, Action<SRInteractiveData> action, float pressTriggerTime = 0)
        {
            // Obsolete string-based variant, forwarded without change.
            InputInteractiveManager.AddAxisKeyClick(listAxisCode, action, pressTriggerTime);
        }

        /// <summary>
        /// 删除字符串的监听回调，当action为null时全部回调都会删掉
        /// （即将废弃，下个版本删除！）
        /// </summary>
        [Obsolete("即将废弃，下个版本删除！")]
        public static void DelAxisKeysClick(HashSet<string> listAxisCode, Action<SRInteractiveData> action = null)
        {
            InputInteractiveManager.DelAxisKeysClick(listAxisCode, action);
        }

        /// <summary>
        /// 获取准星
        /// </summary>
        public static ISRCrossHairHoverMgrComponent GetCrossHairMgr()
        {
            // Returns whatever crosshair manager the interactive manager holds.
            return InputInteractiveManager.GetSRCrossHairMgr();
        }
    }
    #endregion


    #region SRPerformanceFactoryMgr

    [Register(Singleton = true)]
    internal class SRPerformanceFactoryMgr: ISRPerformanceFactoryMgr
    {
        /// <summary>
        /// _platform is always a key of platformToManipulate. It starts as "Mouse",
        /// TransformPlatform accepts only existing keys, and RemoveManipulateByKey refuses to
        /// remove it. This is why platformToManipulate[_platform] in CreatePerformance cannot miss.
        /// </summary>
        string _platform = "Mouse";
        public bool GlobalEnableClimb { get; set; }
        //Key：平台名称 Value：器件相关功能
        protected Dictionary<string, List<string>> platformToManipulate = new Dictionary<string, List<string>>
        {
            { "Mouse", new List<string> { "Mouse" } }, { "Touch", new List<string> { "Touch", "Gesture" } }, { "VR", new List<string> { "VRRay", "VRTrigger" } }
        };
        /// <summary>
        /// Every agent built by CreatePerformance is appended here so TransformPlatform can push a
        /// new platform's list to all of them.
        /// </summary>
        private List<ISRPerformanceAgent> comDict = new List<ISRPerformanceAgent>();

        /// <summary>
        ///更新或添加某个平台可使用的器械功能
        /// </summary> 
        /// <param name="key">平台名</param>
        /// <param name="supportManipulates">器械功能字符串，
        /// 参考值：MoveManipulate、ZoomManipulate、RotateManipulate、ClimbManipulate</param>
        public void AddManipulateDict(string key, List<string> supportManipulates)
        {
            // The whole list is replaced, not merged. Agents that already exist keep the old list
            // until the next TransformPlatform.
            if (platformToManipulate.ContainsKey(key))
            {
                platformToManipulate[key] = supportManipulates;
                return;
            }
            platformToManipulate.Add(key, supportManipulates);
        }
		/// <summary>
        /// 根据平台key移除平台
        /// </summary>
        /// <param name="key">平台名</param>
        public void RemoveManipulateByKey(string key)
        {
            // Removing the current platform is refused with an error log, and removing an unknown
            // key does nothing.
            if (_platform==key)
            {
                Debug.LogError("无法移除当前正在使用的平台");
                return;
            }
            if (platformToManipulate.ContainsKey(key))
            {
                platformToManipulate.Remove(key);
            }
        }

        public string CurrentPlatForm
        {
            get { return _platform; }
        }

        public void TransformPlatform(string platfrom)
        {
            // An unknown name leaves the current platform and all agents unchanged.
            if (!platformToManipulate.ContainsKey(platfrom))
            {
                return;
            }

            _platform = platfrom;
            foreach (ISRPerformanceAgent value in comDict)
            {
                value.SetSupportPlatform(platformToManipulate[platfrom]);
            }
        }


        /// <summary>
        ///创建器件类型
        /// </summary>
        /// <typeparam name="T">器件类型,如SRMoveComponent,SRRotateComponent,SRZoomComponent,SRClimbComponent</typeparam>
        /// <param name="target">挂载器件的物体</param>
        /// <param name="strPath">默认为空，当不空时，交互源佩戴该物体需获取的骨骼路径</param>
        /// <returns>已挂载的器件类型</returns>
        public T CreatePerformance<T>(GameObject target, string strPath,out int id) where T : ISRPerformance
        {
	        id = 0;
            // When target already has a component of type T, that instance and its event object id
            // are returned, and nothing new is created.
            T retPerform = GetPerformance<T>(target);

            if (retPerform != null)
            {
                id = SREventFacade.eventObjManager.GetEventObjectId(target);
                return retPerform;
            }
            ISRPerformanceAgent interactive = null;
            
            ISRPerformance targetPerform = null;
            
            // An "Agent"-keyed registration is preferred. If it resolves to something that is not
            // an ISRPerformanceAgent, the plain Resolve<T> path is used instead.
            if (DependencyInjection.Container.IsRegisteredWithKey<T>("Agent"))
            {
                interactive = DependencyInjection.Container.ResolveKeyed<T>("Agent") as ISRPerformanceAgent;
            }

            if (interactive == null)
            {
                targetPerform = DependencyInjection.Container.Resolve<T>();
            }
            else
            {
                // The current platform's manipulates (Mouse until TransformPlatform picks another).
                interactive.SetSupportPlatform(platformToManipulate[_platform]);
                targetPerform = interactive as ISRPerformance;
            }
            
            // When neither path yields a performance, default(T) is returned and id stays 0.
            if (targetPerform == null)
            {
                return default(T);
            }

            // The component is attached under strPath with an empty parameter string, and the
            // manager's returned id is the caller's handle for GetPerformance and DelPerformance
            // by id.
            id = SRPerformanceFacade.InputInteractiveManager.AddInteractiveComponent(target, strPath, targetPerform,"");

            // Only agents are tracked for later platform changes, and plain performances are not.
            if (interactive != null)
            {
                comDict.Add(interactive);
                return (T)interactive;
            }
            
            return (T)targetPerform;
        }

        
        

         /// <summary>
        ///创建器件类型
        /// </summary>
        /// <typeparam name="T">器件类型,如SRMoveComponent,SRRotateComponent,SRZoomComponent,SRClimbComponent</typeparam>
        /// <param name="target">挂载器件的物体</param>
        /// <param name="strPath">默认为空，当不空时，交互源佩戴该物体需获取的骨骼路径</param>
        /// <param name="param">器件特定参数，比如移动类型，旋转类型的初始化都需要这个参数去区分</param>
        /// <returns>已挂载的器件类型</returns>
        public T CreatePerformance<T>(GameObject target, string strPath,string param,out int id) where T : ISRPerformance
        {
	        id = 0;
            // Same flow as the overload without param, except that param is passed to
            // AddInteractiveComponent.
            T retPerform = GetPerformance<T>(target);

            if (retPerform != null)
            {
                id = SREventFacade.eventObjManager.GetEventObjectId(target);
                return retPerform;
            }

            ISRPerformanceAgent interactive = null;
            
            ISRPerformance targetPerform = null;
            
            if (DependencyInjection.Container.IsRegisteredWithKey<T>("Agent"))
            {
                interactive = DependencyInjection.Container.ResolveKeyed<T>("Agent") as ISRPerformanceAgent;
            }

            if (interactive == null)
            {
                targetPerform = DependencyInjection.Container.Resolve<T>();
            }
            else
            {
                interactive.SetSupportPlatform(platformToManipulate[_platform]);
                targetPerform = interactive as ISRPerformance;
            }
            
            if (targetPerform == null)
            {
                return default(T);
            }

            // The caller's param, unlike the empty string of the other overload, reaches the
            // interactive manager here.
            id = SRPerformanceFacade.InputInteractiveManager.AddInteractiveComponent(target, strPath, targetPerform,param);

            if (interactive != null)
            {
                comDict.Add(interactive);
                return (T)interactive;
            }
            
            return (T)targetPerform;
        }


        /// <summary>
        ///获取已挂载的器件
        /// </summary>
        /// <typeparam name="T">器件类型</typeparam>
        /// <param name="target">挂载器件的目标</param>
        /// <returns>返回挂载的器件</returns>
        public T GetPerformance<T>(GameObject target) where T : ISRPerformance
        {
            // Returns the first component assignable to T in GetAllComponent order, or default(T)
            // when the object is unregistered or nothing matches.
            ISREventObject obj = SREventFacade.eventObjManager.GetEventObjectByGameObject(target);

            if (obj == null)
            {
                return default(T);
            }

            foreach (ISREventComponent performance in obj.GetAllComponent())
            {
                if (performance is T)
                {
                    return (T)performance;
                }
            }
            return default(T);
        }

        public T GetPerformance<T>(int id) where T : ISRPerformance
        {
            // Same search as the GameObject overload, but the event object is found by the id that
            // CreatePerformance returned.
            ISREventObject obj = SREventFacade.eventObjManager.GetEventObjectByID(id);

            if (obj == null)
            {
                return default(T);
            }

            foreach (ISREventComponent performance in obj.GetAllComponent())
            {
                if (performance is T)
                {
                    return (T)performance;
                }
            }
            return default(T);
        }



        /// <summary>
        /// 删除已添加的器件
        /// </summary>
        /// <typeparam name="T">器件</typeparam>
        /// <param name="target">挂载器件的对象</param>
        /// <returns>删除成功返回True，否则返回False</returns>
        public bool DelPerformance<T>(GameObject target) where T : ISRPerformance
        {
            // A null target returns false before any lookup.
            if (target == null)
            {
                return false;
            }
            ISREventObject mObject = SREventFacade.eventObjManager.GetEventObjectByGameObject(target);
            if (mObject == null)
            {
                return false;
            }

            foreach (ISREventComponent performance in mObject.GetAllComponent())
            {
                if (performance is T)
                {
                    // Removal goes by the matched component's runtime type, so an interface T
                    // removes the concrete class that implements it. Only the first match is
                    // removed.
                    mObject.RemoveEventComponent(performance.GetType());
                    return true;
                }
            }
            return false;
        }

        public bool DelPerformance<T>(int id) where T : ISRPerformance
        {
            ISREventObject obj = SREventFacade.eventObjManager.GetEventObjectByID(id);

            if (obj == null)
            {
                return false;
            }

            foreach (ISREventComponent performance in obj.GetAllComponent())
            {
                if (performance is T)
                {
                    // As in the GameObject overload, only the first component matching T is
                    // removed, by its runtime type, and true is returned.
                    obj.RemoveEventComponent(performance.GetType());
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

   /// <summary>
   /// Input settings shared by the migrate data classes, such as SRRotateMigrateData.
   /// </summary>
   public class SRPerformanceMigrateDataBase
   {
       public List<GameObject> ignoreObjectList;

       public bool EnableCtrl;

       public bool AutoReleaseCom;
       public Dictionary<string, Action<SRInteractiveData>> _dicInteractiveInfo;

       public Action<SRInteractiveData> m_InteractiveAction;

       public SupportDevice support;

       /// <summary>
       /// Assignment copies references, so the ignore list, interactive dictionary and action
       /// delegate are shared with baseData rather than cloned. A null baseData throws.
       /// </summary>
       public virtual void CopyFromBaseData(SRPerformanceMigrateDataBase baseData)
       {
           ignoreObjectList = baseData.ignoreObjectList;
           EnableCtrl = baseData.EnableCtrl;
           AutoReleaseCom = baseData.AutoReleaseCom;
           _dicInteractiveInfo = baseData._dicInteractiveInfo;
           m_InteractiveAction = baseData.m_InteractiveAction;
           support = baseData.support;
       }
   }
}
