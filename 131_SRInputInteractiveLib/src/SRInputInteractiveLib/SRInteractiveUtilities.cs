using System.Collections.Generic;
using UnityEngine;

// Helpers the part's manipulates call and the tree lacks: plane and ray maths, collider bounds, the object
// check of focus, and the rotate callbacks' type names. Written from their callers.
namespace SRInputInteractiveLib
{
    /// <summary>The m_strType names of a rotation's callbacks (011 reads them by these names).</summary>
    public static class RotateStrType
    {
        public const string BeginRotate = "BeginRotate";
        public const string Rotate = "Rotate";
        public const string EndRotate = "EndRotate";
    }

    /// <summary>The cursor states the cursor manipulates set on the view model (its int CursorType), numbered as
    /// the view reads them back (ViewModelCursorType).</summary>
    public static class SRCursorType
    {
        public const int BeginDrag = (int)ViewModelCursorType.BeginDrag;
        public const int Drag = (int)ViewModelCursorType.Draging;
        public const int EndDrag = (int)ViewModelCursorType.ExitDrag;
        public const int Click = (int)ViewModelCursorType.PointerClick;
        public const int Enter = (int)ViewModelCursorType.PointerEnter;
        public const int Exit = (int)ViewModelCursorType.PointerExit;
        public const int Down = (int)ViewModelCursorType.PointerDown;
        public const int Up = (int)ViewModelCursorType.PointerUp;
    }

    public static class SRInteractiveUtils
    {
        /// <summary>Whether obj is target or one of its children.</summary>
        public static bool checkBoxObject(this GameObject obj, GameObject target)
        {
            if (obj == null || target == null) return false;
            for (Transform t = obj.transform; t != null; t = t.parent)
            {
                if (t == target.transform) return true;
            }
            return false;
        }

        /// <summary>The world point the pointer is over: where the device camera's ray through it hits a collider.</summary>
        public static bool GetMousePointWorldPosition(out Vector3 worldPosition)
        {
            worldPosition = Vector3.zero;
            Ray ray;
            RaycastHit hit;
            if (!PointerRay(out ray) || !Physics.Raycast(ray, out hit, float.PositiveInfinity))
                return false;
            worldPosition = hit.point;
            return true;
        }

        /// <summary>Where the pointer's ray meets the plane through three points (false when it runs along it or away).</summary>
        public static bool GetMousePointWorldPosition(Vector3 point1, Vector3 point2, Vector3 point3, out Vector3 worldPosition)
        {
            worldPosition = Vector3.zero;
            Ray ray;
            if (!PointerRay(out ray))
                return false;
            float enter;
            if (!new Plane(point1, point2, point3).Raycast(ray, out enter))
                return false;
            worldPosition = ray.GetPoint(enter);
            return true;
        }

        static bool PointerRay(out Ray ray)
        {
            ray = new Ray();
            Camera cam = SRInputDeviceLib.SRVLInputManager.deviceMainInput != null ? SRInputDeviceLib.SRVLInputManager.deviceMainInput.CameraComponent : Camera.main;
            Vector3? pointer = SRInputDeviceLib.SRVLInputManager.mousePosition;
            if (cam == null || pointer == null)
                return false;
            ray = cam.ScreenPointToRay(pointer.Value);
            return true;
        }

        /// <summary>The bounds of the object's colliders (and its children's), as CalculateUtility gives them.</summary>
        public static Bounds GetColliderBounds(this Transform transform)
        {
            return CalculateUtility.GetColliderBounds(transform);
        }
    }

    public static class CalculateUtility
    {
        /// <summary>Where the line through point along direction meets the plane with the normal through planePoint
        /// (the point itself when the line runs along the plane).</summary>
        public static Vector3 CalculateIntersectionOfLineAndPlane(Vector3 point, Vector3 direction, Vector3 planeNormal, Vector3 planePoint)
        {
            float d = Vector3.Dot(direction, planeNormal);
            if (Mathf.Abs(d) < 1e-6f) return point;
            float t = Vector3.Dot(planePoint - point, planeNormal) / d;
            return point + direction * t;
        }

        /// <summary>The unit normal of the plane through three points.</summary>
        public static Vector3 Calculate3PointsPlaneNormal(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            return Vector3.Cross(p1 - p0, p2 - p0).normalized;
        }

        /// <summary>The world bounds of the box colliders under transform, leaving out the ignored objects;
        /// an object without colliders gives its position with no size.</summary>
        public static Bounds GetColliderBounds(Transform transform, List<Transform> ignore = null, List<Collider> ignoreColliders = null)
        {
            Bounds bounds = new Bounds(transform.position, Vector3.zero);
            bool any = false;
            foreach (BoxCollider box in transform.GetComponentsInChildren<BoxCollider>())
            {
                if ((ignore != null && ignore.Contains(box.transform)) || (ignoreColliders != null && ignoreColliders.Contains(box))) continue;
                Vector3 size = Vector3.Scale(box.size, box.transform.lossyScale);
                Bounds b = new Bounds(box.transform.TransformPoint(box.center), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
                if (any) bounds.Encapsulate(b); else bounds = b;
                any = true;
            }
            return bounds;
        }
    }
}
