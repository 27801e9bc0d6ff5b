/*
 * Integer vector types for grid positions. Vector3i and Vector2i compare, hash and combine
 * component by component, and convert to Unity's float vectors implicitly. Vector3i converts back
 * from Vector3 only explicitly, by truncation; FloorToInt, RoundToInt and CeilToInt give the other
 * roundings. The protobuf field numbers on their members fix how they are stored.
 */
using System;
using ProtoBuf;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>Integer 3D position (block, chunk or map size), serialized by protobuf in map files.</summary>
    [ProtoContract]
    [Serializable]
    public struct Vector3i : IEquatable<Vector3i>
    {
        /// <summary>
        /// Tags 1 to 3 are the stored field numbers; renumbering them would read existing map data
        /// into the wrong fields.
        /// </summary>
        [ProtoMember(1)] public int x;
        [ProtoMember(2)] public int y;
        [ProtoMember(3)] public int z;

        public static readonly Vector3i zero = new Vector3i(0, 0, 0);
        public static readonly Vector3i one = new Vector3i(1, 1, 1);
        public static readonly Vector3i up = new Vector3i(0, 1, 0);
        public static readonly Vector3i down = new Vector3i(0, -1, 0);
        public static readonly Vector3i left = new Vector3i(-1, 0, 0);
        public static readonly Vector3i right = new Vector3i(1, 0, 0);
        /// <summary>
        /// forward is +z and left is −x, as in Unity's Vector3; the diagonals combine them, so
        /// forward_left is (−1, 0, 1).
        /// </summary>
        public static readonly Vector3i forward = new Vector3i(0, 0, 1);
        public static readonly Vector3i back = new Vector3i(0, 0, -1);
        public static readonly Vector3i forward_left = new Vector3i(-1, 0, 1);
        public static readonly Vector3i forward_right = new Vector3i(1, 0, 1);
        public static readonly Vector3i back_left = new Vector3i(-1, 0, -1);
        public static readonly Vector3i back_right = new Vector3i(1, 0, -1);

        public Vector3i(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// The casts truncate toward zero: (−0.5, 1.9, 2.5) gives (0, 1, 2), where FloorToInt gives
        /// (−1, 1, 2).
        /// </summary>
        public Vector3i(Vector3 v) { x = (int)v.x; y = (int)v.y; z = (int)v.z; }

        public void Set(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public int this[int i]
        {
            // Any index other than 0 or 1 means z, so 2, 5 and −1 all read z; there is no range
            // check.
            get { return i == 0 ? x : i == 1 ? y : z; }
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public static Vector3i operator +(Vector3i a, Vector3i b) { return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3i operator -(Vector3i a, Vector3i b) { return new Vector3i(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3i operator -(Vector3i a) { return new Vector3i(-a.x, -a.y, -a.z); }
        public static Vector3i operator *(Vector3i a, int s) { return new Vector3i(a.x * s, a.y * s, a.z * s); }
        public static Vector3i operator *(int s, Vector3i a) { return a * s; }
        /// <summary>
        /// Integer division truncates toward zero, so (−3, 3, 4) / 2 is (−1, 1, 2); an s of 0
        /// throws DivideByZeroException.
        /// </summary>
        public static Vector3i operator /(Vector3i a, int s) { return new Vector3i(a.x / s, a.y / s, a.z / s); }
        /// <summary>
        /// Multiplying by a float yields a Vector3: (1, 2, 3) × 0.5 is (0.5, 1, 1.5).
        /// </summary>
        public static Vector3 operator *(Vector3i a, float s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        public static bool operator ==(Vector3i a, Vector3i b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3i a, Vector3i b) { return !(a == b); }
        /// <summary>
        /// Widening to float is implicit; narrowing back is explicit and goes through the
        /// truncating constructor.
        /// </summary>
        public static implicit operator Vector3(Vector3i v) { return new Vector3(v.x, v.y, v.z); }
        public static explicit operator Vector3i(Vector3 v) { return new Vector3i(v); }

        public static Vector3i Min(Vector3i a, Vector3i b) { return new Vector3i(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        public static Vector3i Max(Vector3i a, Vector3i b) { return new Vector3i(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
        public static Vector3i FloorToInt(Vector3 v) { return new Vector3i(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z)); }
        public static Vector3i RoundToInt(Vector3 v) { return new Vector3i(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)); }
        public static Vector3i CeilToInt(Vector3 v) { return new Vector3i(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y), Mathf.CeilToInt(v.z)); }

        public int DistanceSquared(Vector3i o) { int dx = x - o.x, dy = y - o.y, dz = z - o.z; return dx * dx + dy * dy + dz * dz; }
        /// <summary>
        /// The squared distance is summed in int, then square-rooted: (0, 0, 0) to (3, 4, 0) gives
        /// 25, then 5.
        /// </summary>
        public float Distance(Vector3i o) { return Mathf.Sqrt(DistanceSquared(o)); }

        public bool Equals(Vector3i o) { return x == o.x && y == o.y && z == o.z; }
        public override bool Equals(object obj) { return obj is Vector3i && Equals((Vector3i)obj); }
        /// <summary>
        /// Each component is scaled by its own large constant and the results are xored; unchecked
        /// lets the products wrap instead of throwing.
        /// </summary>
        public override int GetHashCode() { unchecked { return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791); } }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>Integer 2D position (x, y), e.g. a height-map cell or an xz column.</summary>
    [ProtoContract]
    [Serializable]
    public struct Vector2i : IEquatable<Vector2i>
    {
        [ProtoMember(1)] public int x;
        [ProtoMember(2)] public int y;

        public static readonly Vector2i zero = new Vector2i(0, 0);
        public static readonly Vector2i one = new Vector2i(1, 1);

        public Vector2i(int x, int y) { this.x = x; this.y = y; }

        public static Vector2i operator +(Vector2i a, Vector2i b) { return new Vector2i(a.x + b.x, a.y + b.y); }
        public static Vector2i operator -(Vector2i a, Vector2i b) { return new Vector2i(a.x - b.x, a.y - b.y); }
        public static bool operator ==(Vector2i a, Vector2i b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2i a, Vector2i b) { return !(a == b); }
        public static implicit operator Vector2(Vector2i v) { return new Vector2(v.x, v.y); }

        public bool Equals(Vector2i o) { return x == o.x && y == o.y; }
        public override bool Equals(object obj) { return obj is Vector2i && Equals((Vector2i)obj); }
        /// <summary>
        /// Only x is scaled, by 397, before the xor with y; unchecked lets the product wrap.
        /// </summary>
        public override int GetHashCode() { unchecked { return x * 397 ^ y; } }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    /// <summary>Integer box between min and max (inclusive).</summary>
    public struct BoundsI
    {
        public Vector3i min;
        public Vector3i max;
        public BoundsI(Vector3i min, Vector3i max) { this.min = min; this.max = max; }
    }
}
