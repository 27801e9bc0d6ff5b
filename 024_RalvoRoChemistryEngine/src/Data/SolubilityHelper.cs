/*
 * Buckets a solubility by thresholds checked from the top: 10 or more is Easy, 1 or more is Able,
 * 0.01 or more is Poor. Anything lower, including NaN, is Very_Poor.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    static class SolubilityHelper
    {
        internal static SolubilityLevel GetSolubilityLevel(double solubility)
        {
            if (solubility >= 10)
            {
                return SolubilityLevel.Easy;
            }

            if (solubility >= 1)
            {
                return SolubilityLevel.Able;
            }

            if (solubility >= 0.01)
            {
                return SolubilityLevel.Poor;
            }

            return SolubilityLevel.Very_Poor;
        }
    }
}
