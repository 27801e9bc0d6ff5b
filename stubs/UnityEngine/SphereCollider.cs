// Part of the Unity engine stand-in (stubs/UnityEngine): the sphere collider 130's ControllerEntryWarp gives a VR
// controller as its trigger. Rays hit it (PhysicsRaycastColliders.cs); trigger messages come from PhysicsWorld.cs or whoever sends them.
namespace UnityEngine
{
    public partial class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
}
