/*
 * VR gaze pointer-exit callback, paired with OnVRGazePointerEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVRGazePointerExitHandler : ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVRGazePointerExit(SRVLCustomEventData eventData);
    }
}
