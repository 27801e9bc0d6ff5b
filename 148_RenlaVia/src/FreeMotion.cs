/*
 * Motion driven by the owner's net force, integrated once per Update after StartMotion. Velocity
 * is kept here, position is read from and written to the owner's transform, and StopMotion halts
 * updates while keeping the velocity.
 */
using UnityEngine;

namespace RenlaVia
{
	public class FreeMotion : ForceMotion
	{
        /// <summary>
        /// Stays false until StartMotion is called, so Update does nothing before then.
        /// </summary>
        bool enabled = false;
        Vector3 velocity = Vector3.zero;
        public override Vector3 GetAcceleration()
		{
			Vector3 finalForce = Owner.GetForceAnalysis().GetFinalForce();
            Debug.Log(">>> " + finalForce);

            return CalculateLineAcceleration(finalForce);
		}

		public override Vector3 GetPosition()
		{
			return Owner.GetPosition();
		}

        public override Vector3 GetVelocity()
        {
            return this.velocity;
        }

        internal override void SetAcceleration(Vector3 acceleration)
		{
		}

		internal override void SetPosition(Vector3 position)
		{
			Owner.UnityObject.transform.position = position;
		}

		internal override void SetVelocity(Vector3 velocity)
		{
			this.velocity = velocity;
		}

        public void StartMotion()
        {
            this.enabled = true;
        }

        internal override void StopMotion()
        {
            this.enabled = false;
        }

        internal override void Update(float dt)
        {
            if (enabled == false)
            {
                return;
            }

            // Example: an acceleration of (0,-9.8,0) becomes -0.098, and with dt 0.02 the velocity
            // changes by -0.00196.
            Vector3 acceleration = GetAcceleration() * 0.01f;  //为了使所有物体同步加速系数为0.01f
            // Velocity is updated first and the displacement uses the new velocity (semi-implicit
            // Euler).
            this.velocity = this.velocity + acceleration * dt;
            Vector3 moveDistance = this.velocity * dt;
            // Children receive the same world-space displacement, so they move rigidly with the
            // owner.
            foreach (var item in Owner.GetChildren())
            {
                item.UnityObject.transform.Translate(moveDistance, Space.World);
            }
			Owner.UnityObject.transform.Translate(moveDistance, Space.World);
        }
    }
}
