using System.Collections.Generic;
using Autofac;
using SRInputEventSystemLib;
#if TomatoUnity
using LibTomato.GameFramework.EventManager;
#endif
using UnityEngine;
using UnityEngine.EventSystems;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using SRInputPerformanceLib.SRILifecycleComponent;
using MinoLix;
using LibSR.DataStructures;

namespace SRInputInteractiveLib
{
    [RegisterAttribute(typeof(ISRMoveComponent), "VR")]
    class SRMoveVRComponent : SRBaseMoveComponent, ISRMoveComponent, ISRPerformance,
        ISRVRBeginDragHandler, ISRVRDragHandler, ISRVREndDragHandler,
        ISRVRTriggerBeginDragHandler, ISRVRTriggerDragHandler, ISRVRTriggerEndDragHandler,
        ISREventUpdateHandler
    {
        Bounds DetectBounds => CalculateUtility.GetColliderBounds(gameobject.transform);

        private float _fVRDis = 0.1f;


        // Limit
        private Dictionary<PlaneType, Dictionary<int, AreaInfo>> limitAreaDict
            = new Dictionary<PlaneType, Dictionary<int, AreaInfo>>();
        private AreaInfo _currentAreaInfo = new AreaInfo();
        private AreaInfo nextAreaInfo = new AreaInfo();
        private List<AreaInfo> checkInLimitAreaList = new List<AreaInfo>();

        private GameObject currentDragCollider;
        private Vector3 worldPoint;
        private bool bBeginMove = false;

        private Transform MoveTran;

        private List<AreaInfo> currentLimitAreaList = null;

        public bool _bdetectBounds = true;

        //VR端自带速度系统
        private SRMoveSpeedTrajectory _speedCom;
        private bool _enableTimespeed = false;
        private bool isUseGravity = false;
        private Vector3? prevMousePosition;
        private bool isMouseBeginDrag = false;
        private bool _breakMove;
        private IMinoLixGamePad currentPad;


        public bool IsPrisonLock
        {
            get;
            set;
        }

        public override void Init()
        {
            //如果有rigidbody再增加计算方式
            if (gameobject.GetComponent<Rigidbody>() != null)
            {
                SetMotor<IRigidbodyMotor>();
                AddMotorSpeedCalculator<IRigidbodySpeedCalculator>();
            }
            else
            {
                SetMotor<ITransformMotor>();
                AddMotorSpeedCalculator<IClimbSpeedCalculator>();
                AddMotorSpeedCalculator<ILimitAreaSpeedCalculator>();
            }

            StartUpdate(-1);

            RefreshBounds();
            _speedCom = new SRMoveSpeedTrajectory();
            _speedCom.SetObject(gameobject);
        }

        public override void process()
        {
            base.process();


            if (isMouseBeginDrag)
            {
                if (currentPad != null && currentPad.gameobject != null && EnableCtrl)
                {
                    Vector3 offset = currentPad.gameobject.transform.position - gameobject.transform.position;

                    foreach (var calculator in motorSpeedCalculatorList)
                    {
                        offset = calculator.Calculate(offset);
                    }

                    if (_breakMove)
                    {
                        motor.Move(Vector3.zero);
                        motor.StopMove();
                    }
                    else
                    {
                        motor.Move(offset);
                    }
                }

                prevMousePosition = SRVLInputManager.mousePosition;
            }
        }

        public void OnUpdate()
        {
            process();
        }
        public void OnVRBeginDrag(SRVLCustomEventData eventData)
        {
            if (eventData == null || eventData.handle == 0)
                return;
            currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(currentDragCollider))
                {
                    return;
                }
            }
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }

            if (_dicInteractiveInfo.Count > 0 && _dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, gameobject, isSupportMutilHandleControl);
                if (CheckObjectMutilDrag(eventData.handle))
                {
                    return;
                }

                var _gamePad = SRVLInputManager.GetGamePad(eventData.handle);
                currentPad = _gamePad;
                isMouseBeginDrag = true;
                if (_gamePad != null && _gamePad.gameobject != null && EnableCtrl)
                {
                    if (!_breakMove)
                    {
                        gameobject.transform.position = _gamePad.gameobject.transform.position;
                    }
                }

                // 初始化motor
                motor.BeginMove();

                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
                m_cCallBackInfo.m_v3Offset = Vector3.zero;
                m_cCallBackInfo.m_v3WorldPosition = gameobject.transform.position;
                m_cCallBackInfo.m_strType = MoveType.BeginMove;
                m_cCallBackInfo.m_nVrHandIndex = eventData.handle;

                CallBackInvoke(eventData.customButton, m_cCallBackInfo);
                _speedCom.Clear();
                _speedCom.Start();
                if (_enableTimespeed)
                    _speedCom.Update();
            }
        }

        public void OnVRDrag(SRVLCustomEventData eventData)
        {
            if (_enableTimespeed)
                _speedCom.Update();

            if (eventData == null || CheckObjectMutilDrag(eventData.handle) || eventData.handle == 0)
                return;
            if (GetIgnoreObjectCount() != 0)
            {
                if (GetIgnoreObject(currentDragCollider))
                {
                    return;
                }
            }
            if (IObject == null)
            {
                Debug.Log("SRInteractiveObject is null");
                return;
            }
            if (_dicInteractiveInfo.Count > 0 && _dicInteractiveInfo.ContainsKey(eventData.customButton))
            {
                IMinoLixGamePad _gamePad = SRVLInputManager.GetGamePad(eventData.handle);

                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;
                m_cCallBackInfo.m_v3Offset = Vector3.zero;
                m_cCallBackInfo.m_v3WorldPosition = gameobject.transform.position;
                m_cCallBackInfo.m_strType = MoveType.Moving;
                m_cCallBackInfo.m_nVrHandIndex = eventData.handle;

                m_cCallBackInfo.MoveSpeed = _speedCom.GetSpeed();
                m_cCallBackInfo.MoveDirect = _speedCom.GetDirect();

                CallBackInvoke(eventData.customButton, m_cCallBackInfo);
            }
        }

        public void OnVREndDrag(SRVLCustomEventData eventData)
        {
            if (eventData != null)
            {
                if (CheckObjectMutilDrag(eventData.handle))
                    return;
                SRDragObjectInfoCenter.TryHoldGameObject(eventData.handle, null, isSupportMutilHandleControl);
                SRDragObjectInfoCenter.isMoveComActive = false;
                SetMoveComRayActive(false);
                _breakMove = false;
                isMouseBeginDrag = false;

                if (_enableTimespeed)
                    _speedCom.Update();

                if (currentDragCollider == null)
                {
                    currentDragCollider = eventData.pointerCurrentRaycast.gameObject;
                }
                if (GetIgnoreObjectCount() != 0)
                {
                    if (GetIgnoreObject(currentDragCollider))
                    {
                        return;
                    }
                }
                IMinoLixGamePad _gamePad = SRVLInputManager.GetGamePad(eventData.handle);
                if (_gamePad != null && eventData.handle != 0)
                {
                    if (IObject == null)
                    {
                        Debug.Log("SRInteractiveObject is null");
                        return;
                    }

                    if (_dicInteractiveInfo.Count > 0 && _dicInteractiveInfo.ContainsKey(eventData.customButton))
                    {

                        m_cCallBackInfo.Reset();
                        m_cCallBackInfo.m_strInteractiveType = InteractiveType.Move;

                        m_cCallBackInfo.MoveSpeed = m_cCallBackInfo.MoveSpeedInDragEnd = _speedCom.GetSpeed();
                        m_cCallBackInfo.MoveDirect = m_cCallBackInfo.MoveDirectInDragEnd = _speedCom.GetDirect();
                        _speedCom.End();

                        motor.Move(Vector3.zero);
                        motor.StopMove();

                        currentPad = null;

                        CallBackInvoke(eventData.customButton, m_cCallBackInfo);
                        if (_autoReleaseCom)
                        {
                            SRPerformanceFacade.PerformanceFactoryMgr.DelPerformance<ISRMoveComponent>(IObject.gameobject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置边界范围
        /// </summary>
        /// <param name="center">中心</param>
        /// <param name="size">范围</param>
        public void SetBounds(Vector3 center, Vector3 size)
        {
            detectBounds.center = center;
            detectBounds.size = size;
            _bdetectBounds = false;
            boundsOffset = detectBounds.center - gameobject.transform.position;

            foreach (var calculator in motorSpeedCalculatorList)
            {
                calculator.SetBounds(center, size);
            }
        }

        /// <summary>
        /// 添加限制区域
        /// </summary>
        /// <param name="type"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public int AddLimitArea(PlaneType type, Vector2 min, Vector2 max)
        {

            AreaInfo areaInfo = new AreaInfo();
            areaInfo.localMin = min;
            areaInfo.localMax = max;
            int hash = areaInfo.GetHashCode();

            if (!limitAreaDict.ContainsKey(type))
            {
                Dictionary<int, AreaInfo> infos = new Dictionary<int, AreaInfo>();
                infos.Add(hash, areaInfo);
                limitAreaDict.Add(type, infos);
            }
            else
            {
                limitAreaDict[type].Add(hash, areaInfo);
            }

            return hash;
        }

        /// <summary>
        /// 移除限制区域
        /// </summary>
        /// <param name="index"></param>
        public void RemoveLimitArea(int index)
        {
            foreach (var item in limitAreaDict.Values)
            {
                if (item.ContainsKey(index))
                {
                    item.Remove(index);
                }
            }
        }

        /// <summary>
        /// 清除所有限制区域
        /// </summary>
        public void ClearLimitArea()
        {
            limitAreaDict.Clear();
        }

        /// <summary>
        /// VR端不支持
        /// </summary>
        public void RefreshLimitArea()
        {
            Debug.LogWarning("VR端暂不支持");
        }


        public void SetPrisonLimit(Bounds bounds, Vector3 center, Vector3 angle)
        {
            Debug.LogWarning("VR端暂不支持");
        }

        public void ClearPrisonLimit()
        {
            Debug.LogWarning("VR端暂不支持");
        }


        public void SetMovePlane(PlaneType type, Vector3 point)
        {
            Debug.LogError("VR端不支持");
        }

        public void SetMovePlane(Vector3 planeNormal, Vector3 point)
        {
            Debug.LogError("VR端不支持");
        }

        public void SetClimbEnable(bool enable)
        {
            Debug.LogError("VR端不支持");
        }

        /// <summary>
        /// 刷新边界范围
        /// </summary>
        public void RefreshBounds()
        {
            detectBounds = DetectBounds;
            boundsOffset = detectBounds.center - gameobject.transform.position;
        }

        /// <summary>
        /// 添加攀爬忽略对象
        /// </summary>
        /// <param name="target"></param>
        public void AddClimbIgnoreObject(ISREventObject target)
        {
            Debug.LogError("VR端不支持");
        }

        public void RemoveClimbIgnoreObject(ISREventObject target)
        {
            Debug.LogError("VR端不支持");
        }

        public void ClearClimbIgnoreList()
        {
            Debug.LogError("VR端不支持");
        }

        public void SetVRTakeDis(float fDistance)
        {
            _fVRDis = fDistance;
        }

        public void SetTimeLengthToGetSpeed(float length)
        {
            if (_speedCom != null)
                _speedCom.SetTimeLengthToGetSpeed(length);
        }

        public void EnableTimespeed(bool flag)
        {
            _enableTimespeed = flag;
        }

        public void OnVRTriggerBeginDrag(SRVLCustomEventData eventData)
        {
            OnVRBeginDrag(eventData);
            Debug.Log("OnVRTriggerBeginDrag");
        }

        public void OnVRTriggerDrag(SRVLCustomEventData eventData)
        {
            OnVRDrag(eventData);
        }

        public void OnVRTriggerEndDrag(SRVLCustomEventData eventData)
        {
            OnVREndDrag(eventData);
        }

        /// <summary>
        /// 外部控制是否移动物体
        /// </summary>
        /// <param name="status"></param>
        public void SetBreakMove(bool status)
        {
            _breakMove = status;
        }

        private void SetMoveComRayActive(bool status)
        {
            SRDragObjectInfoCenter.isMoveComRayActive = status;
        }


        public override SRPerformanceMigrateDataBase GetDataToBeMigrate()
        {
            SRInputPerformanceLib.SRMoveMigrateData data = new SRMoveMigrateData();
            data.CopyFromBaseData(base.GetDataToBeMigrate());
            data.currentDragCollider = currentDragCollider;
            data.worldPoint = worldPoint;
            data.bBeginMove = bBeginMove;
            data.MoveTran = MoveTran;
            data.planeType = planeType;
            data._fVRDis = _fVRDis;
            data.limitAreaDict = limitAreaDict;      
            data._currentAreaInfo = _currentAreaInfo;
            data.nextAreaInfo = nextAreaInfo;
            data.currentLimitAreaList = currentLimitAreaList;
            data.checkInLimitAreaList = checkInLimitAreaList;
            data.tableOffset = tableOffset;         
            
            data.boundsOffset = boundsOffset;        
            data._speedCom = _speedCom;
            data._enableTimespeed = _enableTimespeed;
            data.isUseGravity = isUseGravity;
            data.prevMousePosition = prevMousePosition;
            data.isMouseBeginDrag = isMouseBeginDrag;
            data.currentPad = currentPad;
            data._breakMove = _breakMove;

            return data;
        }

        public override void MigrateData(SRPerformanceMigrateDataBase data)
        {
            base.MigrateData(data);
            SRMoveMigrateData SRMoveData =data as SRMoveMigrateData;
            currentDragCollider = SRMoveData.currentDragCollider;
            worldPoint = SRMoveData.worldPoint;
            bBeginMove = SRMoveData.bBeginMove;
            MoveTran = SRMoveData.MoveTran;
            planeType = SRMoveData.planeType;
            _fVRDis = SRMoveData._fVRDis;
            limitAreaDict = SRMoveData.limitAreaDict;
            _currentAreaInfo = SRMoveData._currentAreaInfo;
            nextAreaInfo = SRMoveData.nextAreaInfo;
            currentLimitAreaList = SRMoveData.currentLimitAreaList;
            checkInLimitAreaList = SRMoveData.checkInLimitAreaList;
            tableOffset = SRMoveData.tableOffset;
            boundsOffset = SRMoveData.boundsOffset;
            _speedCom = SRMoveData._speedCom;
            _enableTimespeed = SRMoveData._enableTimespeed;
            isUseGravity = SRMoveData.isUseGravity;
            prevMousePosition = SRMoveData.prevMousePosition;
            isMouseBeginDrag = SRMoveData.isMouseBeginDrag;
            currentPad = SRMoveData.currentPad;
            _breakMove = SRMoveData._breakMove;

        }

        public void SetIsKeepOriginalOffset(bool pBool)
        {
            
        }

        public void ForceRefreshBounds()
        {
            RefreshBounds();
        }
        public void AddBoundIncludeObject(ISREventObject interactiveObject)
        {
            //警告，这个方法没实现
#if TomatoUnity
            TomatoDebug.Warn("This function has not implements!");
#endif
        }
        public void RemoveBoundIncludeObject(ISREventObject interactiveObject)
        {
            //警告，这个方法没实现
#if TomatoUnity
            TomatoDebug.Warn("This function has not implements!");
#endif
        }
        public void RemoveAllBoundIncludeObjects()
        {
            //警告，这个方法没实现
#if TomatoUnity
            TomatoDebug.Warn("This function has not implements!");
#endif
        }
    }
}
