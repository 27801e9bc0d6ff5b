/*
 * VR trigger drag-start callback, first of the trigger family's begin, drag and end handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRTriggerBeginDragHandler : ISRVRTriggerEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRTriggerBeginDrag(SRVLCustomEventData eventData);
    }
}
