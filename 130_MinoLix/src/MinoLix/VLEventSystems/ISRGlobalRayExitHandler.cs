/*
 * Global-family callback for a ray leaving, the counterpart of ISRGlobalRayEnterHandler's
 * OnGlobalRayEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRGlobalRayExitHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnGlobalRayExit(SRVLCustomEventData pointerEventData);
    }
}
