/*
 * Linear interpolation without clamping: ratio 0 gives min, 1 gives max, and 2 gives 2·max − min.
 */
namespace RalvoRo.ChemistryEngine.Common
{
    internal static class Mathf
    {
        internal static double Lerp(double min, double max, double ratio)
        {
            return min + (max - min) * ratio;
        }
    }
}
