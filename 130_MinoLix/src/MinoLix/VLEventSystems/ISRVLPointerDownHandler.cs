/*
 * PC-family pointer-down callback, counterpart of ISRVLPointerUpHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerDownHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerDown(SRVLCustomEventData eventData);
    }
}
