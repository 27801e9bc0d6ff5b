namespace SRInputEventSystemLib
{
    /// <summary>
    /// Flags of an event object's eventTriggerType beside SREventTriggerType's inputs: with TriggerOnSelf a
    /// touch on any object under it counts as a touch on the event object itself (SRFingerList's trigger object).
    /// </summary>
    public enum TriggerEventType
    {
        TriggerOnSelf = 64
    }
}
