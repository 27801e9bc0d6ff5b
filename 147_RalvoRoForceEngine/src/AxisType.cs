/*
 * Lists the three coordinate axes, numbered from zero as X, Y, Z.
 */
namespace RalvoRo.ForceEngine
{
    public enum AxisType
    {
        X = 0,
        Y,
        Z
    }
}
