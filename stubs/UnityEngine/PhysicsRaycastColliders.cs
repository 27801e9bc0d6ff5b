// Part of the Unity engine stand-in (stubs/UnityEngine): ray casts against the scene's colliders, as the terrain editor
// (155) finds the ground, a decoration, a light or a water surface under the mouse. A box collider is hit on its placed
// box, a sphere collider on its sphere, a mesh collider on its mesh's triangles (front faces only: Unity's queries hit no
// back faces); a ray starting inside a box or sphere misses it. Only enabled colliders of active objects whose layer is
// in the mask are tested; the hits come nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Physics
    {
        /// <summary>Every layer but "Ignore Raycast", the mask of the casts that name none.</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The colliders the ray meets within maxDistance on the mask's layers, nearest first.</summary>
        internal static List<RaycastHit> CastRay(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static bool CastNearest(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = CastRay(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
    }

    public partial class BoxCollider
    {
        /// <summary>The slab test in the box's own space (the ray's parameter there is the world distance).</summary>
        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center, d = t.InverseTransformVector(ray.direction);
            Vector3 h = size * 0.5f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
            }
            if (axis < 0 || enter > exit || enter < 0f) return false;
            distance = enter;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1f : 1f;
            normal = t.TransformDirection(n).normalized;
            return true;
        }
    }

    public partial class SphereCollider
    {
        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float r = WorldRadius;
            Vector3 c = transform.TransformPoint(center);
            if ((ray.origin - c).sqrMagnitude <= r * r || !SphereEntry(ray, c, r, out distance)) return false;
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    public partial class MeshCollider
    {
        /// <summary>The nearest front face of the mesh the ray crosses (Moller-Trumbore in the mesh's own space).</summary>
        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            Mesh mesh = sharedMesh;
            if (mesh == null) return false;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformVector(ray.direction);
            Vector3[] v = mesh.vertices;
            int[] tri = mesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                if (Vector3.Dot(d, Vector3.Cross(e1, e2)) >= 0f) continue; // parallel, or seen from behind
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p), inv = 1f / det;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float hit = Vector3.Dot(e2, q) * inv;
                if (hit < 0f || hit >= distance) continue;
                distance = hit;
                normal = Vector3.Cross(t.TransformVector(e1), t.TransformVector(e2)).normalized;
            }
            return !float.IsInfinity(distance);
        }
    }
}
