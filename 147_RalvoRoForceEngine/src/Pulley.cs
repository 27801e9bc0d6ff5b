/*
 * Models rope motion in Unity between a pulled handle and pulleys. Handle measures how far its
 * transform has moved from a tangency point since the last read and moves another transform by a
 * share of that distance. Pulley reads its radius, center and mass from its own collider and
 * rigidbody, and spins by the angle that a given rope length wraps. Handle needs SetTanPoint
 * before MoveDistanceDelta or LatestDirection is read, and each read of MoveDistanceDelta consumes
 * the change since the previous baseline.
 */
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class Handle : IHandle
    {
        public Transform HandleTransform
        {
            get => handleTransform;
            set => handleTransform = value;
        }

        public Transform MoveTransform { get; set; }

        public IPulley ConnectPulley { get; set; }

        /// <summary>
        /// Unit vector from the handle toward the connected pulley's left tangency point, or zero
        /// when either end is not set.
        /// </summary>
        public Vector3 PullDirection
        {
            get
            {
                if (ConnectPulley == null || handleTransform == null)
                {
                    return Vector3.zero;
                }

                return (ConnectPulley.LeftTangencyPoint - handleTransform.position).normalized;
            }
        }
        
        public MoveOrRotateAxis MoveAxis { get; set; } = MoveOrRotateAxis.Y_Axis;
        
        private Transform handleTransform;

        private float lastDistance = 0;

        private Transform _baseTransform;

        private Vector3 _tanPoint;


        /// <summary>
        /// Reading this has a side effect: it stores the current distance as the new baseline. If
        /// the baseline is 2 and the distance is now 2.5, it returns 0.5, and a second read with no
        /// further motion returns 0. The distance is measured to the point given to SetTanPoint,
        /// not to ConnectPulley, so SetTanPoint must have run first.
        /// </summary>
        public float MoveDistanceDelta
        {
            get
            {
                if (ConnectPulley == null || handleTransform == null)
                {
                    return 0f; 
                }
                float currentDistance = Vector3.Distance(_baseTransform.TransformPoint(_tanPoint), handleTransform.position);
                float distanceDelta = currentDistance - lastDistance;

                lastDistance = currentDistance;
                return distanceDelta;
            }
        }

        /// <summary>
        /// The point is kept in trans's local space, so it follows trans as trans moves. The
        /// baseline is reset here so that the next delta counts only motion after this call.
        /// handleTransform must already be assigned.
        /// </summary>
        public void SetTanPoint(Transform trans, Vector3 point)
        {
            _baseTransform = trans;
            _tanPoint = point;
            var tanPoint = _baseTransform.TransformPoint(_tanPoint);
            lastDistance = Vector3.Distance(tanPoint, handleTransform.position);
        }

        /// <summary>
        /// Resets the baseline to the current distance without reporting a delta; does nothing
        /// until SetTanPoint has supplied a base transform.
        /// </summary>
        public void UpdateLastDis()
        {
            if (_baseTransform)
            {
                var tanPoint = _baseTransform.TransformPoint(_tanPoint);
                lastDistance = Vector3.Distance(tanPoint, handleTransform.position);
            }
        }

        /// <summary>
        /// World direction from the handle to the tangency point at this moment, used by Free_Axis
        /// moves.
        /// </summary>
        public Vector3 LatestDirection()
        {
            return Vector3.Normalize(_baseTransform.TransformPoint(_tanPoint) - handleTransform.position);
        }

        /// <summary>
        /// Moves by an equal share of the rope length per effective line: 0.6 over 3 lines moves
        /// 0.2.
        /// </summary>
        public void Move(float distanceDelta, int effectiveLineNumber)
        {
            // Returns early on a near-zero delta or a missing transform; a line count below 1 also
            // returns, which keeps the division from running with zero.
            if (Mathf.Approximately(distanceDelta, 0f) || effectiveLineNumber < 1 || MoveTransform == null)
            {
                return;
            }

            // X, Y and Z use world axes here; an axis value not listed in the switch keeps world
            // up.
            Vector3 moveDirect = Vector3.up;
            
            switch (MoveAxis)
            {
                case MoveOrRotateAxis.X_Axis:
                    moveDirect = Vector3.right;
                    break;
                case MoveOrRotateAxis.Y_Axis:
                    moveDirect = Vector3.up;
                    break;
                case MoveOrRotateAxis.Z_Axis:
                    moveDirect = Vector3.forward;
                    break;
                case MoveOrRotateAxis.Free_Axis:
                    moveDirect = LatestDirection();
                    break;
            }
            
            MoveTransform.position += moveDirect * (distanceDelta / effectiveLineNumber);
        }
    }

    public class Pulley : IPulley
    {
        /// <summary>
        /// Cached by the PulleyTransform setter; a CapsuleCollider is taken first and a
        /// SphereCollider only if there is no capsule.
        /// </summary>
        private Collider collider;

        private Rigidbody rigidbody;

        private Transform pulleyTransform;

        public string Id
        {
            get; private set;
        }

        public Vector3 CenterPoint
        {
            get
            {
                if (collider == null)
                {
                    return Vector3.zero;
                }

                // The collider's center is local, so it is transformed to world space; any other
                // collider type yields zero.
                if (collider is CapsuleCollider)
                {
                    return pulleyTransform.TransformPoint((collider as CapsuleCollider).center);
                }
                else if (collider is SphereCollider)
                {
                    return pulleyTransform.TransformPoint((collider as SphereCollider).center);
                }
                return Vector3.zero;
            }
        }

        /// <summary>
        /// This is the collider's own radius value, not scaled by the transform, while the tangency
        /// points below do get the transform's scale.
        /// </summary>
        public float Radius
        {
            get
            {
                if (collider == null)
                {
                    return 0f;
                }

                if (collider is CapsuleCollider)
                {
                    return (collider as CapsuleCollider).radius;
                }
                else if (collider is SphereCollider)
                {
                    return (collider as SphereCollider).radius;
                }
                return 0f;
            }
        }

        public float Mass => rigidbody == null ? 0f : rigidbody.mass;

        public Vector3 LeftTangencyPoint
        {
            get
            {
                if (pulleyTransform == null)
                {
                    return Vector3.zero;
                }
                // Point at one radius along local -X, in world space; RightTangencyPoint mirrors
                // it on +X.
                return pulleyTransform.TransformPoint(Vector3.left * Radius);
            }
        }

        public Vector3 RightTangencyPoint
        {
            get
            {
                if (pulleyTransform == null)
                {
                    return Vector3.zero;
                }
                return pulleyTransform.TransformPoint(Vector3.right * Radius);
            }
        }

        public Transform PulleyTransform
        {
            get => pulleyTransform;
            // Assigning refreshes the cached collider and rigidbody, clearing them first so a new
            // transform without those components reads as missing.
            set
            {
                pulleyTransform = value;

                collider = null;
                rigidbody = null;

                if (pulleyTransform != null)
                {
                    rigidbody = pulleyTransform.GetComponent<Rigidbody>();
                    collider = pulleyTransform.GetComponent<CapsuleCollider>();
                    if (collider == null)
                    {
                        collider = pulleyTransform.GetComponent<SphereCollider>();
                    }
                }
            }
        }

        public MoveOrRotateAxis RotateAxis { get; set; }

        public Pulley(string id, Transform pulleyTransform, MoveOrRotateAxis rotateAxis)
        {
            Id = id;
            // Assigned through the property so the collider and rigidbody caches are filled.
            PulleyTransform = pulleyTransform;
            RotateAxis = rotateAxis;
        }

        public void Rotate(float distanceDelta)
        {
            if (PulleyTransform == null)
            {
                return;
            }

            // Converts rope length to an arc angle as length over radius in radians, then to
            // degrees: 0.1 over radius 0.05 is 2 rad, about 114.6°. A radius of zero or less
            // leaves the pulley unturned.
            float pulleyRadius = Radius;
            if (pulleyRadius > 0)
            {
                float angle = distanceDelta / pulleyRadius * Mathf.Rad2Deg;

                switch (RotateAxis)
                {
                    case MoveOrRotateAxis.X_Axis:
                        PulleyTransform.Rotate(new Vector3(angle, 0, 0), Space.Self);
                        break;
                    case MoveOrRotateAxis.Y_Axis:
                        PulleyTransform.Rotate(new Vector3(0, angle, 0), Space.Self);
                        break;
                    case MoveOrRotateAxis.Z_Axis:
                        PulleyTransform.Rotate(new Vector3(0, 0, angle), Space.Self);
                        break;
                    // Free_Axis and any other value turn about local Y.
                    default:
                        PulleyTransform.Rotate(new Vector3(0, angle, 0), Space.Self);
                        break;
                }
            }
        }
    }
}
