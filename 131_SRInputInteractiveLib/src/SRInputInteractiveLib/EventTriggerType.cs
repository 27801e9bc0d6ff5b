using SRInputEventSystemLib;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Event-trigger settings of an event object (its int eventTriggerType) that the interactive components
    /// compare with, made of SREventTriggerType's bits.
    /// </summary>
    public static class EventTriggerType
    {
        /// <summary>The VR ray and the VR trigger (Ray 1 + Trigger 2).</summary>
        public const int VR = (int)SREventTriggerType.Ray | (int)SREventTriggerType.Trigger;

        /// <summary>The VR ray only: the controller model treats such an object like UI.</summary>
        public const int VRRayOnly = (int)SREventTriggerType.Ray;
    }
}
