/*
 * An upward buoyant force of density · liquid volume · g. Each setter marks the owner dirty only
 * when its value actually changes.
 */
using UnityEngine;

namespace RenlaVia
{
    internal class InternalBuoyantForce : Force
    {
        internal override Vector3 GetForce()
        {
            // Example: a density of 1000 and a volume of 0.001 give an upward force of 1·g.
            return new Vector3(0, _density * _liquidVolume * MechanicEngineConfig.g, 0);
        }

        float _density = 0;
        float _liquidVolume = 0;

        public void SetDensity(float density)
        {
            if(density != _density)
            {
                _owner.SetDirty();
            }
            _density = density;
        }

        public void SetLiquidVolume(float liquidVolume)
        {
            if(liquidVolume != _liquidVolume)
            {
                _owner.SetDirty();
            }
            _liquidVolume = liquidVolume;
        }

    }
}
