/*
 * VR trigger pointer click callback. Blank clicks use ISRVRTriggerPointerClickBlankHandler
 * instead.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerPointerClickHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerPointerClick(SRVLCustomEventData eventData);
    }
}
