/*
 * Declares the pinch gesture contract on top of ISRUnitedGesture and ISRGesture. It exposes
 * settable begin, move, end and stationary callbacks, and each one receives an
 * SRPinchGestureRecognizer.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRFingerPinchGesture : ISRUnitedGesture, ISRGesture
    {
        EventDelegate<SRPinchGestureRecognizer> OnPinchBegin { get; set; }
        EventDelegate<SRPinchGestureRecognizer> OnPinchMove { get; set; }
        EventDelegate<SRPinchGestureRecognizer> OnPinchEnd { get; set; }
        EventDelegate<SRPinchGestureRecognizer> OnPinchStationary { get; set; }
    }
}
