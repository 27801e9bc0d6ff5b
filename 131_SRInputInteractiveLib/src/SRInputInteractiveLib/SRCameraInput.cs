/*
 * Gathers touch-drag input for camera behaviours. SRCameraInputDrag receives each touch drag event
 * and passes it to its CameraDragData, which keeps only the latest delta. Behaviours can read that
 * delta through dragData, and NotifyAxis holds the camera behaviours attached to this input.
 */
using System.Collections.Generic;
using MinoLix.VLEventSystems;
using SRInputEventSystemLib;
using SRInputInteractiveLib;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    public class CameraDragData : IAxisBaseData
    {
        public UnityEngine.Vector2 delta;
        /// <summary>
        /// 收集数据
        /// </summary>
        /// <param name="data"></param>
        public void DataCollection(SRVLCustomEventData data)
        {
            // Each event overwrites the delta rather than adding to it, so only the latest drag
            // step is kept.
            delta = data.delta;
         
        }
    }
    /// <summary>
    /// 相机拖拽事件
    /// </summary>
    public class SRCameraInputDrag : ISRCameraInput
        , ISRTouchDragHandler
        , ISRGlobalEventSystemHandler
    {
        public void OnTouchDrag(SRVLCustomEventData eventData)
        {
            dragData.DataCollection(eventData);
        }
        /// <summary>
        /// Getter-only and created once, so readers can keep a reference to the same data object.
        /// </summary>
        public CameraDragData dragData { get; } = new CameraDragData();

        public List<ISRCameraBehaviour> NotifyAxis { get; set; } = new List<ISRCameraBehaviour>();

    }
}
