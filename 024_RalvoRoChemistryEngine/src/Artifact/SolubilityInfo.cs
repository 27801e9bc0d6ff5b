/*
 * Pairs a solvent matter with a solubility figure, storing both exactly as given.
 */
namespace RalvoRo.ChemistryEngine.Artifact
{
    struct SolubilityInfo
    {
        public ChemicalMatter solvent;
        public double solubility;
        public SolubilityInfo(ChemicalMatter solvent, double solubility)
        {
            this.solvent = solvent;
            this.solubility = solubility;
        }
    };
}
