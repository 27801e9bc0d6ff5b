/*
 * One entry built by ChemDataHelper.ParseReactionMatters from reaction-matter JSON; unset fields
 * keep null and 0.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class ReactionMatter
    {
        public ChemChemicalData chemical = null;
        public PhysicalType phType;
        public ShapeType shType;
        public double coefficient = 0;
        public MatterPosition position;
        public AdhereMatter adhere = null;
    }
}
