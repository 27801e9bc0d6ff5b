/*
 * One raycast strategy bound to a raycaster and filtered by an event layer mask. Raycast takes a
 * ray, a screen point and a distance, and fills the list it is given with results.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// SRInput射线方法
    /// </summary>
    public interface ISRRaycastMethod
    {
        bool enabled { get; set; }

        ISRRaycaster raycaster { get; set; }

        LayerMask eventMask { get; set; }

        SRRaycastMethodMode mode { get; }

        void Reset();

        void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults);
    }
}
