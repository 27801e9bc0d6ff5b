/*
 * Plain records for a reaction formula: reactant and product matter, each with name, physical type
 * and position, plus a mole amount.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 反应配方
    /// </summary>
    class ReactFormula
    {
        public RelativeMatter reactant;
        public RelativeMatter product;
        public double moleReact;
    }

    class RelativeMatter
    {
        public string name;
        public PhysicalType type;
        public MatterPosition position;
    }
}
