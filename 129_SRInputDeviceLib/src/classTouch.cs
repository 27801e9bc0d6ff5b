/*
 * Touch helpers: a reference-type wrapper around an int, and an extension that copies a Unity
 * Touch into a reusable SRTouch without running its phase state machine.
 */
using UnityEngine;

namespace SRInputDeviceLib
{
public class IntClass
{
    public int index;
    public IntClass(int i)
    {
        this.index = i;
    }
}

public static class classTouchExtension
{
    public static SRTouch Touch2SRTouch(this Touch touch,SRTouch _Touch)
    {
        _Touch.altitudeAngle = touch.altitudeAngle;
        _Touch.azimuthAngle = touch.azimuthAngle;
        _Touch.deltaPosition = touch.deltaPosition;
        _Touch.deltaTime = touch.deltaTime;
        _Touch.fingerId = touch.fingerId;
        _Touch.maximumPossiblePressure = touch.maximumPossiblePressure;
        // The cast keeps the numeric value, so phases map correctly only while SRTouchPhase uses
        // the same numbering as TouchPhase; the same holds for SRTouchType.
        _Touch.phase = (SRTouchPhase)touch.phase;
        _Touch.position = touch.position;
        _Touch.pressure = touch.pressure;
        _Touch.radius = touch.radius;
        _Touch.radiusVariance = touch.radiusVariance;
        _Touch.rawPosition = touch.rawPosition;
        _Touch.tapCount = touch.tapCount;
        _Touch.type = (SRTouchType)touch.type;
        // Returns the instance passed in, so the call can be chained.
        return _Touch;
    }
}
}
