/*
 * PC-family pointer-up callback, paired with ISRVLPointerDownHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerUpHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerUp(SRVLCustomEventData eventData);
    }
}
