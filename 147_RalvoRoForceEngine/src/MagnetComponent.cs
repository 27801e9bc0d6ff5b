namespace RalvoRo.ForceEngine
{
    /// <summary>
    /// A magnet: it attracts the iron (and a static iron attracts it) within OuterRadius, with a strength made of
    /// K, B and the surface area (see ForceMagnetHelper).
    /// </summary>
    public abstract class MagnetComponent : BasePhysicsComponent
    {
        /// <summary>A static magnet stays put and pulls the irons; a moving one is pulled to static irons.</summary>
        public abstract bool IsStatic { get; set; }
        public abstract float KCoefficient { get; set; }
        public abstract float OuterRadius { get; set; }
        public abstract float BMagnitude { get; set; }
        public abstract float SSuperficialArea { get; set; }
        /// <summary>Whether the magnet attracts (is counted by ForceMagnetMgr as a magnet).</summary>
        public abstract bool Attract { get; set; }
    }

    /// <summary>Iron that magnets attract while it is enabled.</summary>
    public abstract class IronComponent : BasePhysicsComponent
    {
        public abstract bool Enable { get; set; }
    }
}
