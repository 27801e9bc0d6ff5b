/*
 * Adds minimum and maximum bounds, for distance and for the delay between touches, to the
 * ISRGesture contract.
 */
namespace MinoLix.InputModule
{
    public interface ISRUnitedGesture : ISRGesture
    {
        float MinDistance { get; set; }

        float MaxDistance { get; set; }

        float MinDelayBetweenTouchs { get; set; }

        float MaxDelayBetweenTouchs { get; set; }
    }
}
