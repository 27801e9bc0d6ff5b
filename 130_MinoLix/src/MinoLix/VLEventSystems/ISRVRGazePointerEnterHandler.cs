/*
 * VR gaze pointer-enter callback, paired with the gaze pointer-exit handler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazePointerEnterHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazePointerEnter(SRVLCustomEventData eventData);
    }
}
