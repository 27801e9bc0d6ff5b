/*
 * Defines the two callback shapes the gesture interfaces use: one takes PointerEventData and a
 * generic one takes a recognizer derived from SRGestureRecognizer. It also defines the base
 * ISRGesture contract. A gesture is initialised, fed the active object and the finger list, and
 * handles touch cancellation, and it carries its selected object, its event data and its support
 * setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MinoLix.VLEventSystems;

namespace MinoLix.InputModule
{
    public delegate void EventDelegate(PointerEventData data);
    public delegate void EventDelegate<T>(T source) where T : SRGestureRecognizer;

    public interface ISRGesture
    {
        bool Mutual { get; set; }
        bool IsActive { get; }
        bool IsSucceed { get; }
        bool IsEnabled { get; set; }

        void Init();
        void OnFingersUpdated(GameObject activedObj, ISRFingerList touches);
        void ProcessTouchCancel(ISRFingerList touches, bool force = false);

        GameObject TouchSelectGameObject { get; set; }
        SRVLCustomEventData TouchSelectEventData { get; set; }

        void SetGestureSupport(SRGestureSupportType supportType, List<int> supportIndex);
    }
}
