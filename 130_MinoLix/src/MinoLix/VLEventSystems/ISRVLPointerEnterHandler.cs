/*
 * PC-family pointer-enter callback, paired with ISRVLPointerExitHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerEnterHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerEnter(SRVLCustomEventData eventData);
    }
}
