// Part of the Unity engine stand-in: RaycastAll limited to a layer mask (155's decoration modifier): the colliders on the
// mask's layers, nearest first (PhysicsRaycastColliders.cs).
namespace UnityEngine
{
    public partial class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return CastRay(ray, maxDistance, layerMask).ToArray();
        }
    }
}
