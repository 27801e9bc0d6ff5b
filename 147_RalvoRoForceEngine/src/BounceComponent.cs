/*
 * Declares bounce settings, an enable flag and a surface material number, for physics components.
 */
namespace RalvoRo.ForceEngine
{
    public abstract class BounceComponent : BasePhysicsComponent
    {
        public abstract bool IsEnable { get; set; }

        public abstract int SurfaceMaterial { get; set; }
    }
}
