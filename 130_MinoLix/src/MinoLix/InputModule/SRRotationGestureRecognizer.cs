/*
 * Recognizes two fingers turning around each other and reports the turn in degrees. CanBegin
 * requires the touch timing and finger distance to be within bounds, both fingers to be moving in
 * roughly opposite directions, and each finger's motion to run roughly perpendicular to the line
 * between them. OnBegin resets the accumulated rotation and raises the begin and move events.
 * OnActive then measures each frame's signed angle between the previous and current finger span
 * and adds any non-trivial value to totalRotation. It also updates TouchSelectEventData and raises
 * move, stationary or end events. rotationDelta is cleared when the end event is raised, while
 * totalRotation keeps its final value until the next OnBegin.
 */
#region Using Directives



using SRInputDeviceLib;
using UnityEngine;
using SRInputEventSystemLib;
#endregion

namespace MinoLix.InputModule {
    /** <summary>
    /// This class recognizes two finger gestures where the two fingers are rotating around each other.
    /// 识别多指手势 -- 旋转手势.
    /// </summary> */
    public class SRRotationGestureRecognizer : SRMultiFingerGestureRecognizer
    {
		#region Public properties
        /// <summary>
        /// Dot-product threshold handed to SRGesturesUntil.FingersMovedInOppositeDirections.
        /// Negative values demand that the two fingers move against each other.
        /// </summary>
        public float MinDOT {
            get;
            set;
        } = -0.7f;

        public float MinRotation {
            get;
            set;
        } = 1f;

       

		public EventDelegate<SRRotationGestureRecognizer> OnRotationBegin
		{
			get;
			set;
		}

		public EventDelegate<SRRotationGestureRecognizer> OnRotationMove
		{
			get;
			set;
		}

		public EventDelegate<SRRotationGestureRecognizer> OnRotationEnd
		{
			get;
			set;
		}

		public EventDelegate<SRRotationGestureRecognizer> OnRotationStationary
		{
			get;
			set;
		}

		/** <summary>
		/// Copies the Gesture setting parameters that control the recognition process from another GestureRecognizer instance.
		/// 从其他GestureRecognizer实例拷贝识别过程的控制参数集合.
		/// </summary>
		/// <param name="newGesture">the gesture whose parameters are copied.</param> */
		public void SetGestureParan(SRRotationGestureRecognizer newGesture)
		{
			// Copies the six tuning values only. Event handlers and the rotation accumulated so
			// far stay as they are.
			MinDOT = newGesture.MinDOT;
			MinRotation = newGesture.MinRotation;

			MaxDistance = newGesture.MaxDistance;
			MinDistance = newGesture.MinDistance;
			MinDelayBetweenTouchs = newGesture.MinDelayBetweenTouchs;
			MaxDelayBetweenTouchs = newGesture.MaxDelayBetweenTouchs;

		}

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
		/// Sum, in degrees, of every per-frame delta above 0.001 since the last OnBegin.
		/// </summary>
		public float TotalRotation {
            get {
                return totalRotation;
            }
        }

        /// <summary>
        /// Signed angle in degrees between last frame's finger span and this frame's. It reads 0
        /// after the end event or after a frame where WasOffLine was set.
        /// </summary>
        public float RotationDelta {
            get {
                return rotationDelta;
            }
        }
		#endregion

        #region Private variables
        private float totalRotation = 0;
        private float rotationDelta = 0;
        #endregion

        #region Private methods
        protected override int GetRequiredFingerCount() {
            return 2;
        }

        /// <summary>
        /// Unlike the pinch, this requires both fingers to be moving. The final decision comes from
        /// IsFingersRotateMove rather than from a threshold. bFailed becomes true only on timing or
        /// distance failures.
        /// </summary>
        protected override bool CanBegin(ISRFingerList touches, out bool bFailed) {
            bFailed = false;
            if (!base.CanBegin(touches, out bFailed)) {
                return false;
            }

            // get the fingers
            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            // check the fingers
            if (!SRGesturesUntil.CheckPerFingersMaxDelayTime(touches, MaxDelayBetweenTouchs, RequiredFingerCount)
                || !SRGesturesUntil.CheckPerFingersMinDelayTime(touches, MinDelayBetweenTouchs, RequiredFingerCount)) {
                if (OpenDebug) {
                    Debug.Log("触摸事件间隔距离判断");
                }
                bFailed = true;
                return false;
            }

            // 双指距离判断
            if (!(SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount)
                    && SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))) {
                if (OpenDebug) {
                    Debug.Log("双指距离判断");
                }
                bFailed = true;
                return false;
            }

            // 判断是否是同时移动
            if (!SRGesturesUntil.AllFingersMoving(new SRTouch[] { finger0, finger1 })) {
                if (OpenDebug) {
                    Debug.Log("判断手指是否同时移动");
                }
                return false;
            }

            // both fingers must move in opposite directions 
            if (!FingersMovedInOppositeDirections(finger0, finger1)) {
                if (OpenDebug) {
                    Debug.Log("判断手指是否同时移动");
                }
                return false;
            }

            // 判断依据是否+旋转
            return IsFingersRotateMove(finger0, finger1, finger0.StartPosition, finger1.StartPosition);
        }

		protected override void OnBegin(ISRFingerList touches)
		{
            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            StartPosition[0] = finger0.StartPosition;
            StartPosition[1] = finger1.StartPosition;

            Position[0] = finger0.position;
            Position[1] = finger1.position;

            TouchSelectEventData.position = touches[TouchSelectIndex].StartPosition;

            // The total restarts at zero on every begin.
            totalRotation = 0;
            TouchSelectEventData.ftotalDelta = totalRotation;

            this.RaiseOnRotationBegin();
            // Move handlers get one call right at the start, with TotalRotation at 0.
            OnRotationMove?.Invoke(this);
        }

        protected override GestureState OnActive(ISRFingerList touches) {
            // Zero touches ends the rotation as Recognized, and one touch waits. With more than
            // two touches, only the first two are used.
            if (touches.TouchCount != RequiredFingerCount) {
                // 松开
                if (touches.TouchCount == 0) {
                    RaiseOnRotationEnd();
                    if (OpenDebug) {
                        Debug.Log("旋转结束 全部抬起");
                    }
                    return GestureState.Recognized; // 事件响应完成 旋转结束
                } 
                else if (touches.TouchCount < RequiredFingerCount) {
                    if (OpenDebug) {
                        Debug.Log("旋转等待");
                    }
                    return GestureState.InProgress;
                }
            }

            SRTouch finger0 = touches[0];
            SRTouch finger1 = touches[1];

            Position[0] = finger0.position;
            Position[1] = finger1.position;

            // This in-progress check has no opposite-direction test. Stationary fingers only raise
            // the stationary event, and the distance bounds are enforced as in CanBegin.
            if (CheckStateInProgress) {

                // 非同时运动 
                if (!SRGesturesUntil.AllFingersMoving(new SRTouch[] { finger0, finger1 })) {
                    RaiseOnRotationStationary();
                    return GestureState.InProgress;
                }

                // 双指距离
                if (!(SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, RequiredFingerCount)
                    && SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, RequiredFingerCount))) {
                    RaiseOnRotationEnd();
                    return GestureState.Failed;
                }
            }

            // For example, a span pointing along (1,0) last frame that now points along (0,1)
            // gives a magnitude of 90 degrees. The sign depends on the direction of the turn.
            rotationDelta = SignedAngularGap(finger0, finger1, finger0.PreviousPosition, finger1.PreviousPosition);
            if (WasOffLine)
                rotationDelta = 0;

            TouchSelectEventData.fdelta = rotationDelta;

            // Only deltas above 0.001 are added to the total. Smaller ones count as stationary and
            // leave ftotalDelta unchanged.
            if (Mathf.Abs(rotationDelta) > 0.001f) {
                totalRotation += rotationDelta;
                TouchSelectEventData.ftotalDelta = totalRotation;

                RaiseOnRotationMove(); /// 旋转改变
            }
            else
                RaiseOnRotationStationary(); /// 旋转改变

            return GestureState.InProgress;
        }

        protected void RaiseOnRotationBegin() {
            if (this.OnRotationBegin != null)
                this.OnRotationBegin(this);
        }

        protected void RaiseOnRotationMove() {
            if (this.OnRotationMove != null)
                this.OnRotationMove(this);
        }

        protected void RaiseOnRotationEnd() {
            // 旋转事件结束时 最终增量为0
            this.rotationDelta = 0;

            if (this.OnRotationEnd != null)
                this.OnRotationEnd(this);
        }

        protected void RaiseOnRotationStationary() {
            if (this.OnRotationStationary != null)
                this.OnRotationStationary(this);
        }

        private bool FingersMovedInOppositeDirections(SRTouch finger0, SRTouch finger1) {
            return SRGesturesUntil.FingersMovedInOppositeDirections(finger0, finger1, MinDOT);
        }

        /// <summary>
        /// Both spans are normalized so that only their direction matters. A change in finger
        /// distance alone does not produce rotation.
        /// </summary>
        private static float SignedAngularGap(SRTouch finger0, SRTouch finger1, Vector2 refPos0, Vector2 refPos1) {
            Vector2 v1 = (finger0.position - finger1.position).normalized;
            Vector2 v2 = (refPos0 - refPos1).normalized;

            return Mathf.Rad2Deg * SRGesturesUntil.SignedAngle(v2, v1);
        }
		#endregion

		/** <summary>
		/// 判读是否 旋转中
		/// </summary> */
		private bool IsFingersRotateMove(SRTouch finger0, SRTouch finger1 ,Vector2 prePos0 ,Vector2 prePos1)
		{
			// Reference span from finger0 to finger1, taken from the positions passed in.
			var previousSpan = prePos1 - prePos0;

			// Each angle is the unsigned angle between a finger's movement this frame and the
			// reference span.
			float angle0 = Vector2.Angle(previousSpan, finger0.deltaPosition);
			float angle1 = Vector2.Angle(previousSpan, finger1.deltaPosition);

			if (angle0 > 180) {
				angle0 = 360 - angle0;
			}
			if (angle0 < -180) {
				angle0 = 360 + angle0;
			}

			if (angle1 > 180) {
				angle1 = 360 - angle1;
			}
			if (angle1 < -180) {
				angle1 = 360 + angle1;
			}

			// Both fingers must move between 60 and 120 degrees from the span, that is, roughly
			// across it. For example, with a span of (100,0), a delta of (0,5) gives 90 and
			// passes, while (5,5) gives 45 and fails.
			if (angle0 > 60 && angle0 < 120 && angle1 > 60 && angle1 < 120) {
				return true;
			}

			return false;
		}
	}
}
