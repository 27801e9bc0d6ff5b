/*
 * PC-family blank-click callback, separate from ISRVLPointerClickHandler's OnPointerClick.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLPointerClickBlankHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnPointerClickBlank(SRVLCustomEventData eventData);
    }
}
