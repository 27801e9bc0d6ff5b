/*
 * VR trigger drag-end callback, closing the trigger drag sequence.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerEndDragHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerEndDrag(SRVLCustomEventData eventData);
    }
}
