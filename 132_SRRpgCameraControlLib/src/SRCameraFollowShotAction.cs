/*
 * Each Process places the camera at an anchor offset from the target, then aims the rig at
 * FocusPosition. With FrameLockAnchorForward set, the offset turns with the target's axes. Without
 * it, the offset is added in world axes to the target's position. MaxDistance, SmoothTime and
 * LockCameraPositon are stored, but Process does not read them.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(typeof(ISRCameraFollowShotAction) ,"Default")]
    class SRCameraFollowShotAction : SRCameraFollowActionBase ,ISRCameraFollowShotAction
    {
        protected float _maxDistance = 3;
        protected float _distance = 3;
        protected float _smoothTime;
        private bool _lockCameraPosition;

        public float MaxDistance
        {
            get
            {
                return _maxDistance;
            }
            set
            {
                _maxDistance = value;
            }
        }
        public float Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
                // Setting Distance also overwrites MaxDistance.
                _maxDistance = value;
            }
        }
        public bool FrameLockAnchorForward
        {
            get; set;
        }
        public float SmoothTime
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
        public bool LockCameraPositon
        {
            get
            {
                return _lockCameraPosition;
            }
            set
            {
                _lockCameraPosition = value;
            }
        }

        public override void Process()
        {
            if (_cameraRig == null || _followTarget == null || _cameraRig.transform == null)
            {
                return;
            }
            Vector3 position = _cameraRig.camera.transform.position;
            if (FrameLockAnchorForward)
            {
                // A zero offset in this mode leaves the camera where it already is and only
                // updates where it looks.
                if (AnchorOffset.sqrMagnitude > 0)
                {
                    Vector3 foward = _followTarget.GetForwardDir();
                    Vector3 right = _followTarget.GetRightDir();
                    Vector3 up = _followTarget.GetUpDir();

                    Vector3 _offset = right * AnchorOffset.x + AnchorOffset.z * foward + up * AnchorOffset.y;

                    position = _followTarget.transform.position + _offset;
                }
            }
            else
            {
                // Unlike the locked branch, this uses _followTarget.position rather than its
                // transform's position.
                position = _followTarget.position + AnchorOffset;
            }

            if (position != _cameraRig.transform.position)
            {
                _cameraRig.camera.transform.position = position;
            }
            // The rig is re-aimed every frame, even when the position did not change.
            _cameraRig.LookAt(FocusPosition);
            // Draws the line from the camera to the focus point for debugging.
            Debug.DrawLine(_cameraRig.camera.transform.position, FocusPosition, Color.red);
        }
    }
}
