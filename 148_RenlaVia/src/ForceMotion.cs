using UnityEngine;

namespace RenlaVia
{
    /// <summary>
    /// Base for components that move their owner. It declares position, velocity and acceleration
    /// access, holds an event that reports position changes as a displacement vector, and converts
    /// a force into acceleration through a = F/m.
    /// </summary>
    public abstract class ForceMotion : MechanicComponent
    {
        internal OnPositionChanged OnPositionChangedEvent;

        public abstract Vector3 GetAcceleration();
        public abstract Vector3 GetVelocity();
        public abstract Vector3 GetPosition();
        internal abstract void SetPosition(Vector3 position);
        internal abstract void SetVelocity(Vector3 velocity);
        internal abstract void StopMotion();
        internal abstract void SetAcceleration(Vector3 acceleration);

        protected Vector3 CalculateLineAcceleration(Vector3 force)
        {
            // A zero mass returns zero acceleration instead of dividing by zero.
            if (Owner.GetMass() == 0)
            {
                return Vector3.zero;
            }

            return force / Owner.GetMass();
        }

        internal delegate void OnPositionChanged(Vector3 distance);
    }
}
