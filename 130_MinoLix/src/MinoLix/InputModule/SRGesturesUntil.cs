using System.Collections.Generic;
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;

namespace MinoLix.InputModule
{
    /// <summary>
    /// The checks the gesture recognizers share: whether an object is the whole-screen (common) event object,
    /// the timing and spacing of the first fingers of a touch list, and how fingers move against each other.
    /// A limit of 0 (or less) on a maximum means no limit.
    /// </summary>
    public static class SRGesturesUntil
    {
        /// <summary>No object, or the common event object that takes the touches no object claims.</summary>
        public static bool IsCommonEventObj(GameObject go)
        {
            if (go == null)
                return true;
            ISREventObject common = SREventFacade.eventObjManager.GetCommonEventObj();
            return common != null && common.gameobject == go;
        }

        /// <summary>The first count fingers went down no more than maxDelay seconds apart.</summary>
        public static bool CheckPerFingersMaxDelayTime(ISRFingerList touches, float maxDelay, int count)
        {
            return maxDelay <= 0f || StartTimeSpread(touches, count) <= maxDelay;
        }

        /// <summary>The first count fingers went down at least minDelay seconds apart.</summary>
        public static bool CheckPerFingersMinDelayTime(ISRFingerList touches, float minDelay, int count)
        {
            return minDelay <= 0f || StartTimeSpread(touches, count) >= minDelay;
        }

        /// <summary>Every two of the first count fingers are at least minDistance pixels apart.</summary>
        public static bool CheckPerFingersMinDistance(ISRFingerList touches, float minDistance, int count)
        {
            if (minDistance <= 0f)
                return true;
            foreach (float d in PairDistances(touches, count))
                if (d < minDistance)
                    return false;
            return true;
        }

        /// <summary>Every two of the first count fingers are at most maxDistance pixels apart.</summary>
        public static bool CheckPerFingersMaxDistance(ISRFingerList touches, float maxDistance, int count)
        {
            if (maxDistance <= 0f)
                return true;
            foreach (float d in PairDistances(touches, count))
                if (d > maxDistance)
                    return false;
            return true;
        }

        /// <summary>Every finger moved this frame.</summary>
        public static bool AllFingersMoving(SRTouch[] fingers)
        {
            if (fingers.Length == 0)
                return false;
            foreach (SRTouch finger in fingers)
            {
                if (finger.phase != SRTouchPhase.Moved || finger.deltaPosition.sqrMagnitude <= 0f)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The two fingers' moves this frame point apart: the dot product of their directions is below minDot
        /// (0: more than 90 degrees apart; -1: never).
        /// </summary>
        public static bool FingersMovedInOppositeDirections(SRTouch finger0, SRTouch finger1, float minDot)
        {
            float dot = Vector2.Dot(finger0.deltaPosition.normalized, finger1.deltaPosition.normalized);
            return dot < minDot;
        }

        /// <summary>The angle in radians that turns from onto to, counter-clockwise positive.</summary>
        public static float SignedAngle(Vector2 from, Vector2 to)
        {
            return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y);
        }

        private static float StartTimeSpread(ISRFingerList touches, int count)
        {
            float min = float.MaxValue, max = float.MinValue;
            for (int i = 0; i < count && i < touches.TouchCount; i++)
            {
                min = Mathf.Min(min, touches[i].StarTime);
                max = Mathf.Max(max, touches[i].StarTime);
            }
            return max < min ? 0f : max - min;
        }

        private static IEnumerable<float> PairDistances(ISRFingerList touches, int count)
        {
            for (int i = 0; i < count && i < touches.TouchCount; i++)
                for (int j = i + 1; j < count && j < touches.TouchCount; j++)
                    yield return Vector2.Distance(touches[i].position, touches[j].position);
        }
    }

    /// <summary>
    /// A gesture event queued by a recognizer and sent by SRGestureExecuteManager once every recognizer has
    /// run this frame: to the selected object and up its hierarchy, or to the common event object.
    /// </summary>
    public class SRExtendGestureEvent<T> : ISRGestureExecuteEvent where T : MinoLix.VLEventSystems.ISRVLEventSystemHandler
    {
        private readonly GameObject m_target;
        private readonly MinoLix.VLEventSystems.SRVLCustomEventData m_data;
        private readonly MinoLix.VLEventSystems.SRVLExecuteEvents.EventFunction<T> m_function;

        public SRExtendGestureEvent(GameObject target, MinoLix.VLEventSystems.SRVLCustomEventData data, MinoLix.VLEventSystems.SRVLExecuteEvents.EventFunction<T> function)
        {
            m_target = target;
            m_data = data;
            m_function = function;
        }

        public SRExtendGestureEvent(MinoLix.VLEventSystems.SRVLExecuteEvents.EventFunction<T> function, MinoLix.VLEventSystems.SRVLCustomEventData data)
            : this(null, data, function)
        {
        }

        public ExcuteType excuteType { get; set; }
        public bool IsGlobalEvent { get; set; }
        public bool IsNeedResetAcitveType { get; set; }

        public void Excute()
        {
            switch (excuteType)
            {
                case ExcuteType.ExecuteHierarchy:
                case ExcuteType.SRExecuteHierarchy:
                    MinoLix.VLEventSystems.SRVLExecuteEvents.SRExecuteHierarchy(m_target, m_data, m_function);
                    break;
                case ExcuteType.ExcuteEvent:
                case ExcuteType.SRExcuteEvent:
                    MinoLix.VLEventSystems.SRVLExecuteEvents.ExcuteEvent(m_target, m_data, m_function);
                    break;
                default:
                    ISREventObject common = SREventFacade.eventObjManager.GetCommonEventObj();
                    if (common != null)
                        MinoLix.VLEventSystems.SRVLExecuteEvents.ExcuteCommon(common.gameobject, m_data, m_function);
                    break;
            }
        }
    }
}
