/*
 * Key-down callback in the global family rather than the PC family. Its counterpart is
 * ISRVLKeyUpHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLKeyDownHandler : ISRGlobalEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnKeyDown(SRVLCustomEventData pointerEventData);
    }
}
