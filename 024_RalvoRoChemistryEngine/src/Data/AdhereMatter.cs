/*
 * Plain record of one adhered chemical: its identifier string, its physical state and a cover
 * amount, with no logic of its own.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Phenomenon;

    /// <summary>
    /// 附着物质数据
    /// </summary>
    class AdhereMatter {
        public string chemical;
        public PhysicalType phType;
        public double cover;
    }
}
