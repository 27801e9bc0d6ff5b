/*
 * Moves a GameObject through its Rigidbody, turning gravity off and freezing rotation during a
 * move and putting back the saved constraints and gravity on StopMove. Init and BeginMove save
 * those settings; Update zeroes the velocity; every method does nothing when the object has no
 * Rigidbody.
 */
using Autofac;
using UnityEngine;
using SRInputEventSystemLib;

namespace SRInputInteractiveLib
{
    [Register(Singleton = false)]
    internal class RigidbodyMotor : IRigidbodyMotor
    {
        protected Rigidbody rigidbody;
        protected GameObject owner;
        protected RigidbodyConstraints originalRigidbodyConstraints;
        protected bool originalIsUseGravity;

        /// <summary>
        /// Saving here too gives StopMove values to restore even if BeginMove is never called.
        /// </summary>
        public void Init(GameObject pOwner)
        {
            owner = pOwner;
            rigidbody = owner.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                originalRigidbodyConstraints = rigidbody.constraints;
                originalIsUseGravity = rigidbody.useGravity;
            }
        }

        /// <summary>
        /// Takes the body's gravity and constraints as they are when the move starts, for StopMove to put back.
        /// </summary>
        public void BeginMove()
        {
            if (rigidbody != null)
            {
                originalRigidbodyConstraints = rigidbody.constraints;
                originalIsUseGravity = rigidbody.useGravity;
            }
        }

        public void Move(Vector3 pSpeed)
        {
            if (rigidbody != null)
            {
                rigidbody.useGravity = false;
                rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                // Dividing by 50 undoes the scaling in RigidbodySpeedCalculator.Calculate, so an
                // offset passed through both moves the body by that offset.
                rigidbody.MovePosition(owner.transform.position + pSpeed / 50);
                // pSpeed is a copy, so zeroing y leaves the vertical move done but keeps it out of
                // the velocity.
                pSpeed.y = 0;
                rigidbody.velocity = pSpeed;
            }
        }

        /// <summary>
        /// Like Move, does nothing on an object with no Rigidbody.
        /// </summary>
        public void StopMove()
        {
            if (rigidbody == null)
            {
                return;
            }
            rigidbody.velocity = Vector3.zero;
            rigidbody.constraints = originalRigidbodyConstraints;
            rigidbody.useGravity = originalIsUseGravity;
        }

        public void Update()
        {
            if (rigidbody != null)
            {
                rigidbody.velocity = Vector3.zero;
            }
        }
    }
}
