/*
 * Holds one settable force vector, zero until SetForce is called, which the owner sums with its
 * other forces.
 */
using UnityEngine;

namespace RenlaVia
{
    internal class ApplyForce : Force
    {
        public void SetForce(Vector3 applyForce)
        {
            _applyForce = applyForce;
        }

        internal override Vector3 GetForce()
        {
            return _applyForce;
        }

        Vector3 _applyForce = Vector3.zero;
    }
}
