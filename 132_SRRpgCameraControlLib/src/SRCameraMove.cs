/*
 * Moves the camera rig each frame from three sets of input axes. Sideways motion follows the rig's
 * right direction, forward and back motion follows its forward direction flattened onto the
 * ground, and up and down motion follows world up. Each Set*Axis call replaces the list of axis
 * names for one movement, and the matching Get*AxisValue reads those names in order. Process
 * multiplies each axis value by its speed and by the frame time, capped at MaxDeltaTime, and
 * passes the sum to the rig's Move.
 */
using SRInputEventSystemLib;
using SRRpgCameraControlLib;
using Autofac;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(typeof(ISRCameraMove), Key = "Default")]
    class SRCameraMove : SRCameraActionBase, ISRCameraMove
    {
        //! 镜头水平移动速度
        private float _hhMoveSpeed = 0f;
        /// <summary>
        /// All three speeds start at zero, so a movement has no effect until its speed is set.
        /// </summary>
        public float HHMoveSpeed
        {
            get
            {
                return _hhMoveSpeed;
            }
            set
            {
                _hhMoveSpeed = value;
            }
        }
        //! 镜头水平远近移动速度
        private float _hvMoveSpeed;
        public float HVMoveSpeed
        {
            get
            {
                return _hvMoveSpeed;
            }
            set
            {
                _hvMoveSpeed = value;
            }
        }
        //! 镜头垂直远近移动速度
        private float _vMoveSpeed;
        public float VMoveSpeed
        {
            get
            {
                return _vMoveSpeed;
            }
            set
            {
                _vMoveSpeed = value;
            }
        }

        //! 镜头水平移动轴
        private string[] _hhMoveAxes;
        /// <summary>
        /// Copies the names into a new array, so later changes to the caller's array do not reach
        /// this object. Passing no names clears this movement, and the result is always true.
        /// </summary>
        public bool SetHHMoveAxis(params string[] axesName)
        {
            List<string> axesNames = new List<string>();
            foreach(string axeName in axesName)
            {
                axesNames.Add(axeName);
            }
            _hhMoveAxes = axesNames.ToArray();
            return true;
        }
        //! 镜头水平远近移动轴
        private string[] _hvMoveAxes;
        public bool SetHVMoveAxis(params string[] axesName)
        {
            List<string> axesNames = new List<string>();
            foreach (string axeName in axesName)
            {
                axesNames.Add(axeName);
            }
            _hvMoveAxes = axesNames.ToArray();
            return true;
        }
        //! 镜头垂直远近移动轴
        private string[] _vMoveAxes;
        public bool SetVMoveAxis(params string[] axesName)
        {
            List<string> axesNames = new List<string>();
            foreach (string axeName in axesName)
            {
                axesNames.Add(axeName);
            }
            _vMoveAxes = axesNames.ToArray();
            return true;
        }
     
        public override void Process()
        {
            Vector3 moveFwdDir = Vector3.up;

            Vector3 rightDir = Vector3.right;
            // y is dropped without renormalising, so forward speed shrinks as the camera pitches:
            // forward (0,-0.6,0.8) gives (0,0,0.8), which is 80% of full speed.
            Vector3 flatFwdDir = new Vector3(_cameraRig.GetForwardDir().x, 0, _cameraRig.GetForwardDir().z);
            rightDir = _cameraRig.GetRightDir();

            float hhAxisValue = GetHHAxisValue();
            float hvAxisValue = GetHVAxisValue();
            float vAxisValue = GetVAxisValue();

            // Frame time is capped at MaxDeltaTime so a long frame cannot produce a big jump; for
            // example speed 10, axis 1 and 0.016 s give a step of 0.16 units.
            Vector3 lCameraHVMove = flatFwdDir * hvAxisValue * _hvMoveSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            Vector3 lCameraHHMove = rightDir * hhAxisValue * _hhMoveSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            Vector3 lCameraVMove = moveFwdDir * vAxisValue * _vMoveSpeed * (Time.deltaTime > MaxDeltaTime ? MaxDeltaTime : Time.deltaTime);
            Vector3 newMove = lCameraHVMove + lCameraHHMove + lCameraVMove;

            _cameraRig.Move(newMove);
        }
        /// <summary>
        /// Returns the value of the first listed axis that is not zero, so earlier names take
        /// priority; with no names, or with every axis at zero, the result is 0.
        /// </summary>
        protected float GetHHAxisValue()
        {
            float value = 0;
            if (_hhMoveAxes == null || _hhMoveAxes.Length == 0)
            {
                return value;
            }
            foreach (string axeName in _hhMoveAxes)
            {
                value = SREventFacade.axisManager.GetAxis(axeName, 0);
                if (value != 0)
                {
                    break;
                }
            }
            return value;

        }
        /// <summary>
        /// Same first-non-zero rule as GetHHAxisValue, applied to the forward and back axes.
        /// </summary>
        protected float GetHVAxisValue()
        {
            float value = 0;
            if (_hvMoveAxes == null || _hvMoveAxes.Length == 0)
            {
                return value;
            }
            foreach (string axeName in _hvMoveAxes)
            {
                value = SREventFacade.axisManager.GetAxis(axeName, 0);
                if (value != 0)
                {
                    break;
                }
            }
            return value;
        }
        /// <summary>
        /// Same first-non-zero rule, applied to the vertical axes.
        /// </summary>
        protected float GetVAxisValue()
        {
            float value = 0;
            if (_vMoveAxes == null || _vMoveAxes.Length == 0)
            {
                return value;
            }
            foreach (string axeName in _vMoveAxes)
            {
                value = SREventFacade.axisManager.GetAxis(axeName, 0);
                if (value != 0)
                {
                    break;
                }
            }
            return value;
        }
    }
}
