using UnityEngine;
using RenlaVia.LinkedFrames;

namespace RenlaVia
{
    /// <summary>
    /// Pulls the owner straight down with mass·g, or not at all if the owner is static. For
    /// example, 2 kg gives (0, -19.62, 0).
    /// </summary>
    class Gravity : Force
    {
        internal override Vector3 GetForce()
        {
            if (_owner.IsStatic())
            {
                return Vector3.zero;
            }

            return new Vector3(0, -_owner.GetMass() * MechanicEngineConfig.g, 0);
        }
    }
}
