/*
 * Wraps one gaze target. Gaze enter and exit events fill a single reused CrossHairItemInfo with
 * the event type, this item, its ItemData and the event data, then pass it to the callback set by
 * SetEventCB.
 */
namespace SRInputInteractiveLib
{
    using System;
    using Autofac;

    using MinoLix.VLEventSystems;
    using SRInputPerformanceLib;
    using UnityEngine;
    using UnityEngine.EventSystems;

    [RegisterAttribute(Singleton = false)]
    class SRCrossHairItem : SRInteractiveComponent, ISRCrossHairItem, ISRPerformance, ISRVRGazePointerEnterHandler, ISRVRGazeEventSystemHandler, ISRVLEventSystemHandler, IEventSystemHandler, ISRVRGazePointerExitHandler
    {
        public CrossHoverData ItemData { get; set; }
        public uint ID { get; set; }

        private Action<CrossHairItemInfo> _callback;

        /// <summary>
        /// One info object serves every event, so a callback must copy any field it keeps after
        /// returning.
        /// </summary>
        private CrossHairItemInfo info = new CrossHairItemInfo();
        public void OnVRGazePointerEnter(SRVLCustomEventData eventData)
        {
            info.type = CrossHairEnterType.Enter;
            info.crossHoverData = ItemData;
            info.item = this;
            info.data = eventData;
            _callback?.Invoke(info);
            Debug.Log("头盔射线移入");
        }

        public void OnVRGazePointerExit(SRVLCustomEventData eventData)
        {
            info.type = CrossHairEnterType.Exit;
            info.crossHoverData = ItemData;
            info.item = this;
            info.data = eventData;
            _callback?.Invoke(info);
            Debug.Log("头盔射线移出");
        }

        /// <summary>
        /// Replaces any earlier callback; only one is held at a time.
        /// </summary>
        public void SetEventCB(Action<CrossHairItemInfo> callback)
        {
            _callback = callback;
        }
    }
}
