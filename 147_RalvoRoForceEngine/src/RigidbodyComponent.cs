/*
 * Declares the abstract rigidbody contract that concrete components fill in. It covers mass,
 * gravity, constraints, the static flag, centre of mass and force and velocity queries, plus two
 * events that subscribers listen on.
 */
using System;
using UnityEngine;

namespace RalvoRo.ForceEngine {
    public abstract class RigidbodyComponent : BasePhysicsComponent
    {
        public abstract float Mass { get; set; }

        public abstract bool EnableGravity { get; set; }

        public abstract RigidbodyConstraints constraints { get; set; }

        public abstract bool IsStatic { get; set; }

        public abstract void SetCenterOfMass(Vector3 cog);
        public abstract void ResetCenterOfMass();
        public abstract Vector3 GetCenterOfMass();

        public abstract Vector3 GetFinalForce();
        public abstract Vector3 GetFinalForceByType(ForceType type);
        public abstract Vector3[] GetForces();
        public abstract Vector3 GetVelocity();

        public event Action<MotionEventData> MotionEvent;
        public event Action<CollisionEventData> CollisionEvent;

        /// <summary>
        /// Builds a CollisionEventData naming this component's forceObject as self and the given
        /// target, then invokes CollisionEvent; with no subscribers the null-conditional call does
        /// nothing.
        /// </summary>
        internal void RaiseCollisionEvent(ForceObject target, string eventType)
        {
            var data = new CollisionEventData()
            {
                ColliderSelf = forceObject,
                CollideTarget = target,
                EventType = eventType,
            };
            CollisionEvent?.Invoke(data);
        }
    }
}
