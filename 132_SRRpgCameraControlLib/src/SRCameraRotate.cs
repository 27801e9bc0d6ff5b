/*
 * Turns the camera rig from input axes each time Process runs. Right axes yaw it around Y and up
 * axes pitch it around X, each scaled by its speed and by the frame time capped at MaxDeltaTime.
 * Pitch is kept inside a range: the SetAngleRange bounds when limiteView is on, otherwise -90..90.
 * A frame that would leave the range pins pitch to a bound and applies only the yaw. When input
 * changes the local angles, OnRotateValueChange receives the new angles.
 */
using Autofac;
using SRInputEventSystemLib;
using System;
using SRInputDeviceLib;
using UnityEngine;
using Tomato;

namespace SRRpgCameraControlLib
{
    [RegisterAttribute(typeof(ISRCameraRotate), "Default")]
    class SRCameraRotate : SRCameraActionBase, ISRCameraRotate
    {
        /// <summary>
        /// Result of RoatateAngleLimit: USELESS when the lower bound exceeds the upper one,
        /// otherwise where the predicted pitch falls relative to the range.
        /// </summary>
        private enum EROTATEANGLETYPE
        {
            USELESS = -1,
            HIGH_VALUE = 0,
            IN_RANGE = 1,
            LOW_VALUE = 2
        }

        private bool _firstIn = true;

        protected float _rightAxisSpeed;
        public float rightAxisSpeed
        {
            get
            {
                return _rightAxisSpeed;
            }
            set
            {
                _rightAxisSpeed = value;
            }
        }

        protected float _upAxisSpeed;
        public float upAxisSpeed
        {
            get
            {
                return _upAxisSpeed;
            }
            set
            {
                _upAxisSpeed = value;
            }
        }

        protected float _forwardAxisSpeed;
        public float forwardAxisSpeed
        {
            get
            {
                return _forwardAxisSpeed;
            }
            set
            {
                _forwardAxisSpeed = value;
            }
        }

        private bool _limiteView;
        public bool limiteView
        {
            get
            {
                return _limiteView;
            }
            set
            {
                _limiteView = value;
            }
        }

        /// <summary>
        /// _elevation is passed as the lower pitch bound and _depression as the upper one, and an
        /// overshooting frame is pinned to whichever it crossed.
        /// </summary>
        private float _elevation;
        private float _depression;

        /// <summary>
        /// Each list is read in order and the first axis giving a non-zero value wins, so a later
        /// name only counts while the earlier ones are idle.
        /// </summary>
        protected string[] _rightAxes;
        protected string[] _upAxes;
        protected string[] _forwardAxes;
        private Vector3 preRotateValue;
        private Action<Vector3> _onRotateValueChange = null;

        /// <summary>
        /// 委托在角度变化是回调，提供给需要实时获取角度变化的模块使用（比如头顶的dui图要随着角度走）
        /// </summary>
        public Action<Vector3> OnRotateValueChange
        {
            get
            {
                return _onRotateValueChange;
            }
            set
            {
                _onRotateValueChange = value;
            }
        }
        public void SetAngleRange(float elevation, float depression)
        {
            _elevation = elevation;
            _depression = depression;
        }

        public void SetRightAxisName(params string[] axisNames)
        {
            _rightAxes = axisNames;
        }

        public void SetUpAxisName(params string[] axisNames)
        {
            _upAxes = axisNames;
        }

        public virtual void SetForwardAxis(params string[] axisNames)
        {
            _forwardAxes = axisNames;
        }

        public override void Process()
        {
            if (_cameraRig == null)
            {
                return;
            }

            //在第一次进来时，需要先记录上一次的角度再改变
            if (_firstIn)
            {
                // Seeding from the current angles means the first comparison is made against the
                // real starting pose rather than a zero vector.
                preRotateValue = _cameraRig.localEulerAngles;
                _firstIn = false;
            }
            //开始计算旋转值
            float rotateY = GetRightAxisValue() * _rightAxisSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            // With speed 90, a full axis of 1 and a 0.02 s frame, this gives a 1.8 degree step; a
            // long frame is capped at MaxDeltaTime, so a stall cannot produce one huge turn.
            float rotateX = GetUpAxisValue() * _upAxisSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            // This is taken before any limiting, so it records whether there was input, not
            // whether the rig actually moved.
            bool IscanRotate = rotateY != 0 || rotateX != 0;
            if (_limiteView)
            {
                EROTATEANGLETYPE angletype = RoatateAngleLimit(rotateX, _elevation, _depression, _cameraRig.localEulerAngles.x);
                if (angletype == EROTATEANGLETYPE.IN_RANGE)
                    _cameraRig.Rotate(rotateX, rotateY, 0);
                else
                {
                    // When the bounds are inverted the type is USELESS: neither branch pins the
                    // pitch, and only the yaw below is applied.
                    if (angletype == EROTATEANGLETYPE.HIGH_VALUE)
                        _cameraRig.eulerAngles = new Vector3(_depression, _cameraRig.eulerAngles.y, _cameraRig.eulerAngles.z);
                    else if (angletype == EROTATEANGLETYPE.LOW_VALUE)
                        _cameraRig.eulerAngles = new Vector3(_elevation, _cameraRig.eulerAngles.y, _cameraRig.eulerAngles.z);
                    // Yaw is still applied on a blocked frame, so pitch hitting a bound does not
                    // stop horizontal turning.
                    _cameraRig.Rotate(0, rotateY, 0);
                }
            }
            else
            {
                EROTATEANGLETYPE angletype = RoatateAngleLimit(rotateX, -90, 90, _cameraRig.localEulerAngles.x);
                if (angletype == EROTATEANGLETYPE.IN_RANGE)
                    _cameraRig.Rotate(rotateX, rotateY, 0);
                else
                {
                    if (angletype == EROTATEANGLETYPE.HIGH_VALUE)
                        _cameraRig.eulerAngles = new Vector3(90, _cameraRig.eulerAngles.y, _cameraRig.eulerAngles.z);
                    else if (angletype == EROTATEANGLETYPE.LOW_VALUE)
                        _cameraRig.eulerAngles = new Vector3(-90, _cameraRig.eulerAngles.y, _cameraRig.eulerAngles.z);
                    _cameraRig.Rotate(0, rotateY, 0);
                }
            }
            //只有旋转值发生了变化的时候才发出消息
            if (preRotateValue != _cameraRig.localEulerAngles && IscanRotate)
            {
                // Both conditions must hold. Angles changed without input this frame do not
                // notify, and neither does input that leaves the angles unchanged, such as pitch
                // already pinned at a bound.
                _onRotateValueChange?.Invoke(_cameraRig.localEulerAngles);
            }
            // This is updated on every call, so a change made elsewhere is absorbed here and never
            // reported later.
            preRotateValue = _cameraRig.localEulerAngles;
        }

        protected float GetUpAxisValue()
        {
            float axisValue = 0;
            if (_upAxes == null || _upAxes.Length == 0)
                return axisValue;

            // Returns 0 for a null or empty list, and also when every listed axis reads 0.
            foreach (var axisName in _upAxes)
            {
                axisValue = SREventFacade.axisManager.GetAxis(axisName);
                if (axisValue != 0)
                    break;
            }
            return axisValue;
        }

        protected float GetRightAxisValue()
        {
            float axisValue = 0;
            if (_rightAxes == null || _rightAxes.Length == 0)
                return axisValue;

            foreach (var axisName in _rightAxes)
            {
                axisValue = SREventFacade.axisManager.GetAxis(axisName);
                if (axisValue != 0)
                    break;
            }
            return axisValue;
        }

        protected float GetForwardAxisValue()
        {
            float axisValue = 0;
            if (_forwardAxes == null || _forwardAxes.Length == 0)
                return axisValue;

            foreach (var axisName in _forwardAxes)
            {
                axisValue = SREventFacade.axisManager.GetAxis(axisName);
                if (axisValue != 0)
                    break;
            }
            return axisValue;
        }

        /// <summary>
        /// 角度限制
        /// </summary>
        private EROTATEANGLETYPE RoatateAngleLimit(float rotateValue, float fEle, float fDep, float curValue)
        {
            //最小值和最大值异常
            if (fEle > fDep)
                return EROTATEANGLETYPE.USELESS;

            // Predicts this frame's pitch and folds it into -180..180, because Unity reports local
            // Euler angles as 0..360. For example, 350 plus a step of -5 gives 345, which becomes
            // -15 and can then be compared with a range such as -30..60.
            float eulerAngleWillToBe = curValue + rotateValue;
            // C# % keeps the sign of the left operand, so a negative sum stays negative and is
            // handled by the second branch below.
            eulerAngleWillToBe %= 360;

            if (eulerAngleWillToBe > 180 && eulerAngleWillToBe < 360)
            {
                eulerAngleWillToBe = eulerAngleWillToBe - 360;
            }
            else if (eulerAngleWillToBe < -180 && eulerAngleWillToBe > -360)
            {
                eulerAngleWillToBe = 360 + eulerAngleWillToBe;
            }
            // Without limiteView, a current pitch of 80 plus a step of 15 gives 95, which is above
            // 90, so the result is HIGH_VALUE and Process pins the pitch to 90.
            if (eulerAngleWillToBe >= fEle && eulerAngleWillToBe <= fDep)
                return EROTATEANGLETYPE.IN_RANGE;
            else if (eulerAngleWillToBe < fEle)
                return EROTATEANGLETYPE.LOW_VALUE;
            else
                return EROTATEANGLETYPE.HIGH_VALUE;
        }
    }
}
