// Part of the Unity engine stand-in: RaycastAll limited to a layer mask (155's decoration modifier). Like the other ray
// queries it hits nothing, as there is no physics world here.
namespace UnityEngine
{
    public partial class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return RaycastAll(ray, maxDistance);
        }
    }
}
