/*
 * Moves a tray as rope length changes around a pulley. The rope is tracked as the distance from
 * the handle to a tangent point held in another transform's local space. MoveDistanceDelta reports
 * how much that distance changed since it was last measured. Move turns a length change into a
 * displacement shared across the supporting lines. SetTanPoint must be called, with
 * HandleTransform already set, before these are used.
 */
using System;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class Tray : ITray, IMove
    {
        Transform handleTransform;

        public float TotalMass
        {
            get
            {
                return _totalmass;
            }
            set
            {
                _totalmass = value;
            }
        }

        public Transform HandleTransform
        {
            get { return handleTransform; }
            set
            {
                handleTransform = value;
            }
        }

        float _totalmass = 20f;

        public MoveOrRotateAxis MoveAxis
        {
            get;
            set;
        } = MoveOrRotateAxis.Y_Axis;

        public Transform MoveTransform
        {
            get; set;
        }

        public IPulley ConnectPulley
        {
            get; set;
        }

        /// <summary>
        /// Unit vector from the handle towards the tangent point in world space; requires
        /// SetTanPoint.
        /// </summary>
        public Vector3 LatestDirection()
        {
            return Vector3.Normalize(_baseTransform.TransformPoint(_tanPoint) - handleTransform.position);
        }

        /// <summary>
        /// The displacement is distanceDelta divided by the line count, so 0.4 over 2 lines moves
        /// 0.2. A near-zero delta, fewer than one line or a missing MoveTransform does nothing.
        /// </summary>
        public void Move(float distanceDelta, int effectiveLineNumber)
        {
            if (Mathf.Approximately(distanceDelta, 0) || effectiveLineNumber < 1 || MoveTransform == null)
            {
                return;
            }

            Vector3 direction;
            switch (MoveAxis)
            {
                case MoveOrRotateAxis.X_Axis:
                    direction = Vector3.right;
                    break;
                case MoveOrRotateAxis.Y_Axis:
                    direction = Vector3.up;
                    break;
                case MoveOrRotateAxis.Z_Axis:
                    direction = Vector3.forward;
                    break;
                case MoveOrRotateAxis.Free_Axis:
                    direction = LatestDirection();
                    break;
                default:
                    direction = Vector3.up;
                    break;
            }

            MoveTransform.position += direction * (distanceDelta / effectiveLineNumber);
        }

        /// <summary>
        /// Reading this stores the new distance as the baseline, so a second read with nothing
        /// moved returns 0. It returns 0 without updating when the pulley or handle is missing.
        /// </summary>
        public float MoveDistanceDelta
        {
            get
            {
                if (ConnectPulley == null || handleTransform == null) return 0;
                Vector3 newCenter = _baseTransform.TransformPoint(_tanPoint);
                float newDist = Vector3.Distance(newCenter, handleTransform.position);
                float ret = newDist - lastDistance;
                lastDistance = newDist;
                return ret;
            }
        }

        private Transform _baseTransform;
        private Vector3 _tanPoint;
        private float lastDistance;

        public void SetTanPoint(Transform trans, Vector3 point)
        {
            _baseTransform = trans;
            _tanPoint = point;
            var p = _baseTransform.TransformPoint(_tanPoint);
            lastDistance = Vector3.Distance(p, handleTransform.position);
        }

        /// <summary>
        /// Resets the baseline without reporting a change; does nothing until SetTanPoint has
        /// assigned a base transform.
        /// </summary>
        public void UpdateLastDis()
        {
            if (_baseTransform)
            {
                var p = _baseTransform.TransformPoint(_tanPoint);
                lastDistance = Vector3.Distance(p, handleTransform.position);
            }
        }
    }
}
