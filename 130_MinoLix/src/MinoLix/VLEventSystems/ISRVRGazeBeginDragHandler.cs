/*
 * VR gaze drag-start callback. It belongs to the gaze family rather than the ray family.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazeBeginDragHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazeBeginDrag(SRVLCustomEventData eventData);
    }
}
