/*
 * VR gaze drag-end callback, last of the gaze begin, drag and end handlers.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazeEndDragHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazeEndDrag(SRVLCustomEventData eventData);
    }
}
