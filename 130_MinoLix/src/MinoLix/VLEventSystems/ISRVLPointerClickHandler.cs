/*
 * PC-family pointer click callback. Blank clicks have their own interface,
 * ISRVLPointerClickBlankHandler.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerClickHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerClick(SRVLCustomEventData eventData);
    }
}
