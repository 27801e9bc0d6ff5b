/*
 * Lifts a dragged object's proposed move so its detection bounds never end below a floor height.
 * Init reads the object, table height and bounds from a ClimbInitData; RefreshBounds or SetBounds
 * later replace the bounds and the offset from the object's position to their centre. Each
 * Calculate call places the bounds at the object's position plus that offset plus the proposed
 * move. It then scans every BoxCollider except those of the object's own hierarchy and ignored
 * objects, and takes the highest top among those overlapping on X and Z, never lower than the
 * table height.
 */
using System.Collections.Generic;
using Autofac;
using SRInputEventSystemLib;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// Climbing: a dragged object whose bounds would sink into the table (its height offsetY) or into another
    /// object's box colliders under it is lifted to stand on them. Works while its own switch and the factory's
    /// GlobalEnableClimb are both on. Each mover gets its own calculator.
    /// </summary>
    [Register(Singleton = false)]
    internal class ClimbSpeedCalculator : IClimbSpeedCalculator
    {
        private GameObject gameobject;
        private float offsetY;
        /// <summary>
        /// Calculate uses only the extents of these bounds; their centre is rebuilt from
        /// boundsOffset each time, so the bounds follow the object as it moves.
        /// </summary>
        private Bounds detectBounds;
        private Vector3 boundsOffset;
        private bool climbEnable = true;
        private readonly List<ISREventObject> ignoreList = new List<ISREventObject>();

        /// <summary>
        /// Data that is not a ClimbInitData leaves every field as it was, so gameobject stays null
        /// and Calculate passes offsets through unchanged.
        /// </summary>
        public void Init(object pData)
        {
            ClimbInitData data = pData as ClimbInitData;
            if (data == null)
                return;
            gameobject = data.gameObject;
            offsetY = data.offsetY;
            detectBounds = data.detectBounds;
            boundsOffset = data.boundsOffset;
        }

        public Vector3 Calculate(Vector3 pOffset)
        {
            // With no object, or with either switch off, the offset comes back untouched.
            if (gameobject == null || !climbEnable || !SRPerformanceFacade.PerformanceFactoryMgr.GlobalEnableClimb)
                return pOffset;
            Vector3 center = gameobject.transform.position + boundsOffset + pOffset;
            Vector3 extents = detectBounds.extents;
            float ground = offsetY;
            // The whole scene is searched on every call, and FindObjectsOfType returns only active
            // colliders.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (IsOwnOrIgnored(box.transform))
                    continue;
                Bounds b = BoxBounds(box);
                // Only what lies under the moved bounds (overlapping on X and Z) carries it.
                if (Mathf.Abs(b.center.x - center.x) >= b.extents.x + extents.x || Mathf.Abs(b.center.z - center.z) >= b.extents.z + extents.z)
                    continue;
                // Example: table height 0 and overlapping boxes with tops 0.5 and 0.3 give ground
                // 0.5; a box whose edge only touches the moved bounds fails the >= test above and
                // is skipped.
                ground = Mathf.Max(ground, b.max.y);
            }
            // Example: centre y 1.0, extents y 0.5 and ground 0.8 give bottom 0.5, so y rises by
            // 0.3; a bottom already above ground is left alone, so the move is only ever raised.
            float bottom = center.y - extents.y;
            if (bottom < ground)
                pOffset.y += ground - bottom;
            return pOffset;
        }

        bool IsOwnOrIgnored(Transform t)
        {
            // The moved object and its children never count as ground for themselves.
            if (t == gameobject.transform || t.IsChildOf(gameobject.transform))
                return true;
            foreach (ISREventObject ignore in ignoreList)
            {
                // Null entries and entries whose object is gone are skipped, not removed.
                if (ignore != null && ignore.gameobject != null && (t == ignore.gameobject.transform || t.IsChildOf(ignore.gameobject.transform)))
                    return true;
            }
            return false;
        }

        static Bounds BoxBounds(BoxCollider box)
        {
            // Scaling by lossyScale with absolute values keeps sizes positive under negative
            // scale; the box's rotation is not applied to the size.
            Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
            return new Bounds(box.transform.TransformPoint(box.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
        }

        public void Update()
        {
        }

        public void RefreshBounds()
        {
            if (gameobject == null)
                return;
            // Collider bounds are rebuilt and the centre is stored relative to the current
            // position.
            detectBounds = CalculateUtility.GetColliderBounds(gameobject.transform);
            boundsOffset = detectBounds.center - gameobject.transform.position;
        }

        public void RefreshBounds(Bounds bounds, Vector3 offset)
        {
            detectBounds = bounds;
            boundsOffset = offset;
        }

        public void SetBounds(Vector3 center, Vector3 size)
        {
            detectBounds.center = center;
            detectBounds.size = size;
            // Without an object, the earlier boundsOffset is kept.
            if (gameobject != null)
                boundsOffset = center - gameobject.transform.position;
        }

        public void AddIgnoreObject(ISREventObject target)
        {
            // Null and duplicate targets are not added.
            if (target != null && !ignoreList.Contains(target))
                ignoreList.Add(target);
        }

        public void RemoveIgnoreObject(ISREventObject target)
        {
            ignoreList.Remove(target);
        }

        public void ClearIgnoreList()
        {
            ignoreList.Clear();
        }

        /// <summary>
        /// The live list is returned, so a caller's edits change which colliders Calculate skips.
        /// </summary>
        public List<ISREventObject> GetIgnoreList()
        {
            return ignoreList;
        }

        public void SetTableOffsetY(float offset)
        {
            offsetY = offset;
        }

        public void SetClimbEnable(bool isEnable)
        {
            climbEnable = isEnable;
        }
    }
}
