/*
 * Abstract per-frame state machine shared by gesture recognizers. OnUpdate detects the start of a
 * touch sequence when the count rises from zero, then dispatches on State. Ready goes through
 * OnReady, which runs CanBegin and then OnBegin. InProgress runs PastOfFingerLift and then
 * OnActive. Recognized and Failed return to Ready according to ResetMode. CanBegin matches the
 * finger count and applies the selection rule set by SetGestureSupport, recording which touch and
 * event data represent the gesture. SendGestureEventToSelectedObject queues events on
 * SRGestureExecuteManager, where a real target object takes precedence over the common event
 * object within the same frame.
 */
using System.Collections.Generic;
using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;

namespace MinoLix.InputModule
{
    public abstract class SRGestureRecognizer
    {
        private bool _isEnabled = true;
        private bool _isMutual = true;
        public GestureState PreviousState { get { return prevState; } }
        /// <summary>
        /// The setter ignores writes of the current value, so PreviousState always holds the last
        /// different state.
        /// </summary>
        public GestureState State 
        {
            get
            {
                return state;
            }
            protected set
            {
                if(state != value)
                {
                    prevState = state;
                    state = value;
                }
            } 
        }
        public bool IsActive { get { return State == GestureState.InProgress; } }
        public bool IsSucceed{ get { return State == GestureState.Recognized; } }
        /// <summary>
        /// Disabling forces Failed, but re-enabling does not reset; the recognizer leaves Failed
        /// only through its ResetMode.
        /// </summary>
        public bool IsEnabled 
        { 
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                if(!_isEnabled)
                {
                    State = GestureState.Failed;
                }
            }
        }

        /// <summary>
        /// SRGesturesManager reads this flag to let one active mutual gesture cancel the other
        /// mutual gestures.
        /// </summary>
        public bool Mutual
        {
            get
            {
                return _isMutual;
            }
            set
            {
                _isMutual=value;
            }
        }

        private GestureState prevState;
        private GestureState state;

        protected abstract int GetRequiredFingerCount();
        protected abstract void OnBegin(ISRFingerList touches);
        protected abstract GestureState OnActive(ISRFingerList touches);

        public int LastTouchesCount
        {
            get { return _lastTouchesCount; }
            set { _lastTouchesCount = value; }
        }

        public bool CheckStateInProgress
        {
            get { return _checkStateInProgress; }
            set { _checkStateInProgress = value; }
        }

        private int _lastTouchesCount;
        private bool _checkStateInProgress;
        protected List<int> m_supportIndex;
        /// <summary>
        /// Index in the touch list of the touch whose object and event data stand for the gesture;
        /// it starts at 0 and AnySelect or AssignSelect can move it.
        /// </summary>
        protected int TouchSelectIndex;
        protected SRGestureSupportType m_supportType = SRGestureSupportType.AnySelect;


        /// <summary>
        /// When to reset gesture recognizer after recognized or failed
        /// </summary>
        public GestureResetMode ResetMode;
        /// <summary>
        /// Seconds, compared in Young against unscaled time since the oldest touch began.
        /// </summary>
        public float ElapsedTime = 0.25f;//判断指定时间内的多指是否已按下经过时间
        //设置支持的类型
        public void SetGestureSupport(SRGestureSupportType supportType, List<int> supportIndex)
        {
            m_supportType = supportType;
            m_supportIndex = supportIndex;
        }
        public bool OpenDebug { get; set; }
        //触摸的选中物体
        public GameObject TouchSelectGameObject { get; set; }
        //触摸选中物体的事件数据
        public SRVLCustomEventData TouchSelectEventData { get; set; }
        //任何输入 清空重置
        protected virtual void Reset()
        {
            State = GestureState.Ready;
        }

        /// <summary>
        /// Evaluate if a new touch sequence has started and if should reset the recognizer
        /// </summary>
        protected virtual void OnTouchSequenceStarted()
        {
            // Only finished states are reset; a gesture in progress continues across sequence
            // boundaries.
            if (ResetMode == GestureResetMode.StartOfTouchSequence)
            {
                if (State == GestureState.Recognized || State == GestureState.Failed)
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Evaluate if the touch sequence has and if should reset the recognizer
        /// </summary>
        protected virtual void OnTouchSequenceEnded()
        {
            if (ResetMode == GestureResetMode.EndOfTouchSequence)
            {
                if (State == GestureState.Recognized || State == GestureState.Failed)
                {
                    Reset();
                }
            }
        }

        protected virtual void OnUpdate(GameObject activedObj, ISRFingerList touches)
        {
            // Stored even while disabled, and CanBegin later compares touches against it.
            TouchSelectGameObject = activedObj;

            if (IsEnabled)
            {
                // A sequence starts on the first update that has touches after an update with
                // none.
                if (touches.TouchCount > 0 && _lastTouchesCount == 0)
                {
                    OnTouchSequenceStarted();
                }

                switch (this.State)
                {
                    case GestureState.Failed:
                    case GestureState.Recognized:

                        // With NextFrame, a finished state lasts one update. Reset only sets
                        // Ready, and OnReady runs on the following call.
                        if (ResetMode == GestureResetMode.NextFrame)
                        {
                            Reset();
                        }

                        break;

                    case GestureState.Ready:

                        State = OnReady(touches);

                        break;

                    case GestureState.InProgress:

                        // Cleared each in-progress update before PastOfFingerLift, so WasOffLine
                        // reflects only the previous update's touch count.
                        _wasOffLine = false;
                        PastOfFingerLift(_lastTouchesCount);
                        State = OnActive(touches);

                        break;

                    default:

                        Debug.LogError(this + " - Unhandled state: " + State + ". Failing recognizer.");
                        State = GestureState.Failed;
                        break;
                }
                // Runs after the dispatch, so a gesture that finished on this update's final lift
                // resets within the same call under EndOfTouchSequence.
                if (touches.TouchCount == 0)
                {
                    OnTouchSequenceEnded();
                }
            }
            // Updated even while disabled, so sequence-start detection stays correct after
            // re-enabling.
            _lastTouchesCount = touches.TouchCount;
        }

        protected virtual GestureState OnReady(ISRFingerList touches)
        {
            bool triggerFailed = false;
            if (CanBegin(touches, out triggerFailed))//检查手势识别时需要的物体事件 是否组合正确（一：相同选中物体；二：符合物体指定索引；三：满足索引>=1）
            {
                OnBegin(touches);


                // OnBegin may itself set Failed, for instance through
                // SendGestureEventToSelectedObject; this check keeps that from being overwritten
                // with InProgress.
                if (State == GestureState.Failed)
                {
                    return GestureState.Failed;
                }
                return GestureState.InProgress;
            }
            else
            {
                // Without triggerFailed the recognizer stays Ready and retests on the next update.
                if (triggerFailed)
                {
                    return GestureState.Failed;
                }
                return GestureState.Ready;
            }
        }

        /// <summary>
        /// Example: with 2 fingers required, one finger held for 0.3 s and ElapsedTime 0.25, Young
        /// returns false and this returns true.
        /// </summary>
        protected virtual bool ShouldFailFromReady(ISRFingerList touches)
        {
            //失败情况：触摸总数不等于所需数 && 触摸总数肯定大于0 && 已超过处理时间
            if (touches.TouchCount != GetRequiredFingerCount() && touches.TouchCount > 0 && !Young(touches))
            {
                return true;
            }
            return false;
        }

        protected virtual bool CanBegin(ISRFingerList touches, out bool bFailed)
        {
            bFailed = false;
            //1.第一个闸口 触摸数量是否等于 所需手指数量
            if (touches.TouchCount != GetRequiredFingerCount())
            {
                return false;
            }
            //2.第二个闸口 触摸选中物体事件

            TouchSelectEventData = touches.GetPointerDataByFingerId(touches[TouchSelectIndex].fingerId);

            // The selection rules are skipped entirely when the selected object is the common
            // event object or when the manager allows MultiTouchSelect.
            if (!SRGesturesUntil.IsCommonEventObj(TouchSelectGameObject) && !SREventFacade.GestureMgr.MultiTouchSelect) 
            {
                //如果需要判断 当前手势可用的选中物体事件状态
                switch (m_supportType)
                {
                    // Every touch must resolve to the selected object; touches that hit nothing
                    // resolve to the common event object and therefore fail here.
                    case SRGestureSupportType.BothSelect://必须所有触摸点选中物体相同
                        for (int i = 0; i < touches.TouchCount; i++)
                        {
                            SRTouch touch = touches[i];
                            TouchSelectEventData = touches.GetPointerDataByFingerId(touches[TouchSelectIndex].fingerId);
                            if (touches.GetGameObjectByFingerId(touch.fingerId) != TouchSelectGameObject)
                            {

                                return false;
                            }
                        }
                        break;
                    // The first touch that resolves to the selected object becomes
                    // TouchSelectIndex.
                    case SRGestureSupportType.AnySelect://找到任意选中的触摸点
                        bool foundAny = false;
                        for (int i = 0; i < touches.TouchCount; i++)
                        {
                            SRTouch touch = touches[i];
                            if (touches.GetGameObjectByFingerId(touch.fingerId) == TouchSelectGameObject)
                            {
                                TouchSelectIndex = i;
                                TouchSelectEventData = touches.GetPointerDataByFingerId(touches[TouchSelectIndex].fingerId);
                                foundAny = true;
                                break;
                            }
                        }
                        if (!foundAny)
                        {
                            return false;
                        }
                        break;
                    // An empty index list fails permanently, while an index beyond the current
                    // touch count only postpones. Every listed index must resolve to the selected
                    // object, and TouchSelectIndex ends at the last listed index.
                    case SRGestureSupportType.AssignSelect://必须满足指定触摸点选中物体相同 
                        if (m_supportIndex.Count == 0)
                        {
                            bFailed = true;
                            return false;
                        }
                        foreach (var item in m_supportIndex)
                        {
                            if ((touches.TouchCount - 1) >= item)
                            {
                                TouchSelectIndex = item;
                                TouchSelectEventData = touches.GetPointerDataByFingerId(touches[TouchSelectIndex].fingerId);
                                if (touches.GetGameObjectByFingerId(touches[item].fingerId) != TouchSelectGameObject)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        break;
                }
            }

            return true;
        }

        private bool _wasOffLine;


        public bool WasOffLine
        {
            get
            {
                return this._wasOffLine;
            }
            set
            {
                this._wasOffLine = value;
            }
        }
        /// <summary>
        /// if callback on this frame lose finger
        /// </summary>
        /// <param name="lastTouchCount"></param>
        protected virtual void PastOfFingerLift(int lastTouchCount)
        {

            // True when the previous update had between 1 and required minus 1 touches. Example:
            // with 2 required and 1 touch last update, the gesture is marked as having been off
            // line.
            if (State == GestureState.InProgress && lastTouchCount!= GetRequiredFingerCount() && lastTouchCount!=0 && lastTouchCount < GetRequiredFingerCount())
            {
                _wasOffLine = true;
            }
        }

        /// <summary>
        /// Does nothing by default; SRGesturesManager calls it on mutual gestures that lose out and
        /// on a global cancel.
        /// </summary>
        public virtual void  ProcessTouchCancel(ISRFingerList touches,bool force=false)
        {
        }


        #region 封装状态设置发送手势事件
        protected void SendGestureEventToSelectedObject<T>(GameObject slectObject,SRVLCustomEventData pointerData,SRVLExecuteEvents.EventFunction<T> gestureEvent) where T:ISRVLEventSystemHandler
        {

            // Branch for a real object rather than the common event object.
            if (!SRGesturesUntil.IsCommonEventObj(slectObject))//真实物体
            {
                // With no handler for this event type the gesture fails, and the frame is marked
                // Common unless a target has already claimed it.
                if (!SRVLExecuteEvents.SRCanHandleEvent<T>(slectObject)) //物体无对应手势逻辑
                {
                    State = GestureState.Failed;
                    if (SRGestureExecuteManager.ActiveType != SRGestureAcitveType.Target)
                    {
                        SRGestureExecuteManager.ActiveType = SRGestureAcitveType.Common;
                    }
                }
                else //物体有对应手势逻辑
                {
                    // Claiming Target makes later common-object gestures in the frame fail in the
                    // branch below.
                    SRGestureExecuteManager.ActiveType = SRGestureAcitveType.Target;
                    ISRGestureExecuteEvent evt = new SRExtendGestureEvent<T>(slectObject, pointerData, gestureEvent);
                    evt.excuteType = ExcuteType.SRExecuteHierarchy;
                    evt.IsGlobalEvent = false;
                    SRGestureExecuteManager.GestureToExecuteEvents.Add(evt);
                }

            }
            else//空白物体
            {
                if (SRGestureExecuteManager.ActiveType == SRGestureAcitveType.Target) //点击真实物体优先
                {
                    State = GestureState.Failed;
                }
                else
                {
                    // A common object without a handler leaves the state unchanged and queues
                    // nothing.
                    if (!SRVLExecuteEvents.SRCanHandleEvent<T>(slectObject))
                    {
                        return;
                    }
                    else
                    {
                        ISRGestureExecuteEvent evt = new SRExtendGestureEvent<T>(gestureEvent, pointerData);
                        evt.excuteType = ExcuteType.GlobalExcuteEvent;
                        evt.IsGlobalEvent = true;
                        SRGestureExecuteManager.GestureToExecuteEvents.Add(evt);
                    }


                }
            }
        }
        #endregion

        /// <summary>
        /// 该方法判断最早的触摸点是否在指定时间内按下
        /// </summary>
        /// <param name="touches"></param>
        /// <returns></returns>
        protected bool Young(ISRFingerList touches)
        {
            // With no touches there is no oldest finger, so the list is treated as not young.
            SRTouch oldFinger = touches.GetOldest();
            if (oldFinger == null)
            {
                return false;
            }
            //Unity5.0 changes others with delta Time -> unscaledTime
            return Time.unscaledTime - oldFinger.StarTime < this.ElapsedTime;
        }
    }
}
