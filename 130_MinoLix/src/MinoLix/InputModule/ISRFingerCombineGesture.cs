/*
 * Declares a combine-drag gesture contract on top of ISRUnitedGesture and ISRGesture. It exposes
 * settable begin, move, end and stationary callbacks, and each one receives the
 * SRCombineDragGestureRecognizer.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRFingerCombineGesture : ISRUnitedGesture, ISRGesture
    {
        EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragBegin { get; set; }
        EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragMove { get; set; }
        EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragEnd { get; set; }
        EventDelegate<SRCombineDragGestureRecognizer> OnCombineDragStationary { get; set; }
    }
}
