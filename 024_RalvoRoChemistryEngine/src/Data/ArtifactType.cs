/*
 * Artifact kinds; Solution switches ArtifactFactory to solvent and solute matters, and Undefined
 * is the default.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    public enum ArtifactType
    {
        Undefined = 0,
        Gas = 1,
        GasMixture = 2,
        Liquid = 3,
        LiquidMixture = 4,
        Solution = 5,
        Solid = 6,
        SolidMixture = 7
    }
}
