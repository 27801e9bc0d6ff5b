/*
 * Touch input module, registered under the Touch key, that on each Process call bumps a shared
 * frame counter and then, only when player one's pointer raycaster exists and is enabled and
 * gestures are enabled, activates a response chain for a newly pressed touch and updates the
 * gesture manager. init must run first, because Process, PointerOverLayers and
 * IsPointerOverGameObject all go through the gesture manager it resolves. The trigger callbacks
 * only log errors.
 */
using MinoLix.VLEventSystems;
using UnityEngine.EventSystems;
using SRInputDeviceLib;
using UnityEngine;
using Autofac;
using SRInputEventSystemLib;

namespace MinoLix.InputModule
{
    [Autofac.Register(typeof(ISRBaseInputModule), InputModuleType.Touch)]
    public class SRTouchInputModule : ISRBaseInputModule
    {
        #region 属性

        /// <summary>
        /// Static, so the count is shared by every instance; it grows by one at the start of each
        /// Process call, whether or not gestures are processed.
        /// </summary>
        protected static int eventFrameCount = 0;
        /// <summary>
        /// Reads and writes pass straight to the gesture manager, so this throws if init has not
        /// run.
        /// </summary>
        public int PointerOverLayers
        {
            get
            {
                return m_gesture.PointerOverLayers;
            }
            set
            {
                m_gesture.PointerOverLayers = value;
            }
        }

        private ISRGestureEventDataManager m_gesture;

        #endregion

        // 判断是否点击UI
        public bool IsPointerOverGameObject(int pointerId)
        {
           return  m_gesture.IsPointerOverGameObject(pointerId);
        }

        public InputModuleType type { get { return InputModuleType.Touch; } }

        public bool prerequisite
        {
            get { return SRVLInputManager.touchSupported; }
        }

        public void init()
        {
            this.m_gesture = DependencyInjection.Container.ResolveKeyed<ISRGestureEventDataManager>("SRGestureEventDataManager");
        }

        public void Process()
        {
            //当前帧开始
            eventFrameCount++;
        
            
            IMinoLixGamePad namedGamePad = SRVLInputManager.GetGamePad((int)SRPlayerNo.One);
            // 当前的射线为空、或者当前的射线开关处于关闭状态，那么直接return 。若当前的射线不为空，且为开的状态，此时判断射线检测的结果
            if (namedGamePad != null && namedGamePad.Raycaster(SRRaycastMode.Pointer) != null &&
                namedGamePad.Raycaster(SRRaycastMode.Pointer).enabled && SREventFacade.GestureMgr.GestureEnable)
            {
                // Runs before m_gesture.Update() so that on a new touch the chain is activated
                // within the same call as the gesture update.
                ActiveFirstSelectChain();
                m_gesture.Update();
            }
        }

        /// <summary>
        /// Touch count seen on the previous call; a change from 0 to more than 0 marks the first
        /// finger going down.
        /// </summary>
        private int m_lastTouchCount;
        private GameObject m_lastSelectObj;

        /// <summary>
        /// 当触摸的第一个手指，选中某一个物体的时候，需要响应
        /// </summary>
        private void ActiveFirstSelectChain()
        {
            // Example: last call saw 0 touches and now 2 are down, so the touches are scanned; on
            // the next call with 2 still down this is skipped until all fingers lift.
            if (m_lastTouchCount == 0 && SRVLInputManager.touchCount > 0)
            {
                // 检测所有的手指
                foreach (SRTouch touch in SRVLInputManager.touches)
                {
                    if (SRVLInputManager.GetGamePad(0) != null)
                    {
                        // 发出射线，获取结果
                        ISRRaycaster raycaster = SRVLInputManager.GetGamePad(0).Raycaster(SRRaycastMode.Pointer);
                        raycaster.Raycast(touch.position);
                        RaycastResult finalResult = raycaster.FirstRaycastResult();

                        // 拿到其中射线检测的结果之后，如果不为空的话，则添加到事件链中
						m_lastSelectObj = finalResult.gameObject; 

						ISREventObject temp = SRVLExecuteEvents.GetSrEventObject(m_lastSelectObj);
						// A hit whose event object lacks the OnDown flag is dropped and the next
						// touch is tried; a hit with no event object still activates the chain.
						if (temp != null && (temp.eventTriggerType & (int)SREventTriggerType.OnDown) == 0 )
						{
							m_lastSelectObj = null;
							continue;
						}

						SREventFacade.responChainManager.ActiveResponChain(finalResult.gameObject);

						raycaster.FirstRaycastResult().Clear();
						// Only the first qualifying touch activates a chain.
						break;
                    }
                }
            }


            // Stored on every call, even when no touch was scanned, so a held touch does not
            // trigger again.
            m_lastTouchCount = SRVLInputManager.touchCount;
        }

        public void Reset()
        {
        }

        public bool isActive(int handle, bool status)
        {
            return false;
        }

        public void OnTriggerEnter(Collider other, Transform trans, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerEnter方法");
        }

        public void OnTriggerExit(Collider other, Transform trans, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerExit方法");
        }

        public void OnTriggerStay(Collider other, Transform tran, int index)
        {
            Debug.LogError("该输入模块不支持OnTriggerStay方法");
        }

        public void SetDeBugMode(bool isDebug)
        {
        }
    }
}
