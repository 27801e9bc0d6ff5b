namespace SRInputInteractiveLib
{
    /// <summary>
    /// Calculator keeping a dragged object within the boundary of its area; the older mouse move component
    /// adds it first in its chain.
    /// </summary>
    public interface IBoundaryLimitAreaSpeedCalculator : IMotorSpeedCalculator
    {
    }
}
