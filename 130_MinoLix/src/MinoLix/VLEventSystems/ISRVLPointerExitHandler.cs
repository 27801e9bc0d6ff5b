/*
 * PC-family pointer-exit callback, paired with ISRVLPointerEnterHandler's OnPointerEnter.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerExitHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerExit(SRVLCustomEventData eventData);
    }
}
