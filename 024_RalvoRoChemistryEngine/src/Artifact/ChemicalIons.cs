/*
 * Pairs ion data with a mutable mole count; only engine code can construct it, defaulting to zero
 * moles.
 */
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryEngine.Artifact
{
    public class ChemicalIons
    {
        public double mole;

        internal ChemicalIons(ChemIonData ionData, double mole = 0.0)
        {
            this.ionData = ionData;
            this.mole = mole;
        }

        internal ChemIonData ionData = null;
    }
}
