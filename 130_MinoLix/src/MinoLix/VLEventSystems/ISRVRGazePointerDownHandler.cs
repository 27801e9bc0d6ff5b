/*
 * VR gaze pointer-down callback, counterpart of ISRVRGazePointerUpHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazePointerDownHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazePointerDown(SRVLCustomEventData eventData);
    }
}
