/*
 * Casts the pointer rays that input devices aim with and keeps the outcome for callers that ask
 * through Raycast(screenPos). A shared base holds the hits of the last cast sorted nearest first,
 * the points where the ray starts, bends or ends, and the method and segment containers that Init
 * resolves. Each derived Raycast clears both lists, then passes every ray to CastSegment, which
 * lets the raycast methods append hits and sorts them; FirstRaycastResult and RaycastResults read
 * that sorted list afterwards. The 3D pointer walks out from the object's forward in segments
 * given by the enabled generator and stops at the first hit, while the screen raycaster casts once
 * from the camera through a screen point. Init must run before Raycast, which does nothing while
 * the method container is unset.
 */
using System;
using System.Collections.Generic;
using Autofac;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
    /// <summary>
    /// What the pointer raycasters share (SRPointRangeSpaceRaycaster's pattern): a method container and a segment
    /// container resolved in Init, the hits of the last Raycast sorted nearest first, and the break points of the ray.
    /// They leave the EventSystem's own raycast empty: their callers ask them through Raycast(screenPos).
    /// </summary>
    public abstract class SRBaseRaycaster : BaseRaycaster, ISRRaycaster
    {
        /// <summary>
        /// Filled through CastSegment and cleared at the start of each cast; it may hold invalid
        /// entries, which RaycastResults and FirstRaycastResult skip.
        /// </summary>
        protected readonly List<RaycastResult> sortedRaycastResults = new List<RaycastResult>();
        /// <summary>
        /// The start point, then each segment end, then the first hit's position if there is one;
        /// HitPoints hands out a copy.
        /// </summary>
        protected readonly List<Vector3> breakPoints = new List<Vector3>();
        /// <summary>
        /// Reused by RaycastResults, so the list it returns is overwritten by the next read.
        /// </summary>
        private readonly List<RaycastResult> results = new List<RaycastResult>();
        private SRRaySegmentGeneratorMode m_raycastMode;
        private Action OnDestroyCallback;

        bool ISRRaycaster.enabled { get { return enabled; } set { enabled = value; } }
        GameObject ISRRaycaster.gameObject { get { return gameObject; } }

        public float RaycastDistance { get; set; } = 2000;
        public float velocity { get; set; } = 2f;
        public Vector3 gravity { get; set; } = Vector3.down;
        public BaseRaycaster raycaster { get { return this; } }
        public ISRRaycastMethodContainer raycastMethodContainer { get; set; }
        public ISRRaySegmentGeneratorContainer segmentContainer { get; set; }

        /// <summary>The device camera, else the main camera.</summary>
        public override Camera eventCamera
        {
            get
            {
                var main = SRVLInputManager.deviceMainInput;
                return main != null && main.CameraComponent != null ? main.CameraComponent : Camera.main;
            }
        }

        public List<Vector3> HitPoints { get { return new List<Vector3>(breakPoints); } }

        public SRRaySegmentGeneratorMode raycastMode
        {
            get { return m_raycastMode; }
            set
            {
                m_raycastMode = value;
                // Without a segment container the mode is only stored and no generator is touched.
                if (segmentContainer == null)
                    return;
                // A mode with no generator yet gets one added, and the loop below then leaves only
                // the generators of this mode enabled.
                if (!segmentContainer.generators.Exists(g => g.mode == value))
                    segmentContainer.Add(value);
                foreach (var generator in segmentContainer.generators)
                    generator.enabled = generator.mode == value;
            }
        }

        public List<RaycastResult> RaycastResults
        {
            get
            {
                results.Clear();
                foreach (var result in sortedRaycastResults)
                {
                    if (result.isValid)
                        results.Add(result);
                }
                return results;
            }
        }

        public void Init()
        {
            if (raycastMethodContainer == null)
            {
                raycastMethodContainer = DependencyInjection.Container.Resolve<ISRRaycastMethodContainer>();
                // Points the container back at this raycaster, as is done for the segment
                // container below.
                raycastMethodContainer.raycaster = this;
            }
            if (segmentContainer == null)
            {
                segmentContainer = DependencyInjection.Container.Resolve<ISRRaySegmentGeneratorContainer>();
                segmentContainer.raycaster = this;
            }
        }

        public abstract void Raycast(Vector3 screenPos);

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }

        public RaycastResult FirstRaycastResult()
        {
            foreach (var result in sortedRaycastResults)
            {
                if (result.isValid)
                    return result;
            }
            // With no valid hit a default result is returned, whose isValid is false.
            return new RaycastResult();
        }

        public ISRRaycastMethod GetRaycastMethod(SRRaycastMethodMode mode)
        {
            if (raycastMethodContainer == null)
                return null;
            return raycastMethodContainer.raycastMethod.Find(m => m.mode == mode);
        }

        public void SetDestroyCallback(Action callback)
        {
            // Removing first means a delegate set twice is still invoked only once.
            OnDestroyCallback -= callback;
            OnDestroyCallback += callback;
        }

        /// <summary>Casts one ray through every method; true when something was hit (results sorted nearest first).</summary>
        protected bool CastSegment(Ray ray, Vector2 screenPoint, float distance)
        {
            // The methods append to the shared list, so a grown count is how a hit is detected.
            int before = sortedRaycastResults.Count;
            raycastMethodContainer.ForeachRaycastMethods(ray, screenPoint, distance, sortedRaycastResults);
            if (sortedRaycastResults.Count == before)
                return false;
            // Nearest first; at equal distance the result with the higher depth comes first.
            sortedRaycastResults.Sort((a, b) => a.distance != b.distance ? a.distance.CompareTo(b.distance) : b.depth.CompareTo(a.depth));
            return true;
        }

        protected Vector2 ScreenPointOf(Vector3 worldPoint)
        {
            var cam = eventCamera;
            // Without a camera the screen centre is used, for example (960, 540) on a 1920x1080
            // screen.
            return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs the callback given to SetDestroyCallback, which SRDeviceGamePad uses to drop
            // this raycaster from its table.
            if (OnDestroyCallback != null)
                OnDestroyCallback();
        }
    }

    /// <summary>
    /// A pointer along the object's forward (a controller's laser, a headset's gaze): the ray follows the enabled
    /// segment generator (a straight line when none) up to FarDistance and stops at the first segment that hits.
    /// </summary>
    public class SRPointer3DRaycaster : SRBaseRaycaster, ISRPointer3DRaycaster
    {
        /// <summary>
        /// Caps the segments of one cast, so a bending ray ends after 32 pieces even when
        /// FarDistance is not used up.
        /// </summary>
        private const int MaxSegments = 32;

        public float NearDistance { get; set; }
        public float FarDistance { get { return RaycastDistance; } set { RaycastDistance = value; } }

        public override void Raycast(Vector3 screenPos)
        {
            // A disabled raycaster, or one not yet through Init, keeps the previous cast's lists.
            if (!enabled || raycastMethodContainer == null)
                return;
            breakPoints.Clear();
            sortedRaycastResults.Clear();
            Vector3 origin = transform.position + transform.forward * NearDistance;
            breakPoints.Add(origin);
            ISRRaySegmentGenerator generator = segmentContainer != null ? segmentContainer.GetCurrentRaySegmentGenerator() : null;
            if (generator != null)
                generator.ResetSegments();
            // The length still to cover; when NearDistance is at least FarDistance no segment is
            // cast and breakPoints holds only the origin.
            float left = FarDistance - NearDistance;
            for (int i = 0; i < MaxSegments && left > 0; i++)
            {
                Vector3 direction = transform.forward;
                // With no generator the one segment is clamped to the whole length: NearDistance 0
                // and FarDistance 2000 give a single ray of 2000, and a miss leaves breakPoints as
                // origin and origin + forward * 2000.
                float distance = float.PositiveInfinity;
                if (generator != null)
                    generator.NextSegment(out direction, out distance);
                distance = Mathf.Min(distance, left);
                var ray = new Ray(origin, direction);
                // The screen point given to the methods is the segment's far end projected through
                // the event camera.
                if (CastSegment(ray, ScreenPointOf(ray.GetPoint(distance)), distance))
                {
                    // The hit ends the ray; no later segment is cast.
                    breakPoints.Add(FirstRaycastResult().worldPosition);
                    return;
                }
                origin = ray.GetPoint(distance);
                breakPoints.Add(origin);
                // For example, a generator giving segments of 10 covers at most 320 units in the
                // 32 allowed steps.
                left -= distance;
            }
        }
    }

    /// <summary>A ray from the event camera through a screen point (the mouse, a touch).</summary>
    public class SRPointerScreenRaycaster : SRBaseRaycaster
    {
        public override void Raycast(Vector3 screenPos)
        {
            var cam = eventCamera;
            if (!enabled || cam == null || raycastMethodContainer == null)
                return;
            breakPoints.Clear();
            sortedRaycastResults.Clear();
            Ray ray = cam.ScreenPointToRay(screenPos);
            breakPoints.Add(ray.origin);
            // A miss ends the line at RaycastDistance, so a cast that runs always leaves exactly
            // two break points.
            breakPoints.Add(CastSegment(ray, screenPos, RaycastDistance) ? FirstRaycastResult().worldPosition : ray.GetPoint(RaycastDistance));
        }
    }

    /// <summary>
    /// The raycaster of what a controller touches: a pointer whose Collider method lists the colliders in the
    /// controller's trigger (SRRaycastFacade.RendererManager's trigger lists).
    /// </summary>
    public class SRPointColliderRaycaster : SRPointer3DRaycaster
    {
    }
}
