// Part of the Unity engine stand-in (stubs/UnityEngine): the physics types that 148_RenlaVia
// uses. They keep their data; rays are cast in PhysicsRaycastColliders.cs, and bodies move, collide and
// send trigger messages only when Physics.Simulate steps them (PhysicsWorld.cs).
namespace UnityEngine
{
    /// <summary>
    /// Rigidbody, collider, collision and hit types keep their settings as plain fields, and
    /// Physics keeps ignored collider pairs in one static set, keyed by both instance IDs with the
    /// lower one in the high 32 bits, so either argument order finds the same pair.
    /// </summary>
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }

    public partial class Rigidbody : Component
    {
        private bool _centerOfMassSet;
        private Vector3 _centerOfMass;

        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        /// <summary>The force added since the body was made (no simulation consumes it).</summary>
        public Vector3 accumulatedForce;

        public Vector3 centerOfMass
        {
            // An unset center of mass reads as zero in this stub, while Unity computes it from the
            // body's colliders.
            get { return _centerOfMassSet ? _centerOfMass : Vector3.zero; }
            set { _centerOfMass = value; _centerOfMassSet = true; }
        }

        public void ResetCenterOfMass()
        {
            _centerOfMassSet = false;
        }

        public void AddForce(Vector3 force)
        {
            accumulatedForce += force;
        }
    }

    public partial class Collider : Component
    {
        public bool isTrigger;
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }

    public partial struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    /// <summary>What a collision message receives: the other body and the contact points.</summary>
    public partial class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts = new ContactPoint[0];

        public Transform transform
        {
            get { return gameObject != null ? gameObject.transform : null; }
        }
    }

    public partial struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public partial class Physics
    {
        private static readonly System.Collections.Generic.HashSet<long> ignoredPairs = new System.Collections.Generic.HashSet<long>();

        /// <summary>Keeps which collider pairs ignore each other.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            long key = PairKey(collider1, collider2);
            if (ignore)
            {
                ignoredPairs.Add(key);
            }
            else
            {
                ignoredPairs.Remove(key);
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return ignoredPairs.Contains(PairKey(collider1, collider2));
        }

        /// <summary>The nearest collider on the default layers (see PhysicsRaycastColliders.cs).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return CastNearest(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        private static long PairKey(Collider a, Collider b)
        {
            long x = a.GetInstanceID();
            long y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
        }
    }
}
