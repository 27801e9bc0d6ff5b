// Part of the Unity engine stand-in: the Rigidbody and collider members 018's blueprint nodes set (drag,
// interpolation). They keep their data; nothing is simulated.
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public partial class Rigidbody
    {
        public float drag;
        public RigidbodyInterpolation interpolation;
    }
}
