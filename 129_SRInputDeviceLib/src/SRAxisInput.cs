/*
 * Holds one input axis's settings and per-frame state, and turns device input into a signed value.
 * AxisUpdate works per frame with Time.deltaTime and frame deltas. It first derives a
 * down/press/up state from the four configured button names, then dispatches on type to a handler
 * for keys (0, 20), mouse movement or scroll (1), two kinds of multi-finger touch and a two-finger
 * twist (11, 12, 13), or device rotation (21). The key handler builds value up and lets it decay
 * across frames. The other handlers recompute value from frame deltas and from history fields such
 * as the last mouse position or rotation. Callers read GetValue, GetValueRaw and the GetButton
 * queries, and ResetAxis zeroes the output.
 */
using UnityEngine;
using SRInputDeviceLib;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    //====================================================================
    public class SRAxisInput
    {
        public string AxesName;
        public string descriptiveName;
        public string descriptiveNegativeName;
        public string strPositiveButton;
        public string strNegativeButton;
        public string strAltPositiveButton;
        public string strAltNegativeButton;
        public float gravity;
        public float dead;
        public float sensitivity;
        public bool snap;
        public bool invert;
        public uint type;
        /// <summary>
        /// Component to read: 0 is x and 1 is y; for mouse movement 2 is the scroll wheel, and for
        /// device rotation 2 is z.
        /// </summary>
        public uint axis;
        public uint joyNum;
        /// <summary>
        /// Output after smoothing and scaling; for key axes it carries over between frames and
        /// stays within -1..1.
        /// </summary>
        public float value;
        /// <summary>
        /// For type 0, this is -1, 0 or 1 from the buttons held this frame; the other handlers set
        /// it equal to value.
        /// </summary>
        public float rawValue;

        public uint touchCount;
        public uint touchCtrlType;
        public bool bisVR;
        public uint nHandIndex; 
        
        /// <summary>
        /// Meaning depends on type: for 20, the hand list it is grouped under; for 21, the source
        /// (1 and 2 pick game pads 1 and 2, 3 the main input's camera); for 11 to 13, the finger
        /// count that must be on screen.
        /// </summary>
        public uint paramData;
        /// <summary>
        /// Button edge state, set by CheckButton at the start of each AxisUpdate.
        /// </summary>
        public AxisState state;
        #region 配置项
        //获取所有按键名
        public List<string> GetBtnsNames()
        {
            // Builds the list on the first call and then returns the cached list itself, so later
            // edits to the button fields aren't reflected. If every name is empty, the list stays
            // empty and is rebuilt, to no effect, on each call.
            if (m_strBtnName.Count <= 0)
            {
                if (!string.IsNullOrEmpty(strPositiveButton))
                {
                    m_strBtnName.Add(strPositiveButton);
                }
                if (!string.IsNullOrEmpty(strNegativeButton))
                {
                    m_strBtnName.Add(strNegativeButton);
                }
                if (!string.IsNullOrEmpty(strAltPositiveButton))
                {
                    m_strBtnName.Add(strAltPositiveButton);
                }
                if (!string.IsNullOrEmpty(strAltNegativeButton))
                {
                    m_strBtnName.Add(strAltNegativeButton);
                }
            }
            return m_strBtnName;
        }

        List<string> m_strBtnName = new List<string>();

        public List<VLKeyCode> GetBtnsKeyCodes()
        {
            // Uses the same caching as GetBtnsNames; names that convert to VLKeyCode.None are left
            // out.
            if (m_BtnKeyCode.Count <= 0)
            {
                VLKeyCode vlKey = SRcommon.StringToKeyCode(strPositiveButton);
                if (vlKey != VLKeyCode.None)
                {
                    m_BtnKeyCode.Add(vlKey);
                }
                vlKey = SRcommon.StringToKeyCode(strNegativeButton);
                if (vlKey != VLKeyCode.None)
                {
                    m_BtnKeyCode.Add(vlKey);
                }
                vlKey = SRcommon.StringToKeyCode(strAltPositiveButton);
                if (vlKey != VLKeyCode.None)
                {
                    m_BtnKeyCode.Add(vlKey);
                }
                vlKey = SRcommon.StringToKeyCode(strAltNegativeButton);
                if (vlKey != VLKeyCode.None)
                {
                    m_BtnKeyCode.Add(vlKey);
                }

            }
            return m_BtnKeyCode;
        }

        List<VLKeyCode> m_BtnKeyCode = new List<VLKeyCode>();
        #endregion
        #region 构造函数

        /// <summary>
        /// The defaults give a key axis (type 0) with a 0.001 dead zone, sensitivity 0.1 and no
        /// gravity; the touch and VR fields keep their zero defaults.
        /// </summary>
        public SRAxisInput()
        {
            AxesName = "";
            descriptiveName = "";
            descriptiveNegativeName = "";
            strNegativeButton = "";
            strPositiveButton = "";
            strAltNegativeButton = "";
            strAltPositiveButton = "";
            gravity = 0f;
            dead = 0.001f;
            sensitivity = 0.1f;
            snap = false;
            invert = false;
            type = 0;
            axis = 0;
            paramData = 0;
            joyNum = 0;
            value = 0f;
            rawValue = 0f;
        }
        #endregion
        #region 函数

        /// <summary>
        /// Pulls value toward 0 by gravity × deltaTime and stops at 0 instead of crossing it.
        /// Example: value 0.2, gravity 3 and deltaTime 0.1 give -0.1, which is clamped to 0. With
        /// gravity 0, value is kept.
        /// </summary>
        private void DoGravity()
        {
            if (gravity != 0f)
            {
                if (value > 0)
                {
                    value -= gravity * Time.deltaTime;

                    if (value < 0f)
                        value = 0f;

                }
                else if (value < 0f)
                {
                    value += gravity * Time.deltaTime;

                    if (value > 0f)
                        value = 0f;

                }
            }
        }

        //所有功能更新
        public void AxisUpdate()
        {
            // Button state is computed first, so the GetButton queries reflect this frame even for
            // axes whose handler ignores buttons.
            CheckButton();
            // The stored value is kept inverted between frames, so it is negated back before the
            // handler runs and re-inverted afterward; this lets MouseButton accumulate on the
            // un-inverted value. Example: with invert on and -0.5 stored, the handler sees 0.5,
            // adds 0.06, and -0.56 is stored. The handlers never read rawValue, so it is negated
            // only at the end.
            if (invert)
                value = -value;

            // Types 0 and 20 share the key handler; any type not listed runs no handler.
            switch (type)
            {
                case 0:
                    MouseButton();
                    break;
                case 1:
                    MouseMovement();
                    break;
                case 11:
                    FingerSyntropyMove();
                    break;
                case 12:
                    FingersRelativeMove();
                    break;
                case 13:
                    FingersRotate();
                    break;
                case 20:
                    MouseButton();
                    break;
                case 21:
                    VRAngleMovement();
                    break;
            }
            if (invert)
            {
                value = -value;
                rawValue = -rawValue;
            }
        }

        //获取值
        public float GetValue()
        {
            return value;
        }

        //获取值原始值
        public float GetValueRaw()
        {
            // Only type 0 returns the button-derived -1, 0 or 1; every other type, including the
            // key type 20, returns value.
            if (type == 0)
                return rawValue;
            else
                return value;
        }



        //按键输入
        private void MouseButton()
        {
            bool bHasPositiveBtn = false;
            bool bHasNegativeBtn = false;

            // A press on either the main or the alternate button counts for that direction.
            bHasPositiveBtn = SRVLInputManager.GetKey(strPositiveButton) || SRVLInputManager.GetKey(strAltPositiveButton);
            bHasNegativeBtn = SRVLInputManager.GetKey(strNegativeButton) || SRVLInputManager.GetKey(strAltNegativeButton);
            rawValue = 0F;
            // Holding both directions cancels out: rawValue is 0 and value is frozen, with no
            // gravity applied.
            if (bHasPositiveBtn && bHasNegativeBtn)
            {
                return;
            }
            if (!bHasPositiveBtn)
            {
                if (!bHasNegativeBtn)
                    DoGravity();
                else
                {
                    // In the negative direction, snap drops a positive value straight to 0.
                    // Otherwise value falls by sensitivity × deltaTime, and gravity is subtracted
                    // too while it is still above 0, which speeds up a reversal. Example:
                    // sensitivity 3 with deltaTime 0.02 moves 0.06 per frame, so starting from 0
                    // it reaches -1 after 17 frames.
                    if (snap && value > 0f)
                        value = 0f;
                    else
                        value -= sensitivity * Time.deltaTime;
                    if (value > 0f)
                        value -= gravity * Time.deltaTime;
                    value = Mathf.Max(-1f, value);
                    rawValue = -1;
                }
            }
            else
            {
                // Mirrors the negative branch, capped at +1.
                if (snap && value < 0)
                    value = 0f;
                else
                    value += sensitivity * Time.deltaTime;
                if (value < 0f)
                    value += gravity * Time.deltaTime;
                value = Mathf.Min(1f, value);
                rawValue = 1;
            }

        }

        //鼠标偏移
        Vector3 oldpos = Vector3.zero;
        /// <summary>
        /// Starts as CursorLockMode.None and, together with oldpos, remembers the previous frame's
        /// lock state and pointer position for computing deltas.
        /// </summary>
        private CursorLockMode _preLockMode;
        /// <summary>
        /// Fetched from SRVLInputManager on first use and then cached; while none is available, the
        /// lookup repeats each frame.
        /// </summary>
        private ISRCursor cursor;
        private void MouseMovement()
        {

            // Without a mouse or a position nothing is written, so value and rawValue keep their
            // previous contents.
            if (SRVLInputManager.mousePresent
                && SRVLInputManager.mousePosition != null)
            {
                int deltaInt = 0;

                if (cursor == null) cursor = SRVLInputManager.GetSRCursor();

                if (cursor != null)
                {
                    // While the cursor is locked, the baseline is the cursor's locked position
                    // rather than last frame's reading.
                    if (cursor.CursorLockMode == CursorLockMode.Locked)
                    {
                        // When the lock mode gets changed, the Input.mousePosition changes to (0, 0).
                        oldpos = cursor.LockedPosition;
                    }

                    var isLockModeChangedFromLockedToFallback = _preLockMode == CursorLockMode.Locked && cursor.CursorLockMode == CursorLockMode.None;
                    var isLockModeChangedFromFallbackToLocked = _preLockMode == CursorLockMode.None && cursor.CursorLockMode == CursorLockMode.Locked;
                    // On a switch between Locked and None, the baseline is reset to the current
                    // position, so that frame's delta is 0 instead of a jump.
                    if (isLockModeChangedFromLockedToFallback || isLockModeChangedFromFallbackToLocked)
                    {
                        oldpos = (Vector3)SRVLInputManager.mousePosition;
                    }
                }

                if (axis == 0 || axis == 1)
                {
                    if (axis == 0)
                    {
                        // The delta is truncated to whole pixels before scaling. Example: x moved
                        // 12.7 from oldpos with sensitivity 0.1, giving 12 × 0.1 = 1.2.
                        deltaInt = (int)(SRVLInputManager.mousePosition.Value.x - oldpos.x);
                    }
                    if (axis == 1)
                    {
                        deltaInt = (int)(SRVLInputManager.mousePosition.Value.y - oldpos.y);
                    }
                    value = deltaInt * sensitivity;
                    rawValue = value;
                }
                // Axis 2 reads the vertical scroll delta instead of the pointer position.
                if (axis == 2)
                {
                    value = SRVLInputManager.mouseScrollDelta.y * sensitivity;
                    rawValue = value;
                }
                
                // Stored after every sample, so the next frame measures from here.
                oldpos = (Vector3)SRVLInputManager.mousePosition;
                _preLockMode = cursor != null ? cursor.CursorLockMode : CursorLockMode.None;
            }
        }

        /// <summary>
        /// Euler angles from the previous VRAngleMovement call; zero means there is no earlier
        /// sample.
        /// </summary>
        Vector3 oldRotation = Vector3.zero;

        //VR固定手柄角度方向移动
        private void VRAngleMovement()
        {
            value = 0;
            Vector3 eularRotation = Vector3.zero;
            Quaternion Rotation = Quaternion.identity;
            Vector3 deltaEuler = Vector3.zero;

            // Any paramData other than 1, 2 or 3, or a missing device, leaves the angles at zero,
            // so the output is 0.
            switch (paramData)
            {
                case 1:
                    IMinoLixGamePad leftVRCtrl = SRVLInputManager.GetGamePad(1);
                    if (leftVRCtrl != null && leftVRCtrl.gameobject != null)
                    {
                        eularRotation = leftVRCtrl.gameobject.transform.eulerAngles;
                        Rotation = leftVRCtrl.gameobject.transform.rotation;
                    }

                    break;
                case 2:
                    IMinoLixGamePad rightVRCtrl = SRVLInputManager.GetGamePad(2);
                    if (rightVRCtrl != null && rightVRCtrl.gameobject != null)
                    {
                        eularRotation = rightVRCtrl.gameobject.transform.eulerAngles;
                        Rotation = rightVRCtrl.gameobject.transform.rotation;
                    }

                    break;
                case 3:
                    IMinoLixMainInput Hmd = SRVLInputManager.deviceMainInput;
                    if (Hmd != null && Hmd.CameraComponent != null)
                    {
                        eularRotation = Hmd.CameraComponent.transform.eulerAngles;
                        Rotation = Hmd.CameraComponent.transform.rotation;
                    }

                    break;
            }
            // The difference is wrapped into -180..180, so crossing 0°/360° counts as a small
            // turn. Example: last y 350 and current y 10 give 10 - 350 = -340, which wraps to 20.
            deltaEuler = ClmpEularAngle(Rotation.eulerAngles - oldRotation);


            float tempValue = 0;
            // If the stored or the current angles are exactly zero, as with no device, the output is
            // 0 instead of a jump from or to the missing device.
            if (oldRotation != Vector3.zero && eularRotation != Vector3.zero)
            {
                switch (axis)
                {
                    case 0:
                        tempValue = deltaEuler.x;
                        break;
                    case 1:
                        tempValue = deltaEuler.y;
                        break;
                    case 2:
                        tempValue = deltaEuler.z;
                        break;
                }
                // A change smaller than dead, in degrees per frame, is treated as no turn.
                if (Mathf.Abs(tempValue) < dead)
                {
                    tempValue = 0;
                }
            }
            // The current angles become the baseline even when they are zero, so after a lost
            // device the first frame back yields 0.
            oldRotation = eularRotation;
            // The result is degrees turned this frame × sensitivity; an axis outside 0..2 gives 0.
            value = tempValue * sensitivity;

            rawValue = value;

        }

        //单指指按键移动
        private void FingerSyntropyMove()
        {
            Vector2 tempMove = Vector2.zero;
            // Moves only when exactly paramData fingers are down. The output is the first touch's
            // frame delta (x for axis 0, y for axis 1) scaled by sensitivity; with any other
            // finger count, axes 0 and 1 output 0.
            if (Input.touchCount > 0)
            {
                if (Input.touchCount == paramData)
                {

                    //检查角度值
                    for (int i = 0; i < Input.touchCount - 1; i++)
                    {
                        Touch n = Input.GetTouch(i);
                        Vector2 tempvec = n.deltaPosition;
                        float fvalue = 0;
                        n = Input.GetTouch(i + 1);
                        fvalue = Vector2.Angle(tempvec, n.deltaPosition);
                        if (fvalue > 10f)
                        {
                            break;
                        }
                    }

                    
                    Touch touch = Input.GetTouch(0);
                    tempMove = touch.deltaPosition;

                }
            }

                if (axis == 0)
                {
                    value = tempMove.x;
                }
                if (axis == 1)
                {
                     value = tempMove.y;
                }

                value *= sensitivity;
                rawValue = value;
        }

        //双手指弯曲平移
        private void FingersRotate()
        {
            float moveValue = 0;
            // Runs only with exactly two touches and paramData 2; otherwise value is 0.
            if (Input.touchCount == 2)
            {
                if (paramData == Input.touchCount)
                {
                    Vector2 pospoint = Vector2.zero;
                    Vector2 posdping = Vector2.zero;
                    Vector2 negpoint = Vector2.zero;
                    Vector2 negdping = Vector2.zero;
                    Vector2 centdev = Vector2.zero;
                    Vector3 cendev = Vector3.zero;

                    //////////////    Cross product computation    /////////////
                    if (Input.GetTouch(0).position.x > Input.GetTouch(1).position.x)
                    {
                        // The touch with the smaller x becomes pos and the other becomes neg; on
                        // equal x, the touch with the larger y is pos. This settles the direction
                        // of the separation vector whatever order the touches arrive in.
                        pospoint = Input.GetTouch(1).position;
                        posdping = Input.GetTouch(1).deltaPosition;
                        negpoint = Input.GetTouch(0).position;
                        negdping = Input.GetTouch(0).deltaPosition;
                    }
                    else
                    {

                        if (Input.GetTouch(0).position.x == Input.GetTouch(1).position.x)
                        {
                            if (Input.GetTouch(0).position.y > Input.GetTouch(1).position.y)
                            {
                                pospoint = Input.GetTouch(0).position;
                                posdping = Input.GetTouch(0).deltaPosition;
                                negpoint = Input.GetTouch(1).position;
                                negdping = Input.GetTouch(1).deltaPosition;
                            }
                            else
                            {
                                pospoint = Input.GetTouch(1).position;
                                posdping = Input.GetTouch(1).deltaPosition;
                                negpoint = Input.GetTouch(0).position;
                                negdping = Input.GetTouch(0).deltaPosition;
                            }
                        }
                        else
                        {
                            pospoint = Input.GetTouch(0).position;
                            posdping = Input.GetTouch(0).deltaPosition;
                            negpoint = Input.GetTouch(1).position;
                            negdping = Input.GetTouch(1).deltaPosition;
                        }
                    }
                    // cendev is this frame's vector from pos to neg. Subtracting each finger's
                    // delta gives centdev, the same vector one frame earlier: (neg - negΔ) - (pos
                    // - posΔ).
                    cendev = negpoint - pospoint;
                    centdev = negpoint - pospoint + posdping - negdping;
                    // Both fingers must move at 60°–120° to the earlier line between them, roughly
                    // sideways to it as in a twist; a pinch or a shared slide fails this test and
                    // gives 0.
                    if (Vector2.Angle(centdev, posdping) > 60f && Vector2.Angle(centdev, posdping) < 120f
                        && Vector2.Angle(centdev, negdping) > 60f && Vector2.Angle(centdev, negdping) < 120f)
                    {
                        // Comparing the line's direction now (m) with its direction one frame
                        // earlier (n) gives the sign: a larger angle now, a counter-clockwise turn
                        // in screen coordinates, yields a negative value. The magnitude is the
                        // mean finger travel. Example: deltas of length 4 and 6 give 5 ×
                        // sensitivity.
                        float m = Mathf.Atan2(cendev.y, cendev.x);
                        float n = Mathf.Atan2(centdev.y, centdev.x);
                        if (m > n)
                        {
                            moveValue = -(Vector2.Distance(Vector2.zero, posdping) + Vector2.Distance(Vector2.zero, negdping)) / 2f;
                        }
                        else
                        {
                            moveValue = (Vector2.Distance(Vector2.zero, posdping) + Vector2.Distance(Vector2.zero, negdping)) / 2f;
                        }
                    }
                }
            }
            value = moveValue * sensitivity;
            rawValue = value;
        }

        //双手指平行平移
        private void FingersRelativeMove()
        {
            float moveValue = 0;
            // Uses the same gate as FingersRotate: exactly two touches and paramData 2.
            if (Input.touchCount == 2)
            {
                if (paramData == Input.touchCount)
                {
                    Vector2 pospoint = Vector2.zero;
                    Vector2 posdping = Vector2.zero;
                    Vector2 negpoint = Vector2.zero;
                    Vector2 negdping = Vector2.zero;
                    Vector2 cendev = Vector2.zero;

                    //////////////    Cross product computation    /////////////
                    if (Input.GetTouch(0).position.x > Input.GetTouch(1).position.x)
                    {
                        // Here pos is the touch with the smaller x, with ties going to touch 0;
                        // cendev points from pos to neg.
                        pospoint = Input.GetTouch(1).position;
                        posdping = Input.GetTouch(1).deltaPosition;
                        negpoint = Input.GetTouch(0).position;
                        negdping = Input.GetTouch(0).deltaPosition;
                    }
                    else
                    {
                        pospoint = Input.GetTouch(0).position;
                        posdping = Input.GetTouch(0).deltaPosition;
                        negpoint = Input.GetTouch(1).position;
                        negdping = Input.GetTouch(1).deltaPosition;
                    }

                    cendev = negpoint - pospoint;

                    // The distance after adding each delta once more is compared with the current
                    // distance, which tells spreading from closing; equal distances give 0.
                    if (Vector2.Distance(Input.GetTouch(0).position + Input.GetTouch(0).deltaPosition, Input.GetTouch(1).position + Input.GetTouch(1).deltaPosition) > Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                    {
                        // Spreading counts only if pos moves away from neg (over 120° to cendev)
                        // and neg moves further along cendev (under 60°). Only x travel is
                        // averaged, so a vertical spread scores little. Example: deltas (-4, 0)
                        // and (6, 0) give (4 + 6) / 2 = 5, then × sensitivity.
                        if (Vector2.Angle(cendev, posdping) > 120f && Vector2.Angle(cendev, negdping) < 60f)
                        {
                            moveValue = (Mathf.Abs(posdping.x) + Mathf.Abs(negdping.x)) / 2f;
                        }

                    }
                    else
                    {
                        if (Vector2.Distance(Input.GetTouch(0).position + Input.GetTouch(0).deltaPosition, Input.GetTouch(1).position + Input.GetTouch(1).deltaPosition) < Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                        {
                            // Closing mirrors this case: pos moves toward neg and neg moves back
                            // toward pos, giving the negative mean x travel.
                            if (Vector2.Angle(cendev, posdping) < 60f && Vector2.Angle(cendev, negdping) > 120f)
                            {
                                moveValue = -(Mathf.Abs(posdping.x) + Mathf.Abs(negdping.x)) / 2f;
                            }
                        }
                    }
                }
            }
            value = moveValue * sensitivity;
            rawValue = value;
        }

        //角度

        Vector3 ClmpEularAngle(Vector3 v)
        {
            // One wrap per side maps any component in (-540, 540) into -180..180. The difference
            // of two Unity Euler angles, each in 0..360, always falls in that range.
            v.x = v.x > 180f ? v.x - 360f : v.x;
            v.y = v.y > 180f ? v.y - 360f : v.y;
            v.z = v.z > 180f ? v.z - 360f : v.z;

            v.x = v.x < -180f ? v.x + 360f : v.x;
            v.y = v.y < -180f ? v.y + 360f : v.y;
            v.z = v.z < -180f ? v.z + 360f : v.z;

            return v;
        }

        #endregion

        #region 按键消息获取
        private void CheckButton()
        {
            // The priority is down, then held, then up, so a frame where one button goes down
            // while another is released reports Down; any of the four configured buttons counts.
            if (CheckButtonGetKeyDown())
            {
                state = AxisState.Down;
                return;
            }
            else
            {
                if (CheckButtonGetKey())
                {
                    state = AxisState.PRESS;
                    return;
                }
                else
                {
                    if (CheckButtonGetKeyUp())
                    {
                        state = AxisState.UP;
                        return;
                    }
                    else
                    {
                        state = AxisState.NONE;
                        return;
                    }
                }
            }
        }

        private bool CheckButtonGetKey()
        {
            // Empty names are skipped rather than passed to SRVLInputManager; the first held
            // button returns true.
            if (!string.IsNullOrEmpty(strPositiveButton))
            {
                if (SRVLInputManager.GetKey(strPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltPositiveButton))
            {
                if (SRVLInputManager.GetKey(strAltPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strNegativeButton))
            {
                if (SRVLInputManager.GetKey(strNegativeButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltNegativeButton))
            {
                if (SRVLInputManager.GetKey(strAltNegativeButton))
                    return true;
            }
            return false;
        }
        public bool GetButton()
        {
            // True on the press frame as well as while held, since CheckButton reports Down
            // instead of PRESS on that frame.
            if (state == AxisState.PRESS || state == AxisState.Down)
            {
                return true;
            }else
            return false;
        }
        private bool CheckButtonGetKeyDown()
        {
            if (!string.IsNullOrEmpty(strPositiveButton))
            {
                if (SRVLInputManager.GetKeyDown(strPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltPositiveButton))
            {
                if (SRVLInputManager.GetKeyDown(strAltPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strNegativeButton))
            {
                if (SRVLInputManager.GetKeyDown(strNegativeButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltNegativeButton))
            {
                if (SRVLInputManager.GetKeyDown(strAltNegativeButton))
                    return true;
            }
            return false;
        }
        public bool GetButtonDown()
        {
            return state == AxisState.Down;
        }
        private bool CheckButtonGetKeyUp()
        {
            if (!string.IsNullOrEmpty(strPositiveButton))
            {
                if (SRVLInputManager.GetKeyUp(strPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltPositiveButton))
            {
                if (SRVLInputManager.GetKeyUp(strAltPositiveButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strNegativeButton))
            {
                if (SRVLInputManager.GetKeyUp(strNegativeButton))
                    return true;
            }
            if (!string.IsNullOrEmpty(strAltNegativeButton))
            {
                if (SRVLInputManager.GetKeyUp(strAltNegativeButton))
                    return true;
            }
            return false;
        }
        public bool GetButtonUp()
        {
            // UP is reported only when no configured button is held or newly pressed in that
            // frame.
            return state == AxisState.UP;
        }
        #endregion

        //重置
        public void ResetAxis()
        {
            // Only the output and the button state are cleared; oldpos, oldRotation and the cached
            // button lists remain, so the next mouse or rotation delta is still measured from the
            // last sample.
            state = AxisState.NONE;
            value = rawValue = 0;
        }
    }
}
