/*
 * Declares the rotation gesture contract on top of ISRUnitedGesture and ISRGesture. It exposes
 * settable begin, move, end and stationary callbacks, and each one receives an
 * SRRotationGestureRecognizer.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRFingerRotateGesture : ISRUnitedGesture, ISRGesture
    {
        EventDelegate<SRRotationGestureRecognizer> OnRotationBegin { get; set; }
        EventDelegate<SRRotationGestureRecognizer> OnRotationMove { get; set; }
        EventDelegate<SRRotationGestureRecognizer> OnRotationEnd { get; set; }
        EventDelegate<SRRotationGestureRecognizer> OnRotationStationary { get; set; }
    }
}
