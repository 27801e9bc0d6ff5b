/*
 * Adds an internal buoyant force to its owner on init and removes it on destroy. Density and
 * liquid volume are passed straight to that force, so the setters need OnInit to have run first.
 */
using UnityEngine;

namespace RenlaVia
{
    public class BuoyantForce : MechanicComponent
    {
        private InternalBuoyantForce _force;

        internal override void OnInit()
        {
            _force = Owner.AddForce<InternalBuoyantForce>();
        }

        internal override void OnDestroy()
        {
            if (_force != null)
            {
                Owner.RemoveForce(_force);
            }
        }

        public void SetDensity(float density)
        {
            _force.SetDensity(density);
        }

        public void SetLiquidVolume(float liquidVolume)
        {
            _force.SetLiquidVolume(liquidVolume);
        }
    }
}
