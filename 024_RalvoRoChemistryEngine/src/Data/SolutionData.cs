/*
 * Pairs a solute and a solvent, each described as a RelativeMatter.
 */
using RalvoRo.ChemistryEngine.Artifact;

namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 溶解关系
    /// </summary>
    class SolutionData
    {
        public RelativeMatter solute;
        public RelativeMatter solvent;
    }
}
