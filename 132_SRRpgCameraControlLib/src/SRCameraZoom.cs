/*
 * Changes camera distance from a zoom axis each time Process runs. Input held in one direction
 * builds a running sum that raises the speed. The resulting step becomes a velocity that keeps
 * going after input stops and decays by rub per second. In third person the velocity moves the
 * camera's local z, bounded by SetZoomRange when limiteDistance is on and the rig is not
 * restricted. For other camera types it moves the rig along its forward direction.
 */
using Autofac;
using SRInputEventSystemLib;
using SRInputDeviceLib;
using UnityEngine;
using Tomato;

namespace SRRpgCameraControlLib
{
    [RegisterAttribute(typeof(ISRCameraZoom), "Default")]
    class SRCameraZoom : SRCameraActionBase, ISRCameraZoom
    {
        protected bool _limiteDistance;
        protected float _speed;
        protected float _curZoomSpeed;
        protected float _rub;
        protected float _acceleration;

        public float ZoomAcceleratedSpeed { get; set; } = 1;

        protected float _maxZoomDistance = 150;
        protected float  _minZoomDistance ;
        protected string[] _zoomAxes;

        public float speed { get { return _speed; } set { _speed = value; } }
        /// <summary>
        /// Negative friction is stored as 0. With 0 the velocity never decays, so the camera keeps
        /// moving at its last step until new input arrives.
        /// </summary>
        public float rub { get { return _rub; } set { if (value < 0) { _rub = 0; } else { _rub = value; } } }
        public bool limiteDistance { get { return _limiteDistance; } set { _limiteDistance = value; } }

        float _zoomValue;

        float _curSpeed;

        /// <summary>
        /// Signed sum of the input over the frames it has been held in one direction; it resets
        /// when the input stops or after a reversal.
        /// </summary>
        private float _zoomAxisValueSum;
        private float _previousZoomAxisValue;
        public override void Process()
        {
            if (_cameraRig == null)
                return;

            float zoomAxisValue = GetZoomAxisValue(false);
            if (zoomAxisValue == 0)
            {
                _zoomAxisValueSum = 0;
            }
            else if (_previousZoomAxisValue >= 0 && _zoomAxisValueSum >= 0)
            {
                _zoomAxisValueSum += zoomAxisValue;
            }
            else if (_previousZoomAxisValue <= 0 && _zoomAxisValueSum <= 0)
            {
                _zoomAxisValueSum += zoomAxisValue;
            }
            else
            {
                // A reversal is caught one frame late. Previous 1, sum 2 and input -1 give a sum
                // of 1, and only the next frame, with previous -1 and sum 1, reaches this reset.
                _zoomAxisValueSum = 0;
            }
            _previousZoomAxisValue = zoomAxisValue;
            // With speed 10, ZoomAcceleratedSpeed 1 and a sum of 3 this gives 10 + 30 = 40; the
            // absolute value keeps a negative sum from lowering the speed.
            _curSpeed = speed + Mathf.Abs((speed * ZoomAcceleratedSpeed * _zoomAxisValueSum));

            _zoomValue = zoomAxisValue * _curSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            if (_cameraRig.cameraType == SRECameraType.ThirdPerson)
            {
                if (_limiteDistance)
                {
                    if (!_cameraRig.restricted)
                    {
                        // Pulls an offset already outside [-max, -min] back inside while keeping
                        // its x and y.
                        if (_cameraRig.cameraLocalPosition.z < -_maxZoomDistance)
                        {
                            _cameraRig.cameraLocalPosition = new Vector3(_cameraRig.cameraLocalPosition.x, _cameraRig.cameraLocalPosition.y, -_maxZoomDistance);
                        }
                        else if (_cameraRig.cameraLocalPosition.z > -_minZoomDistance)
                        {
                            _cameraRig.cameraLocalPosition = new Vector3(_cameraRig.cameraLocalPosition.x, _cameraRig.cameraLocalPosition.y, -_minZoomDistance);
                        }
                    }


                    if (_zoomValue != 0)
                    {
                        // Only non-zero input replaces the velocity, so between inputs the
                        // previous value carries over and the zoom coasts.
                        _curZoomSpeed = _zoomValue;
                    }
                    if (_curZoomSpeed > 0)
                    {
                        // The velocity decays toward 0 without crossing it. For example, 0.8 with
                        // rub 2 at 0.02 s becomes 0.76 and reaches 0 after 20 frames.
                        _curZoomSpeed = Mathf.Clamp(_curZoomSpeed - _rub * Time.deltaTime, 0, float.MaxValue);
                    }
                    else if (_curZoomSpeed < 0)
                    {
                        _curZoomSpeed = Mathf.Clamp(_curZoomSpeed + _rub * Time.deltaTime, float.MinValue, 0);
                    }

                    // Distances are stored positive and the camera sits on negative z, so a
                    // positive velocity moves it toward zero and closer to the rig origin.
                    var newZ = _cameraRig.cameraLocalPosition.z + _curZoomSpeed;
                    if (!_cameraRig.restricted)
                    {
                        // With the default range 0..150, z stays within -150..0. While the rig is
                        // restricted nothing is written, though the velocity still decays.
                        newZ = Mathf.Clamp(newZ, -_maxZoomDistance, -_minZoomDistance);
                        _cameraRig.cameraLocalPosition = new Vector3(0, 0, newZ);
                    }
                }
                else
                {
                    if (_zoomValue != 0)
                    {
                        _curZoomSpeed = _zoomValue;
                    }
                    if (_curZoomSpeed > 0)
                    {
                        _curZoomSpeed = Mathf.Clamp(_curZoomSpeed - _rub * Time.deltaTime, 0, float.MaxValue);
                    }
                    else if (_curZoomSpeed < 0)
                    {
                        _curZoomSpeed = Mathf.Clamp(_curZoomSpeed + _rub * Time.deltaTime, float.MinValue, 0);
                    }

                    var newZ = _cameraRig.cameraLocalPosition.z + _curZoomSpeed;
                    // Without a limit, z is unbounded and can pass zero into positive values; x
                    // and y are reset to 0 as in the limited case.
                    _cameraRig.cameraLocalPosition = Vector3.forward * newZ;
                }
            }
            else
            {
                if (_zoomValue != 0)
                {
                    _curZoomSpeed = _zoomValue;
                }
                if (_curZoomSpeed > 0)
                {
                    _curZoomSpeed = Mathf.Clamp(_curZoomSpeed - _rub * Time.deltaTime, 0, float.MaxValue);
                }
                else if (_curZoomSpeed < 0)
                {
                    _curZoomSpeed = Mathf.Clamp(_curZoomSpeed + _rub * Time.deltaTime, float.MinValue, 0);
                }

                // The velocity is applied each frame along the rig's forward direction instead of
                // changing the camera offset.
                Vector3 rig_fw = _cameraRig.GetForwardDir();
                var newpos = rig_fw * _curZoomSpeed;
                _cameraRig.Move(newpos);
            }
        }

        public void SetZoomAxis(params string[] axisNames)
        {
            _zoomAxes = axisNames;
        }

        /// <summary>
        /// Negative bounds are raised to 0, so z can never be clamped above 0.
        /// </summary>
        public void SetZoomRange(float minValue, float maxValue)
        {
            if (minValue < 0)
                minValue = 0;
            if (maxValue < 0)
                maxValue = 0;

            _minZoomDistance = minValue;
            _maxZoomDistance = maxValue;
        }

        protected float GetZoomAxisValue(bool isAdd = false)
        {
            float axisValue = 0;
            if (_zoomAxes == null || _zoomAxes.Length == 0)
                return axisValue;

            // Process always passes false, which takes the first non-zero axis; true sums every
            // listed axis instead.
            if (isAdd)
            {
                foreach (var axisName in _zoomAxes)
                    axisValue += SREventFacade.axisManager.GetAxis(axisName);
            }
            else
            {
                foreach (var axisName in _zoomAxes)
                {
                    axisValue = SREventFacade.axisManager.GetAxis(axisName);
                    if (axisValue != 0)
                        break;
                }
            }

            return axisValue;

        }
    }
}
