/*
 * PC-family cancel callback. It takes SRVLCustomEventData rather than a Unity event data type.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLCancelHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnCancel(SRVLCustomEventData eventData);
    }
}
