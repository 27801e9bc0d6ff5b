/*
 * Phenomenon expression with the same extra tempColors keyframe field as PhasePhenExpression, kept
 * as a separate type.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;
    using RalvoRo.ChemistryEngine.Phenomenon;

    /// <summary>
    /// 状态变化Phen表达
    /// </summary>
    class TempPhenExpression : PhenomenonExpression
    {
        public DSKeyFrames tempColors;
    }
}
