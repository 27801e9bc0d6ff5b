/*
 * Pulls the camera in toward the rig's pivot when geometry blocks the view between them. Each
 * Process call casts five rays from the pivot toward the camera, offset to the center and four
 * corners of the near clip plane. If any ray hits, it sets the camera's local z to minus the
 * nearest hit distance and marks the rig restricted. _preDistance holds the unblocked distance
 * while restricted, so the rays keep probing the full original length. When no ray hits,
 * _preDistance is cleared and the restriction lifted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(typeof(ISRCameraObstacleAvoid), Key = "Default")]
    class SRCameraObstacleAvoid : SRCameraActionBase, ISRCameraObstacleAvoid
    {
        protected Action _onObstacle;
        protected Ray _ray;
        protected GameObject _targetObject;
        protected Vector3? _targetPosition;
        /// <summary>
        /// Layer mask used by every ray; the default of 1 selects only layer 0.
        /// </summary>
        protected int _layerMask = 1;
        public int layerMask 
        { 
            get 
            { 
                return _layerMask; 
            } 
            set 
            { 
                _layerMask = value; 
            } 
        }

        /// <summary>
        /// Pivot-to-camera distance recorded before the camera was pulled in; null while nothing
        /// blocks the view.
        /// </summary>
        private System.Nullable<float> _preDistance = null;

        public override void Process()
        { 
            if (_cameraRig == null || _cameraRig.camera == null)
            {
                return;
            }

            Vector3 direction = Vector3.zero;
            float distance = 0;
            // While unrestricted, the current camera distance becomes the probe length. Once
            // restricted, the stored value is used instead, so the camera being closer does not
            // shorten the rays.
            if (!_cameraRig.restricted && _preDistance == null)
            {
                _preDistance = Mathf.Abs(Vector3.Distance(_cameraRig.position, _cameraRig.camera.transform.position));
            }
            
            if(_preDistance == null)
            {
                distance = Mathf.Abs(Vector3.Distance(_cameraRig.position, _cameraRig.camera.transform.position));
            }
            else
            {
                distance = (float)_preDistance;
            }
            // Rays run from the pivot toward the camera: pivot (0,1,0) and camera (0,1,-4) give
            // direction (0,0,-1) and distance 4.
            direction = (_cameraRig.camera.transform.position - _cameraRig.position).normalized;
            _ray = new Ray(_cameraRig.position + _cameraRig.camera.nearClipPlane * direction, direction);

            SetUpClippingPlanes(direction, _cameraRig.camera);

            // Hits from the previous call are cleared so only this frame's rays decide the result.
            closestRaycastHits.Clear();
            ImprovedRaycastAll((_cameraRig.position + shiftCenter), direction, distance, _layerMask, ref closestRaycastHits);
            ImprovedRaycastAll((_cameraRig.position + shiftUpperLeft), direction, distance, _layerMask, ref closestRaycastHits);
            ImprovedRaycastAll((_cameraRig.position + shiftUpperRight), direction, distance, _layerMask, ref closestRaycastHits);
            ImprovedRaycastAll((_cameraRig.position + shiftLowerLeft), direction, distance, _layerMask, ref closestRaycastHits);
            ImprovedRaycastAll((_cameraRig.position + shiftLowerRight), direction, distance, _layerMask, ref closestRaycastHits);

            DrawLine(direction, distance);

            // Distance is measured from the pivot itself, not from the offset ray start, and the
            // smallest distance wins.
            if (closestRaycastHits.Count > 0)
			{
                _closestHitPoint = closestRaycastHits[0].point;
				_closestDistance = (_cameraRig.position - _closestHitPoint).magnitude;
                foreach (RaycastHit hit in closestRaycastHits)
                {
                    if((_cameraRig.position - hit.point).magnitude < _closestDistance)
                    {
                        _closestDistance = (_cameraRig.position - hit.point).magnitude;
                        _closestHitPoint = hit.point;
                    }
                }
                
				// Keeps x and y and puts the camera exactly that distance behind the pivot along
				// local z.
				_cameraRig.cameraLocalPosition = new Vector3(_cameraRig.cameraLocalPosition.x,
				                                             _cameraRig.cameraLocalPosition.y,
				                                             -_closestDistance);
				// The probe length is stored only on the first blocked frame, so later blocked
				// frames keep the unblocked distance.
				if(!_cameraRig.restricted)
                {
                    _preDistance = distance;
				    _cameraRig.restricted = true;
                }
            }
            else
            {
                // Clearing lets the next Process call re-measure the distance from wherever the
                // camera now is.
                _preDistance = null;
				_cameraRig.restricted = false;
            }
        }
        /// <summary>
        /// Adds at most one hit per ray, the first collider found within distance that passes
        /// _layerMask.
        /// </summary>
        private void ImprovedRaycastAll(Vector3 start, Vector3 direction, float distance, int layerMask, ref System.Collections.Generic.List<RaycastHit> closestRaycastHits)
        {
            _ray = new Ray(start, direction);
            RaycastHit hit;
            if (Physics.Raycast(_ray, out hit, distance, _layerMask))
            {
                closestRaycastHits.Add(hit);
            }
        }
        /// <summary>
        /// Computes the five ray offsets from the near plane's half size: fov 60°, near 0.3 and
        /// aspect 16:9 give half height 0.3·tan 30° ≈ 0.173 and half width ≈ 0.308. Each offset
        /// also moves nearClipPlane along the ray direction.
        /// </summary>
        private void SetUpClippingPlanes(Vector3 direction, Camera usedCamera)
        {
            // fov 角度转化为弧度
            float angleOfView = usedCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;

            _halfHeight = usedCamera.nearClipPlane * Mathf.Tan(angleOfView);
            _halfWidth = _halfHeight * usedCamera.aspect;

            direction.Normalize();
            Vector3 camRight = usedCamera.transform.right;
            // Up is rebuilt perpendicular to both the ray and the camera's right, so the corners
            // lie on a plane across the ray.
            Vector3 camUp = Vector3.Cross(direction, camRight);
            camUp.Normalize();

            float dist = usedCamera.nearClipPlane;
            shiftCenter = Vector3.zero;
            shiftCenter += direction * dist;

            shiftUpperLeft = -camRight * _halfWidth;
            shiftUpperLeft += camUp * _halfHeight;
            shiftUpperLeft += direction * dist;

            shiftUpperRight = camRight * (_halfWidth);
            shiftUpperRight += camUp * (_halfHeight);
            shiftUpperRight += direction * dist;

            shiftLowerLeft = -camRight * (_halfWidth);
            shiftLowerLeft -= camUp * (_halfHeight);
            shiftLowerLeft += direction * dist;

            shiftLowerRight = camRight * (_halfWidth);
            shiftLowerRight -= camUp * (_halfHeight);
            shiftLowerRight += direction * dist;
        }

        /// <summary>
        /// Draws the five probe rays in the Scene view for debugging; they have no effect on the
        /// camera.
        /// </summary>
        private void DrawLine(Vector3 dir, float distance)
        {
            Debug.DrawLine(_cameraRig.position + shiftCenter, _cameraRig.position + shiftCenter + dir * distance, Color.red);
            Debug.DrawLine(_cameraRig.position + shiftUpperLeft, _cameraRig.position + shiftUpperLeft + dir * distance, Color.red);
            Debug.DrawLine(_cameraRig.position + shiftUpperRight, _cameraRig.position + shiftUpperRight + dir * distance, Color.red);
            Debug.DrawLine(_cameraRig.position + shiftLowerLeft, _cameraRig.position + shiftLowerLeft + dir * distance, Color.red);
            Debug.DrawLine(_cameraRig.position + shiftLowerRight, _cameraRig.position + shiftLowerRight + dir * distance, Color.red);
        }

         List<RaycastHit> closestRaycastHits = new List<RaycastHit>();
         private Vector3 shiftCenter;
         private Vector3 shiftUpperLeft;
         private Vector3 shiftUpperRight;
         private Vector3 shiftLowerLeft;
         private Vector3 shiftLowerRight;
         private float _halfWidth;
         private float _halfHeight;

		 private Vector3 _closestHitPoint;
		 private float _closestDistance;
    }
}
