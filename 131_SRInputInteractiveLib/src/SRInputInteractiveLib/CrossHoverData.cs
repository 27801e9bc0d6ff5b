/*
 * Holds per-item hover timings: dwell to trigger, then the pause before restarting.
 */
namespace SRInputInteractiveLib
{
    public class CrossHoverData
    {
        public float TriggerTime;
        public float SpaceTime;
    }
}
