/*
 * PC-family move callback. It takes Unity's AxisEventData rather than the SRVLCustomEventData its
 * siblings use.
 */
namespace MinoLix.VLEventSystems
{
    using MinoLix;
    using UnityEngine.EventSystems;

    public interface ISRVLMoveHandler : ISRPCEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
