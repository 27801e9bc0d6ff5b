/*
 * Lever force analysis that updates the lever's offset angle when a Leverage component is present,
 * then calls ResetFinalForce and signals completion.
 */
using UnityEngine;

namespace RenlaVia
{
    public class LeverageForceAnalysis : ForceAnalysis
    {
        public LeverageForceAnalysis(MechanicObject owner) : base(owner)
        {
        }

        internal override void CalculateFinalForce()
        {
            Leverage leverage = Owner.GetComponent<Leverage>();
            if (leverage != null)
            {
                leverage.CalculateOffsetAngular();
            }
            ResetFinalForce();
            Owner.CalculateFinalForceFinish();
        }
    }
}
