// Part of the Unity engine stand-in (stubs/UnityEngine): the sphere collider 130's ControllerEntryWarp gives a VR
// controller as its trigger. Data only (there is no physics world); trigger messages come from whoever sends them.
namespace UnityEngine
{
    public partial class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
}
