/*
 * Vision-range exit callback in the VR ray family, paired with OnVisionRangeEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVisionRangeExitHandler : ISRVRRayEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnVisionRangeExit(SRVLCustomEventData eventData);
    }
}
