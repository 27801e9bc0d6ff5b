/*
 * VR gaze per-step drag callback, between the gaze begin drag and end drag.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazeDragHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazeDrag(SRVLCustomEventData eventData);
    }
}
