/*
 * Holds shared engine settings: speed bounds, a balance ratio, a settable time step and the
 * database root path.
 */
namespace RalvoRo.ChemistryEngine.Core
{
    internal static class EngineConfig
    {
        public const double MIN_SPEED = 0.0000000001;
        public const double MAX_SPEED = 100;
        public const double BalanceRatio = 0.00001;
        public static double TimeStep { get;  set; }

        public static string DBRoot = ".";
    }
}
