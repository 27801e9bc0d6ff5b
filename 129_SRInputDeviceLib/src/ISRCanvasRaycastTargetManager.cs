/*
 * Registry of canvas raycast targets. Entries are added from a Canvas and removed either by Canvas
 * or by target object. Two lists are exposed: all targets and the valid ones. Raycast tests one
 * canvas either along a 3D ray up to a distance or at a 2D screen position under blocking rules,
 * writing hits into a list the caller supplies. Process takes no arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// ISS射线管理
    /// </summary>
    public interface ISRCanvasRaycastTargetManager
    {
        List<ISRCanvasRaycastTarget> validcanvases { get; }
        List<ISRCanvasRaycastTarget> canvasTargets { get; }
        ISRCanvasRaycastTarget AddTarget(Canvas canvas);
        ISRCanvasRaycastTarget AddTargetCom(Canvas canvas);
        bool RemoveTarget(Canvas canvas);
        bool RemoveTarget(ISRCanvasRaycastTarget obj);
        void Raycast(Canvas canvas, bool ignoreReversedGraphics, Ray ray, float distance, ISRRaycaster raycaster, List<RaycastResult> raycastResults);
        void Raycast(Canvas canvas, bool ignoreReversedGraphics, Vector2 position, ISRRaycaster raycaster, BlockingObjects blockingObjects, LayerMask blockingMask, List<RaycastResult> resultAppendList);
        void Process();
    }
}
