/*
 * Canvas raycast target: validity flag, enable switch, reversed-graphic skipping, and blocking
 * object and mask settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SRInputDeviceLib
{
    public interface ISRCanvasRaycastTarget
    {
        bool isVaild { get; }

        Canvas canvas { get; set; }

        bool enabled { get; set; }

        bool ignoreReversedGraphics { set; get; }

        BlockingObjects blockingObjects { set; get; }

        LayerMask blockingMask { set; get; }

    }
}
