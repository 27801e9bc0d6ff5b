/*
 * Declares a callback type that receives a single bool flag when a state change is reported.
 */
using SRInputPerformanceLib;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using SRInputDeviceLib;
using SRPerformance.Core;
using MinoLix.Core;
using SRInputEventSystemLib;
using SRPerformance.Common;

namespace SRInputInteractiveLib
{
    public delegate void OnStateChanged(bool stickTrain);
}
