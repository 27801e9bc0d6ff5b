/*
 * Scroll callback. Unlike the pointer handlers, it belongs to the global family rather than the PC
 * family.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLScrollHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnScroll(SRVLCustomEventData pointerEventData);
    }
}
