/*
 * Dilution data: heat per mole with a minimum mass fraction and heating speed, and a phenomenon
 * expression extended with two durations.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using RalvoRo.ChemistryEngine.Common;
    using RalvoRo.ChemistryEngine.Container;
    using RalvoRo.ChemistryEngine.Artifact;

    class DilutionHeatData
    {
        public double moleHeat;      // 摩尔热量
        public double minMassFraction;  // 最小质量分数
        public double heatSpeed;   // 加热速度
    }

    class DilutionPhenExpression : PhenomenonExpression
    {
        public double duration;
        public double stirDuration;
    }
}
