/*
 * Recognizes a two-finger pinch, meaning the distance between the fingers grows or shrinks.
 * CanBegin accepts a pair of touches only if they pass timing, distance and opposite-direction
 * checks and the change in their span exceeds the gesture manager's drag threshold. OnBegin and
 * OnActive record both finger positions and compute a signed span change into fDelta. That value
 * goes into TouchSelectEventData.fdelta and is readable through DeltaValue. Begin, move,
 * stationary and end events are raised along the way, and the end event resets fDelta to zero.
 */
#region Using Directives



using SRInputDeviceLib;
using UnityEngine;
using SRInputEventSystemLib;

#endregion

namespace MinoLix.InputModule {
    /** <summary>
    /// This class recognizes typical pinch gestures.
    /// 一个典型多指捏合手势类
    /// </summary> */
	public class SRPinchGestureRecognizer : SRMultiFingerGestureRecognizer
    {
        public EventDelegate<SRPinchGestureRecognizer> OnPinchBegin
        {
            get;
            set;
        }

		public EventDelegate<SRPinchGestureRecognizer> OnPinchMove
		{
			get;
			set;
		}

		public EventDelegate<SRPinchGestureRecognizer> OnPinchEnd
		{
			get;
			set;
		}

		public EventDelegate<SRPinchGestureRecognizer> OnPinchStationary
		{
			get;
			set;
		}

		/// <summary>
		/// MaxDistance and MinDistance are passed to the SRGesturesUntil per-finger distance
		/// checks. They are applied in CanBegin and again during OnActive when CheckStateInProgress
		/// is set.
		/// </summary>
		public float MaxDistance
		{
			get;
			set;
		}

		public float MinDistance
		{
			get;
			set;
		}

		/// <summary>
		/// The two delay bounds are used only in CanBegin, through the SRGesturesUntil per-finger
		/// delay-time checks.
		/// </summary>
		public float MinDelayBetweenTouchs
		{
			get;
			set;
		}

		public float MaxDelayBetweenTouchs
		{
			get;
			set;
		}

		/// <summary>
		/// Signed change in finger span. It is positive when the fingers spread apart and negative
		/// when they close, because ComputeGapDelta subtracts the reference span length from the
		/// current one.
		/// </summary>
		public float DeltaValue {
			get {
				return fDelta;
			}
		}

		protected float fDelta = 0f;

		protected override int GetRequiredFingerCount() {
            return 2;
        }

		/// <summary>
		/// bFailed is set true only when the timing or distance checks reject the pair. Failures on
		/// direction or on too small a span change return false with bFailed left false.
		/// </summary>
		protected override bool CanBegin(ISRFingerList touches, out bool bFailed) {
            bFailed = false;
            // bFailed keeps whatever the base check wrote when it rejects the touches.
            if (!base.CanBegin(touches, out bFailed)) {
                return false;
            }

            // get the fingers
            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            // 时间间隔检测
            if (!SRGesturesUntil.CheckPerFingersMaxDelayTime(touches, MaxDelayBetweenTouchs, RequiredFingerCount)
                || !SRGesturesUntil.CheckPerFingersMinDelayTime(touches, MinDelayBetweenTouchs, RequiredFingerCount)) {
                if (OpenDebug) {
                    Debug.Log("捏合 时间间隔判断");
                }
                bFailed = true;
                return false;
            }

            // 双指距离判断
            if (!(SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount)
                && SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))) {
                if (OpenDebug) {
                    Debug.Log("捏合 双指距离判断");
                }
                bFailed = true;
                return false;
            }

            // both fingers must move in opposite directions
            if (!FingersMovedInOppositeDirections(finger0, finger1)) {
                if (OpenDebug) {
                    Debug.Log("捏合 双指移动方向判断");
                }
                return false;
            }

            // 捏合缩放 判断 
            if (Mathf.Abs(ComputeGapDelta(finger0, finger1, finger0.StartPosition, finger1.StartPosition)) < SREventFacade.GestureMgr.GestureDragThreshold) {
                if (OpenDebug) {
                    Debug.Log("捏合 双指缩放距离判断");
                }
                return false;
            }

            return true;
        }

		protected override void OnBegin(ISRFingerList touches) {
            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            StartPosition[0] = finger0.StartPosition;
            StartPosition[1] = finger1.StartPosition;

            Position[0] = finger0.position;
            Position[1] = finger1.position;

            var gap = ComputeGapDelta(finger0, finger1, finger0.StartPosition, finger1.StartPosition);
            // Removes the part of the span change used up in crossing the threshold. For example,
            // a gap of 30 with a threshold of 10 gives 20, and a gap of -30 gives -20.
            fDelta = gap - Mathf.Sign(gap) * SREventFacade.GestureMgr.GestureDragThreshold; /// 起始的物理阈值
            TouchSelectEventData.position = touches[TouchSelectIndex].StartPosition;
            TouchSelectEventData.fdelta = fDelta;

            if (OpenDebug) {
                Debug.Log("捏合 OnBegin");
            }
            this.RaiseOnPinchBegin();
		}

        protected override GestureState OnActive(ISRFingerList touches) {
            // With zero touches the pinch ends as Recognized, and with one touch it waits in
            // progress. With more than two touches it falls through and uses only the first two.
            if (touches.TouchCount != RequiredFingerCount) {
                // 松开
                if (touches.TouchCount == 0) {
                    RaiseOnPinchEnd();
                    if (OpenDebug) {
                        Debug.Log("捏合识别 全部抬起");
                    }
                    return GestureState.Recognized;
                } 
                else if (touches.TouchCount < RequiredFingerCount) {
                    if (OpenDebug) {
                        Debug.Log("捏合等待");
                    }
                    return GestureState.InProgress;
                }
            }

            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            Position[0] = finger0.position;
            Position[1] = finger1.position;

            TouchSelectEventData.position = touches[TouchSelectIndex].StartPosition;

            // When these in-progress checks return early, fDelta is not recomputed and keeps its
            // previous value.
            if (CheckStateInProgress) {
                // 捏合过程中 检测
                // 非同时运动 
                if (!SRGesturesUntil.AllFingersMoving(new SRTouch[] { finger0, finger1 })) {
                    RaiseOnPinchStationary();
                    return GestureState.InProgress;
                }

                // 两根手指的移动方向相反    
                if (!FingersMovedInOppositeDirections(finger0, finger1)) {
                    return GestureState.InProgress;
                }

                // 双指距离
                if (!(SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount)
                    && SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))) {
                    // Leaving the distance bounds ends the pinch, so End handlers are raised
                    // before the Failed state is returned.
                    RaiseOnPinchEnd();
                    return GestureState.Failed;
                }
            }

            // 本次增量
            fDelta = ComputeGapDelta(finger0, finger1, finger0.PreviousPosition, finger1.PreviousPosition);
            if(WasOffLine)
                fDelta = 0;

            TouchSelectEventData.fdelta = fDelta;

            // Changes within 0.001 are reported as stationary rather than as a move.
            if (Mathf.Abs(fDelta) > 0.001f)
                RaiseOnPinchMove();/// 捏合改变
            else
                RaiseOnPinchStationary(); /// 捏合改变

            if (OpenDebug) {
                Debug.Log("捏合 OnActive执行");
            }
            return GestureState.InProgress;
        }

        protected void RaiseOnPinchBegin() {
            if (this.OnPinchBegin != null)
                this.OnPinchBegin(this);
        }

        protected void RaiseOnPinchMove() {
            if (this.OnPinchMove != null)
                this.OnPinchMove(this);
        }

        protected void RaiseOnPinchEnd() {
            // 捏合事件结束时 最终增量为0
            this.fDelta = 0;
            if (this.OnPinchEnd != null)
                this.OnPinchEnd(this);
        }

        protected void RaiseOnPinchStationary() {
            if (this.OnPinchStationary != null)
                this.OnPinchStationary(this);
        }

        private bool FingersMovedInOppositeDirections(SRTouch finger0, SRTouch finger1) {
            return SRGesturesUntil.FingersMovedInOppositeDirections(finger0, finger1, SREventFacade.GestureMgr.PinchMinDot);
        }

        /// <summary>
        /// Returns the current span length minus the span length between the two reference
        /// positions.
        /// </summary>
        private float ComputeGapDelta(SRTouch finger0, SRTouch finger1, Vector2 refPos1, Vector2 refPos2) {
            var currPos = finger0.position - finger1.position;
            var prevPos = refPos1 - refPos2;
            return currPos.magnitude - prevPos.magnitude;
        }
    }

}
