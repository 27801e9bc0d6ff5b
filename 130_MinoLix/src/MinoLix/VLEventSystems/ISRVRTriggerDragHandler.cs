/*
 * VR trigger per-step drag callback, between the trigger begin drag and end drag.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerDragHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerDrag(SRVLCustomEventData eventData);
    }
}
