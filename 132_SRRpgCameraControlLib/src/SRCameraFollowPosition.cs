/*
 * Moves the camera rig toward a followed target each time Process runs: the first call puts the
 * rig on the target point at once, and each later call blends from the rig transform's position
 * toward that point by a fraction set by smoothTime. Process does nothing until SetFollowTarget
 * has supplied a target.
 */
using Autofac;
using SRInputEventSystemLib;
using SRInputDeviceLib;
using UnityEngine;
using Tomato;


namespace SRRpgCameraControlLib
{
    [RegisterAttribute(typeof(ISRCameraFollowPosition), "Default")]
    class SRCameraFollowPosition : SRCameraActionBase, ISRCameraFollowPosition
    {
        private bool _firstIn = true;
        protected ISRTargetObject _followTarget = null;
        protected float _curRotateValue = 0;
        protected float _smoothTime;
        public float smoothTime
        {
            get
            {
                return _smoothTime;
            }
            set
            {
                _smoothTime = value;
            }
        }

        /// <summary>
        /// 设置相机跟随的物体
        /// </summary>
        /// <param name="target"></param>
        public void SetFollowTarget(ISRTargetObject target)
        {
            _followTarget = target;
        }
        public override void Process()
        {
            if (_cameraRig == null || _followTarget == null || _cameraRig.transform == null)
                return;

            float deltaTick = 0.0f;
            // Target point is the followed object's position offset by the rig's theoryPosition, which in third person
            // is the slider's offset instead (the rig's root stays on its centre).
            var targetPos = _followTarget.position + (_cameraRig.cameraType == SRECameraType.ThirdPerson ? Vector3.zero : _cameraRig.theoryPosition);
            // Only the first call snaps, and deltaTick stays 0 on it, so the Lerp below returns
            // the position just written.
            if (_firstIn)
            {
                _cameraRig.transform.position = targetPos;
                _firstIn = false;
            }
            else
            {
                if (_smoothTime == 0)
                {
                    deltaTick = 1;
                }
                else
                {
                    // Vector3.Lerp clamps t to 0..1. With smoothTime 0.2 and deltaTime 0.02 the
                    // rig covers 10% of the remaining gap per frame, and any frame longer than
                    // smoothTime snaps it to the target.
                    deltaTick = Time.deltaTime / _smoothTime;
                }
            }

            _cameraRig.position = Vector3.Lerp(_cameraRig.transform.position, targetPos, deltaTick);
        }
    }
}
