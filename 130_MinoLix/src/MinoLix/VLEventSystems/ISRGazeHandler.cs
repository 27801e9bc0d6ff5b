/*
 * Single OnGaze callback. It belongs to the global handler family, not the VR gaze family.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRGazeHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnGaze(SRVLCustomEventData pointerEventData);
    }
}
