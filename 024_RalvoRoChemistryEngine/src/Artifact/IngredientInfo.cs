/*
 * Pairs a chemical matter with a percent value, both public fields.
 */
namespace RalvoRo.ChemistryEngine.Artifact
{
    struct IngredientInfo
    {
        public ChemicalMatter artifact;
        public double percent;
    };
}
