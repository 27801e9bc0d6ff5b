/*
 * Key-up callback. Like key down, it belongs to the global family rather than the PC family.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLKeyUpHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnKeyUp(SRVLCustomEventData pointerEventData);
    }
}
