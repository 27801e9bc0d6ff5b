using MinoLix.VLEventSystems;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;

namespace MinoLix.InputModule
{
    /// <summary>A gesture made by a set number of fingers that is followed as their average point (drags).</summary>
    public abstract class SRAveragedGestureRecognizer : SRGestureRecognizer
    {
        private int m_requiredFingerCount = 1;

        /// <summary>Fingers the gesture needs (at least 1).</summary>
        public int RequiredFingerCount
        {
            get { return m_requiredFingerCount; }
            set { m_requiredFingerCount = Mathf.Max(1, value); }
        }

        /// <summary>The fingers' average position now and when the gesture began.</summary>
        public Vector2 Position { get; protected set; }
        public Vector2 StartPosition { get; protected set; }

        protected override int GetRequiredFingerCount()
        {
            return RequiredFingerCount;
        }
    }

    /// <summary>A gesture whose fingers are followed one by one (pinch, rotation): each finger's start and current position.</summary>
    public abstract class SRMultiFingerGestureRecognizer : SRGestureRecognizer
    {
        private Vector2[] m_startPosition;
        private Vector2[] m_position;

        public int RequiredFingerCount
        {
            get { return GetRequiredFingerCount(); }
        }

        public Vector2[] StartPosition
        {
            get { return m_startPosition ?? (m_startPosition = new Vector2[RequiredFingerCount]); }
        }

        public Vector2[] Position
        {
            get { return m_position ?? (m_position = new Vector2[RequiredFingerCount]); }
        }
    }

    /// <summary>
    /// Two fingers where one stays put and the other drags: the moving finger's motion is the gesture (the
    /// still finger may be anywhere). It begins once the moving finger has gone the drag threshold while the
    /// other has not, and ends when the fingers lift.
    /// </summary>
    public abstract class SRCombineDragGestureRecognizer : SRGestureRecognizer
    {
        public EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragBegin { get; set; }
        public EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragMove { get; set; }
        public EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragEnd { get; set; }
        public EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragStationary { get; set; }

        public float MaxDistance { get; set; }
        public float MinDistance { get; set; }
        public float MinDelayBetweenTouchs { get; set; }
        public float MaxDelayBetweenTouchs { get; set; }

        /// <summary>Index (in the touch list) of the finger that drags.</summary>
        public int MovingFinger { get; private set; }
        public Vector2 Position { get; private set; }
        public Vector2 DeltaValue { get; private set; }

        protected override int GetRequiredFingerCount()
        {
            return 2;
        }

        protected override bool CanBegin(ISRFingerList touches, out bool bFailed)
        {
            if (!base.CanBegin(touches, out bFailed))
                return false;
            if (!SRGesturesUntil.CheckPerFingersMaxDelayTime(touches, MaxDelayBetweenTouchs, 2)
                || !SRGesturesUntil.CheckPerFingersMinDelayTime(touches, MinDelayBetweenTouchs, 2)
                || !SRGesturesUntil.CheckPerFingersMinDistance(touches, MinDistance, 2)
                || !SRGesturesUntil.CheckPerFingersMaxDistance(touches, MaxDistance, 2))
            {
                bFailed = true;
                return false;
            }
            float threshold = SREventFacade.GestureMgr.GestureDragThreshold;
            bool moved0 = touches[0].DistanceFromStart >= threshold, moved1 = touches[1].DistanceFromStart >= threshold;
            if (moved0 == moved1)
                return false;
            MovingFinger = moved0 ? 0 : 1;
            return true;
        }

        protected override void OnBegin(ISRFingerList touches)
        {
            Position = touches[MovingFinger].position;
            DeltaValue = Vector2.zero;
            TouchSelectEventData.position = touches[TouchSelectIndex].StartPosition;
            TouchSelectEventData.delta = DeltaValue;
            if (OnCombineDragBegin != null)
                OnCombineDragBegin(this);
        }

        protected override GestureState OnActive(ISRFingerList touches)
        {
            if (touches.TouchCount != 2)
            {
                if (touches.TouchCount == 0)
                {
                    RaiseEnd();
                    return GestureState.Recognized;
                }
                if (touches.TouchCount < 2)
                    return GestureState.InProgress;
                RaiseEnd();
                return GestureState.Failed;
            }
            Vector2 position = touches[MovingFinger].position;
            DeltaValue = WasOffLine ? Vector2.zero : position - Position;
            Position = position;
            TouchSelectEventData.delta = DeltaValue;
            if (DeltaValue.sqrMagnitude > 0f)
            {
                if (OnCombineDragMove != null)
                    OnCombineDragMove(this);
            }
            else if (OnCombineDragStationary != null)
            {
                OnCombineDragStationary(this);
            }
            return GestureState.InProgress;
        }

        private void RaiseEnd()
        {
            DeltaValue = Vector2.zero;
            if (OnCombineDragEnd != null)
                OnCombineDragEnd(this);
        }
    }
}
