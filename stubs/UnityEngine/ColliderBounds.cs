// Part of the Unity engine stand-in (stubs/UnityEngine): a collider's world bounds (Collider.bounds: the box around
// the box, sphere or capsule as its transform places it), and BillboardRenderer, which 149's bounds helper leaves out.
namespace UnityEngine
{
    public partial class Collider
    {
        /// <summary>The world box around the collider (a point at its position for a shape without size).</summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>The world box around a local box (center, size) as the transform places it.</summary>
        internal Bounds BoxAround(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(localCenter);
            Vector3 h = localSize * 0.5f;
            Vector3 ax = t.TransformVector(new Vector3(h.x, 0, 0));
            Vector3 ay = t.TransformVector(new Vector3(0, h.y, 0));
            Vector3 az = t.TransformVector(new Vector3(0, 0, h.z));
            Vector3 e = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(c, e * 2f);
        }
    }

    public partial class BoxCollider
    {
        internal override Bounds WorldBounds()
        {
            return BoxAround(center, size);
        }
    }

    public partial class SphereCollider
    {
        internal override Bounds WorldBounds()
        {
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius));
        }

        /// <summary>The radius in world units: scaled by the transform's largest scale axis.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public partial class CapsuleCollider
    {
        internal override Bounds WorldBounds()
        {
            Vector3 size = Vector3.one * (2f * radius);
            size[direction] = Mathf.Max(height, 2f * radius);
            return BoxAround(center, size);
        }
    }

    /// <summary>A renderer of billboards (keeps its data, draws nothing).</summary>
    public partial class BillboardRenderer : Renderer
    {
    }
}
