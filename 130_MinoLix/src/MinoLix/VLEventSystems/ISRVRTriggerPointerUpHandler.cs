/*
 * VR trigger pointer-up callback, paired with OnVRTriggerPointerDown.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerPointerUpHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerPointerUp(SRVLCustomEventData eventData);
    }
}
