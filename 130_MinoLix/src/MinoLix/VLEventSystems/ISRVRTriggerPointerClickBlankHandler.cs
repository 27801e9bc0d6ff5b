/*
 * VR trigger blank-click callback, separate from the ordinary trigger pointer click handler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerPointerClickBlankHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerPointerClickBlank(SRVLCustomEventData eventData);
    }
}
