/*
 * Global-family callback for a ray entering. Its counterpart for leaving is
 * ISRGlobalRayExitHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRGlobalRayEnterHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnGlobalRayEnter(SRVLCustomEventData pointerEventData);
    }
}
