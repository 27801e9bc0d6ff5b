/*
 * VR ray drag-start callback, first of the ray begin, drag and end drag handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRBeginDragHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRBeginDrag(SRVLCustomEventData eventData);
    }
}
