// Part of the Unity engine stand-in (stubs/UnityEngine): a collider's own ray test
// (Collider.Raycast) and the capsule's height and axis, as 042_SpineTouchComponent uses them.
// Real geometry: the capsule is placed by its transform (position, rotation, scale).
namespace UnityEngine
{
    public partial class Collider
    {
        /// <summary>Casts the ray against this collider only; a ray starting inside it misses.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            Vector3 normal;
            if (!RaycastShape(ray, out distance, out normal) || distance > maxDistance)
            {
                return false;
            }
            hitInfo.collider = this;
            hitInfo.distance = distance;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.normal = normal;
            return true;
        }

        internal virtual bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        /// <summary>Where the ray enters the sphere (the capsule's caps, the sphere collider), ahead of its origin.</summary>
        internal static bool SphereEntry(Ray ray, Vector3 centre, float r, out float t)
        {
            Vector3 oc = ray.origin - centre;
            float bq = Vector3.Dot(oc, ray.direction);
            float h = bq * bq - (Vector3.Dot(oc, oc) - r * r);
            t = h < 0f ? -1f : -bq - Mathf.Sqrt(h);
            return t >= 0f;
        }
    }

    public partial class CapsuleCollider
    {
        public float height = 2f;
        /// <summary>The capsule's axis: 0 x, 1 y, 2 z.</summary>
        public int direction = 1;

        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            float[] s = { Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z) };
            Vector3 axisLocal = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float r = radius * Mathf.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = Mathf.Max(0f, height * s[direction] * 0.5f - r);
            Vector3 c = t.TransformPoint(center);
            Vector3 axis = t.TransformDirection(axisLocal).normalized;
            Vector3 a = c - axis * half, b = c + axis * half;

            if (DistanceToSegment(ray.origin, a, b) < r)
            {
                return false;
            }
            float best = float.PositiveInfinity;
            float hit;
            if (SphereEntry(ray, a, r, out hit)) best = Mathf.Min(best, hit);
            if (SphereEntry(ray, b, r, out hit)) best = Mathf.Min(best, hit);
            if (half > 0f && CylinderEntry(ray, a, b, r, out hit)) best = Mathf.Min(best, hit);
            if (float.IsInfinity(best))
            {
                return false;
            }
            distance = best;
            Vector3 p = ray.GetPoint(best);
            normal = (p - ClosestOnSegment(p, a, b)).normalized;
            return true;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 <= 0f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            return (p - ClosestOnSegment(p, a, b)).magnitude;
        }

        /// <summary>Entry through the side of the cylinder between the two cap centres.</summary>
        static bool CylinderEntry(Ray ray, Vector3 a, Vector3 b, float r, out float t)
        {
            t = -1f;
            Vector3 ba = b - a, oa = ray.origin - a, rd = ray.direction;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard;
            if (qa <= 1e-8f * baba) return false; // parallel to the axis: only the caps can be hit
            float qb = baba * Vector3.Dot(rd, oa) - baoa * bard;
            float qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
            float h = qb * qb - qa * qc;
            if (h < 0f) return false;
            t = (-qb - Mathf.Sqrt(h)) / qa;
            float y = baoa + t * bard;
            return t >= 0f && y >= 0f && y <= baba;
        }
    }
}
