/*
 * Base for camera actions that track an ISRTargetObject. FocusPosition is the point to look at,
 * with its offset read along the target's own right, up and forward axes. CameraPosition is the
 * anchor, with its offset added in world axes.
 */
using UnityEngine;

namespace SRRpgCameraControlLib
{
    public abstract class SRCameraFollowActionBase : SRCameraActionBase
    {

        protected ISRTargetObject _followTarget;

        protected Vector3 _AnchorOffset = Vector3.zero;
        protected Vector3 _FocusOffset = Vector3.zero;

        public Vector3 FocusOffset
        {
            get
            {
                return _FocusOffset;
            }
            set
            {
                _FocusOffset = value;
            }
        }
        public Vector3 AnchorOffset
        {
            get
            {
                return _AnchorOffset;
            }
            set
            {
                _AnchorOffset = value;
            }
        }

        public virtual Vector3 FocusPosition
        {
            get
            {
                // _followTarget must be set before this is read. When it has no transform, the
                // offset alone is returned as a world position.
                Transform target = _followTarget.transform;
                if (target == null)
                {
                    return _FocusOffset;
                }
                Vector3 foward = _followTarget.GetForwardDir();
                Vector3 right = _followTarget.GetRightDir();
                Vector3 up = _followTarget.GetUpDir();

                // Example: with the offset (0,2,-3), the focus is 2 units along the target's up
                // axis and 3 units against its forward axis, wherever the target faces.
                Vector3 _offset = right * _FocusOffset.x + _FocusOffset.z * foward + up * _FocusOffset.y;
                return target.position + _offset;
            }
        }

        public virtual Vector3 CameraPosition
        {
            get
            {
                Transform anchor = _followTarget.transform;
                if (anchor == null)
                {
                    return AnchorOffset;
                }
                // The offset is added in world axes, so it does not turn with the target.
                return anchor.position + AnchorOffset;
            }
        }

        public virtual void SetFollowTarget(ISRTargetObject target)
        {
            _followTarget = target;
        }
    }
}
