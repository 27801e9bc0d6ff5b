// Part of the Unity engine stand-in (stubs/UnityEngine): the ray queries 129's laser pointer and canvas raycaster ask
// (Physics.Raycast overloads, RaycastAll, Physics2D.Raycast). 3D rays hit the scene's colliders (PhysicsRaycastColliders.cs); a 2D ray hits nothing.
namespace UnityEngine
{
    public partial class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return CastNearest(ray, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Every hit along the ray (132's camera focus), on the default layers.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return CastRay(ray, maxDistance, DefaultRaycastLayers).ToArray();
        }
    }

    public partial class Collider2D : Behaviour
    {
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
    }

    public partial class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }
    }
}
