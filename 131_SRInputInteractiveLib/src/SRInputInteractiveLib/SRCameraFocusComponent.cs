/*
 * Focuses the camera on an object or a clicked point when the user double-clicks. Click compares
 * each mouse or touch click with the previous one; a second click within intervalTime and
 * errorValue calls Invoke and then reports a DoubleClick callback. Invoke picks the target from
 * the focus mode, and StartFocus either moves the camera root at once or plays a camera action
 * that tweens a puppet camera. The action's start, update and finish callbacks shift the root by
 * each step of puppet movement. Init registers the instance with SRCameraFocusController, whose
 * IsFocusing check blocks a new focus while any registered instance is active.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using SRTransitionsLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Registered under "Mouse" and with no key (as CreatePerformance resolves it). A double click,
    /// detected from two clicks within intervalTime and errorValue pixels, moves the camera toward
    /// the clicked object or point.
    /// </summary>
    [Register(typeof(ISRCameraFocus), "Mouse")]
    [Register(typeof(ISRCameraFocus))]
    class SRCameraFocusComponent : SRInteractiveComponent, ISRCameraFocus
        , ISRTouchClickHandler
        , ISRVLPointerClickHandler
   {

        private float lastTime;
        private float nowTime;
        /// <summary>
        /// Seconds in realtimeSinceStartup between the two clicks of a double click.
        /// </summary>
        private float intervalTime = 0.5f;
        private Vector2 lastMousePosition;
        private Vector2 nowMousePosition;
        /// <summary>
        /// Largest screen distance between the two clicks of a double click.
        /// </summary>
        private float errorValue = 20;


        /// <summary>相机的漫游时间</summary>
        private float m_duringTime = 2.0f;
        /// <summary>聚焦距离</summary>
        private float m_focusDistance = 5.0f;
        /// <summary>射线显示的层级</summary>
        private LayerMask m_layerMask = int.MaxValue;
        private FocusMode focusMode = FocusMode.Object;      
        public bool bDoubleClick = false;
        /// <summary>行为播放动画类型</summary>
        private SRTransitionsLib.Ease m_animationType;
        /// <summary>是否形勇动画去聚焦</summary>
        private bool m_isNeedAnimation = false;
        /// <summary>
        /// Set to Active by OnStartAction and back to IDLE by OnFinishAction or StopFocus;
        /// StartFocus runs only when it is IDLE.
        /// </summary>
        private SrCameraBehaviourState m_cameraBehaviourState;
        /// <summary>
        /// Filled lazily from the shared device input, or replaced by SetOperatorObject.
        /// </summary>
        private IMinoLixMainInput m_mainInput = null;
        /// <summary>记录当前的位置</summary>
        private Vector3 currentPos;
        /// <summary>目标点</summary>
        private Vector3? m_targetPoint = null;
        /// <summary>位置移动行为</summary>
        private ICameraActionPreformance m_cameraAction = null;
        /// <summary>射线碰撞数据</summary>
        private RaycastHit raycastHit;
        /// <summary>行为Id</summary>
        private int m_ctionId = 0;
   
        public SRCameraFocusComponent()  
        {
            this.IgnoreGlobalEvent = true;
        }
        public override void Init()
        {
            // Registering makes this instance count in IsFocusing and lets the controller's Remove
            // or Clear destroy it.
            SRCameraFocusController.AddCameraFocusBehaviour(this);
        }
        public string EventName { get; set; }
        /// <summary>
        /// 聚焦开关
        /// </summary>
        public bool isActive { get; set; }
        public IMinoLixMainInput mainInput {
            get
            {
                // Once set it is kept, so a later change of SRVLInputManager.deviceMainInput is
                // not picked up unless SetOperatorObject is called.
                if (null == m_mainInput)
                {
                    m_mainInput = SRVLInputManager.deviceMainInput;
                }
                return m_mainInput;
            }

        }
        /// <summary>
        /// 镜头漫游的位置行为
        /// </summary>
        private ICameraActionPreformance CameraAction
        {
            get
            {
                if (null == m_cameraAction)
                {
                    // Created on first use, with the three callbacks wired before its player is
                    // created. m_ctionId is the handle StartFocus and StopFocus use. If the
                    // factory returns null, every access tries again and m_ctionId stays 0.
                    m_cameraAction = SRCameraActionFactoryMgr.CreatActionPerformanceInstance<ICameraActionPreformance>() as ICameraActionPreformance;
                    if (null != m_cameraAction)
                    {
                        m_cameraAction.OnStartAction(OnStartAction);
                        m_cameraAction.OnUpdateAction(OnUpdateAction);
                        m_cameraAction.OnFinishAction(OnFinishAction);
                        m_ctionId = SRTransitionsLib.SRCameraActionFactoryMgr.CreateCameraActionPlayer(m_cameraAction);
                    }
                }
                return m_cameraAction;
            }
        }
        /// <summary>
        /// 聚焦的最终位置
        /// </summary>
        private Vector3 TargetPoint
        {
            get
            {
                //目前的需求是停到目标点，但是实际上如果有聚焦距离focusDistance，会停在距离目标的一定范围。
                if (m_targetPoint.HasValue)
                { //指定了目标点
                    // Target (10,0,10), camera forward (0,0,1) and distance 5 give (10,0,5). The
                    // forward direction is read each time this is evaluated.
                    return (m_targetPoint.Value - mainInput.CameraGameObject.transform.forward * m_focusDistance);
                }
                else
                {//没有指定目标点，则修正自身位置
                    // With no target, the result is the current camera position, so focusing moves
                    // nothing.
                    return mainInput.CameraGameObject.transform.position;
                }

            }
        }
        /// <summary>
        /// 设置聚焦模式
        /// </summary>
        /// <param name="mode">1，物体聚焦模式（鼠标聚焦，旋转以物体为中心，观察者位置改变）；2，位置聚焦模式（用于移动，鼠标聚焦，,观察者位置改变）</param>
        public void SetFocusMode(int mode)
        {
            // An undefined value is ignored and the previous mode stays.
            if (Enum.IsDefined(typeof(FocusMode), mode))
            {
                focusMode = (FocusMode)mode;
            }
        }
        public void SetAnimation(int type, float duringTime)
        {
            // An undefined ease turns animation off but keeps the previous ease and duration.
            if (Enum.IsDefined(typeof(Ease), type))
            {
                m_isNeedAnimation = true;
                m_animationType = (Ease)type;
                m_duringTime = duringTime;
            }
            else
            {
                m_isNeedAnimation = false;
            }

        }
        /// <summary>
        /// 设置射线的碰撞图层
        /// </summary>
        /// <param name="layerMask"></param>
        public void SetLayerMask(LayerMask layerMask)
        {
            m_layerMask = layerMask;
        }
        /// <summary>
        /// 设置目标位置这个接口策划特需要使用，他不外漏聚焦到UE物体情况下的情况所以提供这个接口
        /// </summary>
        /// <param name="pos"></param>
        public void SetTargetPoint(Vector3? pos)
        {
            m_targetPoint = pos;
        }
        /// <summary>
        /// 设置聚焦距离
        /// 聚焦距离如果设置了，则在物体聚焦模式下，聚焦的目标点改为被聚焦物体目标点向相机后方向移动量
        /// 在鼠标聚焦模式下，聚焦距离则是鼠标点向相机后方向移动量
        /// </summary>
        /// <param name="distance"></param>
        public void SetFocusDistance(float distance)
        {
            // A value of zero or less is rejected and the previous distance stays.
            if (distance <= 0)
            {
                Debug.LogWarning("设置聚焦距离不得为0或负数");
                return;
            }
            m_focusDistance = distance;
        }
        public  void SetOperatorObject(IMinoLixMainInput obj)
        {
            m_mainInput = obj;
        }
        public void StartFocus()
        {
            if (SRCameraFocusController.IsFocusing)
            { return; }
            //如果是静止状态，则可以启动
            if (SrCameraBehaviourState.IDLE == cameraBehaviourState)
            {
                if (!m_isNeedAnimation)
                {
                    // Translates the root by the offset so the camera lands on TargetPoint in a
                    // single step.
                    mainInput.TranslateRoot(TargetPoint - mainInput.CameraGameObject.transform.position, false);
                }
                else
                {
                    currentPos = mainInput.CameraGameObject.transform.position;
                    // Already at the target, so no action is played and the state stays IDLE.
                    if (Vector3.Distance(currentPos, TargetPoint) < 0.0001f)
                        return;
                    // Tweens the puppet camera from the current position to the target over
                    // m_duringTime; the callbacks below copy that motion to the root.
                    CameraAction.SetTarget(mainInput.PuppetCamera, new List<Vector3>() { currentPos, TargetPoint }, m_duringTime).SetEase(m_animationType);
                    SRCameraActionFactoryMgr.GetCameraActionPlayer(m_ctionId).Play();
                }
            }

        }
        public void StopFocus()
        {
            if (cameraBehaviourState == SrCameraBehaviourState.Active)
            {
                // Only an active focus is stopped, and the state is set to IDLE here directly.
                SRCameraActionFactoryMgr.GetCameraActionPlayer(m_ctionId).Stop();
                m_cameraBehaviourState = SrCameraBehaviourState.IDLE;
            }
        }
        #region  ICameraActionPreformance events

        private void OnStartAction()
        {
            m_cameraBehaviourState = SrCameraBehaviourState.Active;
            // Aligns the puppet with the real camera so the first update delta starts from zero.
            mainInput.PuppetCamera.transform.position = mainInput.CameraGameObject.transform.position;
            currentPos = mainInput.PuppetCamera.transform.position;
        }
        private void OnUpdateAction()
        {
            // If currentPos is (0,0,0) and the puppet is now at (0,0,0.5), the root moves 0.5 on
            // z. Moving by deltas keeps any other root motion made during the tween.
            Vector3 deltaPos = mainInput.PuppetCamera.transform.position - currentPos;
            mainInput.SetRootPosition(mainInput.GetRootPosition(false) + deltaPos, false);
            //调整位置
            currentPos = mainInput.PuppetCamera.transform.position;
        }
        private void OnFinishAction()
        {
            // Applies the last step of movement and frees the camera for a new focus.
            m_cameraBehaviourState = SrCameraBehaviourState.IDLE;
            Vector3 deltaPos = mainInput.PuppetCamera.transform.position - currentPos;
            mainInput.SetRootPosition(mainInput.GetRootPosition(false) + deltaPos, false);
            currentPos = mainInput.PuppetCamera.transform.position;
        }
        #endregion
    
        /// <summary>
        /// 摄影机行为
        /// </summary>
        public SrCameraBehaviourState cameraBehaviourState
        {
            get {
                return m_cameraBehaviourState;
            }
        }
        /// <summary>
        /// 执行聚焦
        /// </summary>
        public void Invoke(SRVLCustomEventData eventData)
        {
            // No new focus starts while any registered focus instance is active.
            if (SRCameraFocusController.IsFocusing)
            {
                return;
            }

            if (FocusMode.Object == focusMode)
            {
                // In Object mode the target is the pivot of this object. In HitPoint mode it is the
                // world hit point of the pointer.
                SetTargetPoint(gameobject.transform.position);
            }
            else if (FocusMode.HitPoint == focusMode)
            {
                // HitPoint mode uses the current raycast, not the press raycast. The target stays
                // stored after this focus ends.
                SetTargetPoint(eventData.pointerCurrentRaycast.worldPosition);
            }
            else
            {
                // The previous target is kept, and StartFocus still runs with it.
                Debug.LogWarning("聚焦模式设置错误");
            }
            StartFocus();
        }
        public override void Destroy()
        {
            // Stops any running tween before the base teardown.
            StopFocus();
            base.Destroy();

        }
        /// <summary>
        /// 点击事件的间隔时间
        /// </summary>
        /// <param name="time"></param>
        public void SetIntervalTime(float time)
        {
            // Values of zero or less are rejected and the previous interval stays.
            if (time <= 0)
            {
                Debug.LogWarning("不允许设置小于等于0的值");
                return;
            }
            intervalTime = time;
            
        }
        /// <summary>
        /// 点击事件的容错值
        /// </summary>
        /// <param name="errorValue"></param>
        public void SetErrorValue(float errorValue)
        {
            // Values of zero or less are rejected and the previous tolerance stays.
            if (errorValue <= 0)
            {
                Debug.LogWarning("不允许设置小于等于0的值");
                return;
            }
            this.errorValue = errorValue;

        }

        void Click(SRVLCustomEventData data, int hand = 0)
        {
            nowMousePosition = data.position;
            // Uses real time, so the time scale does not affect double-click detection. A click at
            // 3.0 s at (100,100) followed by one at 3.3 s at (110,105) differs by 0.3 < 0.5 s and
            // about 11.2 < 20, so it counts as a double click.
            nowTime = Time.realtimeSinceStartup;
            if ((nowTime - lastTime) < intervalTime && Vector2.Distance(nowMousePosition, lastMousePosition) < errorValue)
            {
                // Cleared so that a third click starts a new pair instead of pairing with the
                // second.
                lastTime = 0;
                lastMousePosition = Vector2.zero;
                // The focus starts before listeners are notified. The callback info object is
                // reused and reset for each report.
                Invoke(data);
                m_cCallBackInfo.Reset();
                m_cCallBackInfo.m_strInteractiveType = InteractiveType.DoubleClick;
                m_cCallBackInfo.m_v2ScreenPosition = data.position;
                m_cCallBackInfo.m_v3WorldPosition = data.pointerPressRaycast.worldPosition;
                m_cCallBackInfo.m_nVrHandIndex = data.handle;

                CallBackInvoke(data.customButton, m_cCallBackInfo);
            }
            else
            {
                // Otherwise this click becomes the first click of a possible pair.
                lastMousePosition = nowMousePosition;
                lastTime = nowTime;
            }
        }
        /// <summary>
        /// 鼠标Click事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(SRVLCustomEventData eventData)
        {
            // Mouse clicks count only for this button value; touch clicks are all accepted.
            if ("mastercontrol0" == eventData.customButton)
            {
                Click(eventData);
            }
        }

        public void OnTouchClick(SRVLCustomEventData eventData)
        {
            Click(eventData);
        }
    }
}
