/*
 * Declares the three-finger drag contract on top of ISRUnitedGesture and ISRGesture. It exposes
 * settable begin, move, end and stationary callbacks, and each one receives an
 * SRDragGestureRecognizer.
 */
using SRInputDeviceLib;
using SRInputEventSystemLib;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLix.InputModule
{
    public interface ISRThreeFingerDragGesture : ISRUnitedGesture, ISRGesture
    {
        EventDelegate<SRDragGestureRecognizer> OnDragBegin { get; set; }
        EventDelegate<SRDragGestureRecognizer> OnDragMove { get; set; }
        EventDelegate<SRDragGestureRecognizer> OnDragEnd { get; set; }
        EventDelegate<SRDragGestureRecognizer> OnDragStationary { get; set; }
    }
}
