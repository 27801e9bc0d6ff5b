// Part of the Unity engine stand-in (stubs/UnityEngine): the character controller 132 moves a body with (and a
// collider's enabled switch). There is no
// physics world here, so nothing blocks a move: Move shifts the object's position by the motion (at least
// minMoveDistance long, as Unity skips shorter moves) and reports no collision.
namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public partial class Collider
    {
        public bool enabled { get; set; } = true;
    }

    public partial class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public float minMoveDistance = 0.001f;

        public CollisionFlags Move(Vector3 motion)
        {
            if (enabled && motion.magnitude >= minMoveDistance)
                transform.position += motion;
            return CollisionFlags.None;
        }
    }
}
