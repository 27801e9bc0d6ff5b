using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// Receives Unity's collision messages for a mechanic object.
    /// </summary>
    internal interface ICollisionEvent
    {
        void OnCollisionEnter(MechanicObject colForceObject, UnityEngine.Collision collision);
        void OnCollisionExit(MechanicObject colForceObject, UnityEngine.Collision collision);
    }

    /// <summary>
    /// One collision queued by MechanicEngine.AddCollision until the next step.
    /// </summary>
    internal class MechanicCollision
    {
        public MechanicObject obj1;
        public MechanicObject obj2;
        public Vector3 collisionNormal;
    }

    /// <summary>
    /// Component added to every mechanic object's scene object: it holds the Rigidbody and passes
    /// Unity's collision messages, with the mechanic object hit, to the collider's event.
    /// </summary>
    internal class UnityPhysicHelper : MonoBehaviour
    {
        public MechanicObject Owner { get; set; }
        public Rigidbody UnityRigidbody { get; private set; }
        public ICollisionEvent CollisionEvent { get; set; }

        public void InitRigidbody()
        {
            UnityRigidbody = GetComponent<Rigidbody>();
            if (UnityRigidbody == null)
            {
                UnityRigidbody = gameObject.AddComponent<Rigidbody>();
            }
        }

        private void OnCollisionEnter(UnityEngine.Collision collision)
        {
            MechanicObject other = CollisionEvent == null ? null : MechanicEngine.GetInstance().GetObject(collision.gameObject);
            if (other != null)
            {
                CollisionEvent.OnCollisionEnter(other, collision);
            }
        }

        private void OnCollisionExit(UnityEngine.Collision collision)
        {
            MechanicObject other = CollisionEvent == null ? null : MechanicEngine.GetInstance().GetObject(collision.gameObject);
            if (other != null)
            {
                CollisionEvent.OnCollisionExit(other, collision);
            }
        }
    }

    /// <summary>
    /// Passes a pendulum ball's collision to PengzhuangPendulum.collisionEnter.
    /// </summary>
    internal class PengzhuangPendulumCollisionEvent : ICollisionEvent
    {
        private MechanicObject Owner;

        internal PengzhuangPendulumCollisionEvent(MechanicObject owner)
        {
            Owner = owner;
        }

        public void OnCollisionEnter(MechanicObject colForceObject, UnityEngine.Collision collision)
        {
            Owner.GetComponent<PengzhuangPendulum>().collisionEnter(colForceObject, collision);
        }

        public void OnCollisionExit(MechanicObject colForceObject, UnityEngine.Collision collision)
        {
        }
    }
}
