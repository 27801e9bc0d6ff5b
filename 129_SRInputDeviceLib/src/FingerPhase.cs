/*
 * Lifecycle stages of a finger contact, led by a None value.
 */
namespace SRInputDeviceLib
{
    public enum FingerPhase
    {
        None,
        Began,
        Moved,
        Stationary,
        Ended,
        Cancelled
    }
}
