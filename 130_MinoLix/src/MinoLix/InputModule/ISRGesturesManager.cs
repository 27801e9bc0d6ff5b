/*
 * Declares a registry of gestures keyed by SRGestureType that reports the active type and carries
 * a settable callback for type changes. Each update, callers feed it a pointer object and a finger
 * list. It also passes touch cancellation on, and it adds, fetches by type and clears gestures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRInputEventSystemLib;
using SRInputDeviceLib;

namespace MinoLix.InputModule
{
    public interface ISRGesturesManager
    {
        Dictionary<SRGestureType, ISRGesture> Gestures { get; }

        SRGestureType CurActiveGesture { get; }

        System.Action<SRGestureType> GestureChange { get; set; }

        void UpdateGesture(GameObject pointer, ISRFingerList touchList);
        void ProcessTouchCancel(ISRFingerList touches, bool force = false);
        bool IsGestureActive();
        bool IsGestureSucceed();

        bool EnabledGesture { get; set; }

        T GetGestureByType<T>() where T : ISRGesture;
        void AddGesture<T>(SRGestureType gestureType, T component) where T : ISRGesture;
        void ClearGesture();
    }
}
