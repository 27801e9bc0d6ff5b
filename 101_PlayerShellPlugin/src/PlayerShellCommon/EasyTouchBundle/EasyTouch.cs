using System;
using UnityEngine;

namespace PlayerShellCommon.EasyTouchBundle
{
    /// <summary>A gesture as EasyTouch reports it: fingers down, the move since the last frame, the pinch's change.</summary>
    public class Gesture
    {
        public int touchCount;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
    }

    /// <summary>
    /// The player shell's touch gestures, read each frame from the engine's input (its touches, else the left mouse
    /// button as one finger): a finger down (On_TouchStart); one finger moved more than 5 pixels is a swipe
    /// (On_SwipeStart, On_Swipe each frame it moves, On_SwipeEnd when lifted), lifted without moving a tap
    /// (On_SimpleTap); two fingers moving apart or together pinch out or in by the change of their distance
    /// (On_PinchOut, On_PinchIn, On_PinchEnd when one is lifted), while pinching is enabled. The component on the
    /// scene's "Easytouch" object reads the input; the events are static.
    /// </summary>
    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchHandler(Gesture gesture);

        public enum TwoFingerPickMethod { Finger, Average }

        public static event TouchHandler On_TouchStart;
        public static event TouchHandler On_SimpleTap;
        public static event TouchHandler On_SwipeStart;
        public static event TouchHandler On_Swipe;
        public static event TouchHandler On_SwipeEnd;
        public static event TouchHandler On_PinchIn;
        public static event TouchHandler On_PinchOut;
        public static event TouchHandler On_PinchEnd;

        static bool s_Pinch = true;
        static bool s_Twist = true;
        static TwoFingerPickMethod s_PickMethod = TwoFingerPickMethod.Finger;

        public static void SetEnablePinch(bool enable) { s_Pinch = enable; }
        public static void SetEnableTwist(bool enable) { s_Twist = enable; }
        public static void SetTwoFingerPickMethod(TwoFingerPickMethod method) { s_PickMethod = method; }

        static void Raise(TouchHandler handler, Gesture gesture)
        {
            if (handler != null) handler(gesture);
        }

        Vector2 _start, _last;
        bool _down, _swiping, _pinching;
        float _distance;

        void Update()
        {
            int count = Input.touchCount;
            Vector2 p;
            if (count > 0) p = Input.GetTouch(0).position;
            else
            {
                count = Input.GetMouseButton(0) ? 1 : 0;
                p = Input.mousePosition;
            }

            if (count >= 2 && s_Pinch)
            {
                float d = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                if (_pinching && d != _distance)
                {
                    var g = new Gesture { touchCount = count, position = p, deltaPinch = Mathf.Abs(d - _distance) };
                    Raise(d > _distance ? On_PinchOut : On_PinchIn, g);
                }
                _pinching = true;
                _distance = d;
                _last = p;
                return;
            }
            if (_pinching)
            {
                _pinching = false;
                Raise(On_PinchEnd, new Gesture { touchCount = count, position = p });
            }

            if (count == 1 && !_down)
            {
                _down = true;
                _swiping = false;
                _start = _last = p;
                Raise(On_TouchStart, new Gesture { touchCount = 1, position = p });
            }
            else if (count == 1)
            {
                if (!_swiping && Vector2.Distance(p, _start) > 5f)
                {
                    _swiping = true;
                    Raise(On_SwipeStart, new Gesture { touchCount = 1, position = p, deltaPosition = p - _last });
                }
                if (_swiping && p != _last)
                {
                    Raise(On_Swipe, new Gesture { touchCount = 1, position = p, deltaPosition = p - _last });
                }
                _last = p;
            }
            else if (count == 0 && _down)
            {
                _down = false;
                if (_swiping) Raise(On_SwipeEnd, new Gesture { touchCount = 0, position = _last });
                else Raise(On_SimpleTap, new Gesture { touchCount = 1, position = _last });
            }
        }
    }

    /// <summary>The bundle's UI shortcut: a component's RectTransform.</summary>
    public static class ComponentExtensions
    {
        public static RectTransform rectTransform(this Component component)
        {
            return component.transform as RectTransform;
        }
    }
}
