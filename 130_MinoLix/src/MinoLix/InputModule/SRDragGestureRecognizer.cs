/*
 * Turns an averaged multi-finger touch set into drag begin, move, stationary and end callbacks.
 * CanBegin applies its tests in order: the base check, the delay and distance windows between
 * fingers, a minimum average travel from the start points, a same-direction test and an all-moving
 * test. OnBegin stores the average position in both Position and lastPos. Each OnActive call then
 * measures DeltaValue as the new average minus lastPos. lastPos moves forward only when a move is
 * reported or after fingers were briefly lost, so the first active frame measures from the begin
 * point.
 */
using System.Collections.Generic;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;

namespace MinoLix.InputModule
{
    public class SRDragGestureRecognizer : SRAveragedGestureRecognizer
    {
        /// <summary>
        /// Threshold passed to SRGesturesUntil.FingersMovedInOppositeDirections when the first and
        /// last required fingers are compared. It has no effect when RequiredFingerCount is 1,
        /// because the direction test is skipped then.
        /// </summary>
        public float MinDOT { get; set; } = 0.5f;//判断指定范围内手滑动是不同的方向
        /// <summary>
        /// Triggered when the drag gesture begins
        /// </summary>
        public EventDelegate<SRDragGestureRecognizer> OnDragBegin { get; set; }

        /// <summary>
        /// OnDragMove fires only on frames with a nonzero delta, and OnDragStationary fires on the
        /// other active frames. OnDragEnd fires when all fingers lift or when a check made while in
        /// progress fails.
        /// </summary>
        public EventDelegate<SRDragGestureRecognizer> OnDragMove { get; set; }
        public EventDelegate<SRDragGestureRecognizer> OnDragEnd { get; set; }
        public EventDelegate<SRDragGestureRecognizer> OnDragStationary { get; set; }

        /// <summary>
        /// 触摸点最大距离控制
        /// </summary>
        public float MaxDistance { get; set; } //2根手指之间最大距离

        /// <summary>
        /// 触摸点最小距离控制
        /// </summary>
        public float MinDistance { get; set; } //2根手指之间最小距离

        /// <summary>
        /// 触摸点最小时间控制
        /// </summary>
        public float MinDelayBetweenTouchs { get; set; }//2根手指之间按下最小间隔时间，超出则不进行后续逻辑判断

        public float MaxDelayBetweenTouchs { get; set; }//2根手指之间按下最大间隔时间，超出则不进行后续逻辑判断

        /// <summary>
        /// Backing field for DeltaValue; RaiseOnDragEnd writes to it directly.
        /// </summary>
        private Vector2 delta = Vector2.zero;


        public Vector2 DeltaValue
        {
            get
            {
                return delta;
            }
            set
            {
                delta = value;
            }
        }
        /// <summary>
        /// Average position at the last reported move; the next delta is measured from here.
        /// </summary>
        private Vector2 lastPos = Vector2.zero;


        protected override bool CanBegin(ISRFingerList touches, out bool bFailed)
        {
            // A false return with bFailed true sends the base OnReady to Failed, while a false
            // return with bFailed still false keeps the recognizer Ready, so it tries again on the
            // next update.
            bFailed = false;
            //1.触摸点满足到达手势数量
            if (!base.CanBegin(touches, out bFailed))
            {
                return false;
            }

            //2.触摸点满足时间间隔限制情况
            if (!SRGesturesUntil.CheckPerFingersMaxDelayTime(touches, MaxDelayBetweenTouchs, RequiredFingerCount) ||
               !SRGesturesUntil.CheckPerFingersMinDelayTime(touches, MinDelayBetweenTouchs, RequiredFingerCount))
            {
                if (OpenDebug)
                {
                    Debug.Log("拖拽 触摸时间间隔判断");
                }
                bFailed = true;
                return false;
            }
            if (!SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount) ||
               !SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))
            {
                if (OpenDebug)
                {
                    Debug.Log("拖拽 双指距离判断");
                }
                bFailed = true;
                return false;
            }


            //3.触摸点移动达到阀值
            if (touches.GetAverageDistanceFromStart() < SREventFacade.GestureMgr.GestureDragThreshold)
            {
                if (OpenDebug)
                {
                    Debug.Log("拖拽 移动距离判断");
                }
                return false;
            }


            //4.所有触摸点需要按指定大方向移动相同（大于90/小于90，我采用大于90以上）
            /*
             * 拖拽手势只需指定范围内的触摸点移动朝向相同，拖拽时剩余的多余触摸点的移动方向不做判断；旋转与之 相同
             * 
             * 对于复合手势需要判断 这一条件
             */
            if (!FingersMovedInSameDirections(touches))
            {
                if (OpenDebug)
                {
                    Debug.Log("拖拽 移动方向判断");
                }
                return false;
            }
            //5.所有触摸点需处于移动状态
            List<SRTouch> value = new List<SRTouch>();

            foreach (var item in touches)
            {
                value.Add(item);
            }

            if (!SRGesturesUntil.AllFingersMoving(value.ToArray()))
            {
                if (OpenDebug)
                {
                    Debug.Log("拖拽 移动状态判断");
                }
                return false;
            }
            if (OpenDebug)
            {
                Debug.Log("拖拽 CanBegin执行" + RequiredFingerCount);
            }
            return true;
        }

        protected override void OnBegin(ISRFingerList touches)
        {
            Position = touches.GetAveragePosition();
            StartPosition = Position;
            DeltaValue = Vector2.zero;
            lastPos = Position;

            //填充选中物体的事件
            TouchSelectEventData.position = touches[TouchSelectIndex].StartPosition;

            RaiseOnDragBegin();

            if (OpenDebug)
            {
                Debug.Log("拖拽 OnBegin执行" + RequiredFingerCount);
            }
        }
        protected override GestureState OnActive(ISRFingerList touches)
        {
            //3.拖拽手指变化
            //必须拖拽手势需要的手指（1：减小，变化成其他手势 2：增大导致可能变成放缩手势）
            if (touches.TouchCount != RequiredFingerCount)
            {
                if (touches.TouchCount == 0)
                {
                    RaiseOnDragEnd();
                    if (OpenDebug)
                    {
                        Debug.Log("拖拽识别 全部抬起");
                    }
                    // Lifting every finger completes the drag as Recognized and does not fail it.
                    return GestureState.Recognized;
                }
                else if (touches.TouchCount < RequiredFingerCount)//手指丢失
                {
                    if (OpenDebug)
                    {
                        Debug.Log("拖拽等待");
                    }
                    // Fewer fingers than required keeps the gesture alive without raising events;
                    // the base class then flags WasOffLine on the next update.
                    return GestureState.InProgress;
                }
            }

            //4.跟踪拖拽手势执行时，满足条件
            if (CheckStateInProgress)
            {
                if (!SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount) ||
                !SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))
                {
                    RaiseOnDragEnd();
                    return GestureState.Failed;
                }
                if (!FingersMovedInSameDirections(touches))
                {
                    RaiseOnDragEnd();
                    return GestureState.Failed;
                }
            }

            // Reaching this point means TouchCount is at least RequiredFingerCount, so the
            // indexing stays in range and extra fingers cannot shift the average.
            ISRFingerList value = new SRFingerList();
            for (int i = 0; i < RequiredFingerCount; i++)
            {
                value.AddTouch(touches[i]);
            }
            Position = value.GetAveragePosition();
            DeltaValue = Position - lastPos;
            // After a finger returns, the average can jump to a new place; zeroing the delta and
            // rebasing lastPos keeps that jump from being reported as movement.
            if (WasOffLine)
            {
                DeltaValue = Vector2.zero;
                lastPos = Position;
            }
            TouchSelectEventData.delta = DeltaValue;
            // Any nonzero delta counts as movement; sqrMagnitude avoids a square root.
            if (DeltaValue.sqrMagnitude > 0)
            {
                RaiseOnDragMove();
                lastPos = Position;
            }
            else
            {
                RaiseOnDragStationary();
            }
            if (OpenDebug)
            {
                Debug.Log("拖拽 OnActive执行");
            }
            return GestureState.InProgress;
        }

        protected void RaiseOnDragBegin()
        {
            if (OnDragBegin != null)
                OnDragBegin(this);
        }

        protected void RaiseOnDragMove()
        {
            if (OnDragMove != null)
                OnDragMove(this);
        }

        protected void RaiseOnDragEnd()
        {
            // The delta is cleared before the callback, so end handlers always read a zero
            // DeltaValue.
            delta = Vector2.zero;
            if (OnDragEnd != null)
                OnDragEnd(this);
        }

        protected void RaiseOnDragStationary()
        {
            if (OnDragStationary != null)
                OnDragStationary(this);
        }

        private bool FingersMovedInSameDirections(ISRFingerList touches)
        {
            // Only the first and last fingers of the required range are compared; fingers between
            // them and extra fingers are not checked.
            if (RequiredFingerCount > 1)
            {
                SRTouch firstFinger = touches[0];
                SRTouch lastFinger = touches[RequiredFingerCount - 1];
                return !SRGesturesUntil.FingersMovedInOppositeDirections(firstFinger, lastFinger, MinDOT);
            }
            return true;
        }
    }
}
