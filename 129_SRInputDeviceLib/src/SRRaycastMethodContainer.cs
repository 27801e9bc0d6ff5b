/*
 * Builds raycast methods from a mode and runs them as one pass. Add creates at most one method per
 * requested mode through Create, copying the container's current raycaster into it.
 * ForeachRaycastMethods then calls each enabled method. Every method appends RaycastResult entries
 * to the shared list with index set to the list's count at that moment, so indices run 0, 1, 2
 * across all methods. The concrete methods differ only in what they test: canvases, physics,
 * viewport positions or trigger colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// The methods a raycaster runs for each ray, in the order added; a method answers under the name it was added
    /// with. The targets: world-space canvases along the ray (Pointer3DGraphic), canvases at the screen point
    /// (Pointer2DGraphic), 3D and 2D physics, the objects in view (RangeSpace) and the colliders a controller touches.
    /// </summary>
    [Autofac.Register(Singleton = false)]
    public class SRRaycastMethodContainer : ISRRaycastMethodContainer
    {
        /// <summary>
        /// List order is the order in which methods run and append results.
        /// </summary>
        private readonly List<ISRRaycastMethod> m_methods = new List<ISRRaycastMethod>();

        /// <summary>
        /// Copied into each method at Add; setting it later does not reach methods already added.
        /// </summary>
        public ISRRaycaster raycaster { get; set; }

        /// <summary>
        /// The live list, so changes made through it alter the next pass.
        /// </summary>
        public List<ISRRaycastMethod> raycastMethod { get { return m_methods; } }

        /// <summary>Null when the mode is already there (callers add theirs again each frame), or has no method here (with a warning).</summary>
        public ISRRaycastMethod Add(SRRaycastMethodMode mode)
        {
            // Checked first, so a repeated Add returns null quietly without creating another
            // method.
            if (Contains(mode))
                return null;
            BaseRaycastMethod method = Create(mode);
            if (method == null)
            {
                Debug.LogWarning("Unknown raycast method " + mode + ".");
                return null;
            }
            // Result later reads this raycaster to fill in the module.
            method.raycaster = raycaster;
            m_methods.Add(method);
            return method;
        }

        public bool Contains(SRRaycastMethodMode mode)
        {
            return m_methods.Exists(m => m.mode == mode);
        }

        public void Remove(SRRaycastMethodMode mode)
        {
            // Removes every method with that mode; the others keep their order.
            m_methods.RemoveAll(m => m.mode == mode);
        }

        public void RemoveAll()
        {
            m_methods.Clear();
        }

        /// <summary>
        /// Disabled methods are skipped but keep their place in the order.
        /// </summary>
        public void ForeachRaycastMethods(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> resultAppendList)
        {
            foreach (var method in m_methods)
            {
                if (method.enabled)
                    method.Raycast(ray, screenPoint, distance, resultAppendList);
            }
        }

        /// <summary>
        /// Several modes share one class, but each instance keeps the mode it was built with. So
        /// after Add(Pointer3DGraphic), Contains(NONE_PHYSICS) is still false, and adding it runs
        /// the same canvas test twice.
        /// </summary>
        private static BaseRaycastMethod Create(SRRaycastMethodMode mode)
        {
            switch (mode)
            {
                case SRRaycastMethodMode.Pointer3DGraphic:
                case SRRaycastMethodMode.NONE_PHYSICS:
                case SRRaycastMethodMode.UGUI:
                case SRRaycastMethodMode.GRAPHIC:
                case SRRaycastMethodMode.RAYCASTMETHOD_UI:
                    return new SRGraphicRaycastMethod(mode);
                case SRRaycastMethodMode.Pointer2DGraphic:
                case SRRaycastMethodMode._2D_SCREENPOS:
                    return new SRScreenGraphicRaycastMethod(mode);
                case SRRaycastMethodMode.Physics:
                case SRRaycastMethodMode._3D_NORMAL:
                case SRRaycastMethodMode._3DGeometry:
                case SRRaycastMethodMode.CENTER:
                case SRRaycastMethodMode.Multiple:
                case SRRaycastMethodMode.OnButtonUp:
                case SRRaycastMethodMode.RAYCASTMETHOD_COLLIDER3D:
                case SRRaycastMethodMode.SRParabola:
                    return new SRPhysicsRaycastMethod(mode);
                case SRRaycastMethodMode.Physics2D:
                case SRRaycastMethodMode.Scene2D:
                    return new SRPhysics2DRaycastMethod(mode);
                case SRRaycastMethodMode.RangeSpace:
                case SRRaycastMethodMode.SURRUND:
                    return new SRRangeSpaceRaycastMethod(mode);
                case SRRaycastMethodMode.Collider:
                case SRRaycastMethodMode.RAYCASTMETHOD_CHANNEL:
                    return new SRColliderRaycastMethod(mode);
                default:
                    return null;
            }
        }
    }

    internal abstract class SRModeRaycastMethod : BaseRaycastMethod
    {
        private readonly SRRaycastMethodMode m_mode;

        protected SRModeRaycastMethod(SRRaycastMethodMode mode)
        {
            m_mode = mode;
            // The physics methods pass eventMask as their layer mask, so it holds the base class
            // constant unless changed.
            eventMask = kNoEventMaskSet;
        }

        public override SRRaycastMethodMode mode { get { return m_mode; } }

        /// <summary>
        /// module is null when no raycaster is set.
        /// </summary>
        protected RaycastResult Result(GameObject go, float distance, Vector3 point, Vector3 normal, Vector2 screenPoint, int index)
        {
            return new RaycastResult
            {
                gameObject = go,
                module = raycaster != null ? raycaster.raycaster : null,
                distance = distance,
                worldPosition = point,
                worldNormal = normal,
                screenPosition = screenPoint,
                index = index
            };
        }
    }

    /// <summary>World-space canvases registered with SRRaycastFacade, hit along the ray.</summary>
    internal class SRGraphicRaycastMethod : SRModeRaycastMethod
    {
        public SRGraphicRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            // Process runs at the start of every call, so a pass holding two graphic methods runs
            // it twice.
            SRRaycastFacade.Process();
            foreach (var target in SRRaycastFacade.validcanvases)
                SRRaycastFacade.Raycast(target.canvas, target.ignoreReversedGraphics, ray, distance, raycaster, raycastResults);
        }
    }

    /// <summary>Canvases registered with SRRaycastFacade, hit at the screen point.</summary>
    internal class SRScreenGraphicRaycastMethod : SRModeRaycastMethod
    {
        public SRScreenGraphicRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            SRRaycastFacade.Process();
            foreach (var target in SRRaycastFacade.validcanvases)
                SRRaycastFacade.Raycast(target.canvas, target.ignoreReversedGraphics, screenPoint, raycaster, target.blockingObjects, target.blockingMask, raycastResults);
        }
    }

    internal class SRPhysicsRaycastMethod : SRModeRaycastMethod
    {
        public SRPhysicsRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            RaycastHit hit;
            // Only the nearest hit is added.
            if (Physics.Raycast(ray, out hit, distance, eventMask) && hit.collider != null)
                raycastResults.Add(Result(hit.collider.gameObject, hit.distance, hit.point, hit.normal, screenPoint, raycastResults.Count));
        }
    }

    internal class SRPhysics2DRaycastMethod : SRModeRaycastMethod
    {
        public SRPhysics2DRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            // The ray is flattened to its x and y. The reported distance is fraction times
            // distance, so fraction 0.25 on a 20-unit ray gives 5. The normal is the reversed ray
            // direction rather than the hit's own normal.
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, distance, eventMask);
            if (hit.collider != null)
                raycastResults.Add(Result(hit.collider.gameObject, hit.fraction * distance, hit.point, -ray.direction, screenPoint, raycastResults.Count));
        }
    }

    /// <summary>The bounded objects of SRRaycastFacade.RendererManager whose centre the event camera sees within distance.</summary>
    internal class SRRangeSpaceRaycastMethod : SRModeRaycastMethod
    {
        public SRRangeSpaceRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            // Needs the raycaster's event camera; without it nothing is added.
            Camera cam = raycaster != null ? raycaster.eventCamera : null;
            if (cam == null)
                return;
            foreach (var pair in SRRaycastFacade.RendererManager.DicBoundObject)
            {
                // Destroyed objects compare equal to null in the engine, so keys left behind after
                // destruction are skipped.
                if (pair.Key == null)
                    continue;
                // Viewport z is the depth in front of the camera. The test keeps centres that are
                // in front, no deeper than distance, and inside the 0..1 rectangle, so a centre at
                // (0.5, 0.5, 12) with distance 10 is skipped. The ray's direction plays no part.
                Vector3 view = cam.WorldToViewportPoint(pair.Value.center);
                if (view.z <= 0 || view.z > distance || view.x < 0 || view.x > 1 || view.y < 0 || view.y > 1)
                    continue;
                // There is no occlusion test, so every visible centre in range is added, with its
                // depth as the distance.
                raycastResults.Add(Result(pair.Key, view.z, pair.Value.center, -cam.transform.forward, cam.WorldToScreenPoint(pair.Value.center), raycastResults.Count));
            }
        }
    }

    /// <summary>The colliders in the trigger of the controller the raycaster sits on (left for pad 1, right for pad 2).</summary>
    internal class SRColliderRaycastMethod : SRModeRaycastMethod
    {
        public SRColliderRaycastMethod(SRRaycastMethodMode mode) : base(mode) { }

        public override void Raycast(Ray ray, Vector2 screenPoint, float distance, List<RaycastResult> raycastResults)
        {
            if (raycaster == null)
                return;
            // The pad comes from the raycaster's transform, and any pad other than Left or Right
            // yields no results.
            int pad = SRVLInputManager.GetPadIndex(raycaster.gameObject.transform);
            List<Collider> touched = pad == SRHandleIndex.Left ? SRRaycastFacade.RendererManager.ListLeftTriggleObject
                : pad == SRHandleIndex.Right ? SRRaycastFacade.RendererManager.ListRightTriggleObject : null;
            if (touched == null)
                return;
            foreach (var collider in touched)
            {
                if (collider == null)
                    continue;
                // The collider's transform position serves as the hit point, and its distance from
                // the ray origin is reported whether or not it lies along the ray.
                Vector3 point = collider.transform.position;
                raycastResults.Add(Result(collider.gameObject, Vector3.Distance(ray.origin, point), point, -ray.direction, screenPoint, raycastResults.Count));
            }
        }
    }
}
