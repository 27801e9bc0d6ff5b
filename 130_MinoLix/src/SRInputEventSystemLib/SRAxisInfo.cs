/*
 * Holds one named input axis and, on each AxisUpdate, turns keys, mouse movement or the scroll
 * wheel into a value and a raw value. The type field picks the source. For keys, the value ramps
 * toward ±1 at sensitivity per second and falls back to zero at gravity per second. Mouse movement
 * uses the cursor position delta since the last call, scaled by sensitivity, and scroll copies the
 * vertical wheel delta. Touch input bypasses AxisUpdate through SetFingerPos and SetScaleValue,
 * and invert negates the final result.
 */
using SRInputDeviceLib;
using UnityEngine;

namespace SRInputEventSystemLib
{
    public class SRAxisInfo
    {
        public string AxesName;
        public VLKeyCode PositiveButton = 0;
        public VLKeyCode NegativeButton = 0;

        /// <summary>
        /// Cursor position from the previous mouse-move call; the delta against it becomes the axis
        /// value.
        /// </summary>
        private Vector3 oldpos = Vector3.zero;

        public float gravity = 3.0f;
        public float dead = 0.001f;
        public float sensitivity = 3f;
        public bool snap = true;
        public bool invert = false;
        public uint type = 0;
        public uint axis = 0;
        public float value = 0;
        public float rawValue = 0;

        public float fingerCount = 0;
        public bool bisVR = false;
        public uint paramData = 0;

        /// <summary>
        /// Lock mode seen on the previous call, used to detect the call on which locking starts or
        /// ends.
        /// </summary>
        private CursorLockMode _preLockMode;
        private ISRCursor cursor = null;

        public SRAxisInfo(string name)
        {
            AxesName = name;
            NegativeButton = 0;
            PositiveButton = 0;
            gravity = 3.0f;
            dead = 0.001f;
            sensitivity = 3f;
            snap = true;
            invert = false;
            type = 0;
            axis = 0;
            paramData = 0;
            value = 0;
            rawValue = 0;
            bisVR = false;
            fingerCount = 0;
        }

        public void AxisUpdate()
        {
            // Any type value other than these three leaves value and rawValue alone, apart from
            // the inversion below.
            switch (type)
            {
                case (uint)InputType.axisKeyBoard:
                    {
                        // When inverted, the stored value was negated at the end of the last call,
                        // so it is flipped back here before ramping and flipped again below.
                        // Example: a ramp at 0.5 is stored as -0.5, comes back as 0.5, rises, then
                        // is negated again.
                        if (invert) { value = -value; }
                        MouseButton();
                    }
                    break;
                case (uint)InputType.axisMouseMove:
                    {
                        MouseMovement();
                    }
                    break;
                case (uint)InputType.axisScrollWhell:
                    {
                        MouseScroll();
                    }
                    break;
            }

            // rawValue is negated as well. For mouse movement and scroll it equals value before
            // this step.
            if (invert)
            {
                value = -value;
                rawValue = -rawValue;
            }
        }

        private void MouseButton()
        {
            bool positiveHeld = false;
            bool negativeHeld = false;

            positiveHeld = SRVLInputManager.GetKey(PositiveButton);
            negativeHeld = SRVLInputManager.GetKey(NegativeButton);

            // If both keys are held, they cancel: rawValue stays 0, and value keeps its level with
            // no gravity applied.
            rawValue = 0f;

            if (positiveHeld && negativeHeld)
            {
                return;
            }

            if (positiveHeld)
            {
                // With snap on, pressing against the current direction jumps value to 0 first, and
                // the ramp starts on the next call. Example: at -0.4 with the positive key held,
                // value becomes 0. Then, with sensitivity 3 and 1/60 s frames, it rises 0.05 per
                // call and reaches the cap of 1 after 20 calls.
                if (snap && value < 0) { value = 0; }
                else
                {
                    value += sensitivity * Time.unscaledDeltaTime;
                }
                // This applies only without snap: while value is still negative, gravity is added
                // on top of sensitivity so the climb back is faster.
                if (value < 0) { value += gravity * Time.unscaledDeltaTime; }
                value = Mathf.Min(1, value);
                rawValue = 1f;
            }
            else if (negativeHeld)
            {
                if (snap && value > 0) { value = 0; }
                else
                {
                    value -= sensitivity * Time.unscaledDeltaTime;
                }
                if (value > 0) { value -= gravity * Time.unscaledDeltaTime; }
                value = Mathf.Max(-1f, value);
                rawValue = -1f;
            }
            else
            {
                DoGravity();
            }

        }

        private void MouseMovement()
        {
            if (SRVLInputManager.mousePresent)
            {
                var dt = SRVLInputManager.mousePosition;
                // With no position this call, oldpos and the previous lock mode stay as they were.
                if (!dt.HasValue)
                {
                    return;
                }

                int nAxisValue = 0;
                if (cursor == null)
                {
                    cursor = SRVLInputManager.GetSRCursor();
                }

                if (cursor != null)
                {
                    // 要兼容frame中封印鼠标跟系统使用的方式，获取偏移会有问题，
                    //尤其是window版的，
                    // 获取中心点只针对,移动偏移的问题
                    if (cursor.CursorLockMode == CursorLockMode.Locked)
                    {
                        // While the cursor is locked, the delta is measured from the lock position
                        // instead of from the last call's position.
                        oldpos = cursor.LockedPosition;
                    }

                    var justUnlocked = _preLockMode == CursorLockMode.Locked && cursor.CursorLockMode != CursorLockMode.Locked;
                    var justLocked = _preLockMode != CursorLockMode.Locked && cursor.CursorLockMode == CursorLockMode.Locked;
                    // On the call where the lock state flips either way, oldpos is set to the
                    // current position, so that jump gives a zero delta.
                    if (justUnlocked || justLocked)
                    {
                        oldpos = dt.Value;
                    }
                }
                // With no cursor available, the previous mode is recorded as None.
                _preLockMode = cursor?.CursorLockMode ?? CursorLockMode.None;

                if (axis == (uint)AxisinputType.MouseXZ || axis == (uint)AxisinputType.MouseYT)
                {
                    if (axis == (uint)AxisinputType.MouseXZ)
                    {
                        // The int cast truncates the delta to whole pixels. A 2.7-pixel move gives
                        // 2, which sensitivity 3 turns into 6, and a 0.9-pixel move gives 0.
                        nAxisValue = (int)(dt.Value.x - oldpos.x);
                    }

                    if (axis == (uint)AxisinputType.MouseYT)
                    {
                        nAxisValue = (int)(dt.Value.y - oldpos.y);
                    }

                    value = nAxisValue * sensitivity;
                    rawValue = value;
                }

                // On the mouse-move type, the wheel is read with sensitivity applied, while the
                // axisScrollWhell type copies the delta unscaled.
                if (axis == (uint)AxisinputType.MouseWheel)
                {
                    Vector2 v = SRVLInputManager.mouseScrollDelta;
                    value = v.y * sensitivity;
                    rawValue = value;
                }

                oldpos = dt.Value;
            }
        }

        void DoGravity()
        {
            // Moves value toward zero and clamps it at zero so it cannot overshoot; gravity 0
            // freezes it. Example: at 0.1 with gravity 3 and a 1/60 s frame, value becomes 0.05,
            // and on the next call it goes to 0.
            if (gravity == 0) return;
            if (value > 0)
            {
                value -= gravity * Time.unscaledDeltaTime;
                if (value < 0)
                {
                    value = 0;
                    return;
                }
            }
            else if (value < 0)
            {
                value += gravity * Time.unscaledDeltaTime;
                if (value > 0)
                {
                    value = 0;
                    return;
                }
            }
        }

        private void MouseScroll()
        {
            value = SRVLInputManager.mouseScrollDelta.y;
            rawValue = value;
        }

        public void SetFingerPos(Vector2 offset)
        {
            if (axis == (uint)AxisinputType.SingleTouchX)
            {
                // The offset is divided by the screen size, and other axis types leave value
                // unchanged. Example: 192 pixels on a 1920-wide screen gives 0.1.
                value = offset.x / Screen.width;
            }
            if (axis == (uint)AxisinputType.SingleTouchY)
            {
                value = offset.y / Screen.height;
            }
        }

        public void SetScaleValue(float offset)
        {
            // The divisor is the screen diagonal. On 1920x1080 it is about 2203, so an offset of
            // 220 gives about 0.1.
            float screenWidth = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
            value = offset / screenWidth;
        }

        private void FingerMove()
        {

        }

        public float GetValue()
        {
            return value;
        }

        public float GetValueRaw()
        {
            return rawValue;
        }
    }
}
