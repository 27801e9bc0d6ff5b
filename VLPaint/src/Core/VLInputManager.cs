using System;
using UnityEngine;

namespace VLPaint.Core
{
    /// <summary>
    /// VLPaint's input layer: the host hands it the engine's input as callbacks (031's
    /// EBookMain.InitPaintPlugin sets each one), and VLPaint asks through them.
    /// </summary>
    public static class VLInputManager
    {
        public static Func<bool> anyKeyCallBack;
        public static Func<bool> anyKeyDownCallBack;
        public static Func<string[]> getJoystickNames;
        public static Action resetInputAxes;
        public static Func<int, bool> getMouseButtonUp;
        public static Func<int, bool> getMouseButtonDown;
        public static Func<int, bool> getMouseButton;
        public static Func<string, bool> getButtonUpCallBack;
        public static Func<string, bool> getButtonDownCallBack;
        public static Func<string, bool> getButtonCallBack;
        public static Func<string, float> getAxisRawCallBack;
        public static Func<string, float> getAxisCallBack;
        public static Func<string, bool> getKeyByString;
        public static Action<Vector2> setCompositionCursorPos;
        public static Func<Vector2> getCompositionCursorPos;
        public static Func<Vector3> mousePositionCallBack;
        public static Func<string> compositionStringCallBack;
        public static Func<string> inputStringCallBack;
        public static Func<int> touchCountCallBack;
        public static Func<bool> mousePresentCallBack;
        public static Func<bool> touchSupportedCallBack;
        public static Func<bool> getMultiTouchEnabledCallBack;
        public static Action<bool> setMultiTouchEnabledCallBack;
        public static Func<bool> isPointerOverUI;

        /// <summary>The mouse position the host reports (zero until it hands one over).</summary>
        public static Vector3 mousePosition
        {
            get { return mousePositionCallBack != null ? mousePositionCallBack() : Vector3.zero; }
        }
    }
}
