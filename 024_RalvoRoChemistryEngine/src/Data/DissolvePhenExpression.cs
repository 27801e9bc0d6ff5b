/*
 * Pairs a solvent's inChI with the phenomenon expressions to show when a solute dissolves in that
 * solvent.
 */
using RalvoRo.ChemistryEngine.Common;
using RalvoRo.ChemistryEngine.Container;
using RalvoRo.ChemistryEngine.Artifact;
using RalvoRo.ChemistryEngine.Phenomenon;

namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 溶于各种溶剂的现象表达
    /// </summary>
    class DissolvePhenExpression
    {
        public string solventInChI;
        public PhenomenonExpression[] exprssions;
    }
}
