namespace RenlaVia
{
    /// <summary>
    /// How two mechanic objects are linked (MechanicEngine.LinkTwoObject).
    /// </summary>
    public enum LinkType
    {
        None,
        /// <summary>The from object hangs on the to object and becomes its child.</summary>
        HookToObject,
        /// <summary>Hook to a point; the direction follows the two hook positions.</summary>
        HookToPoint,
        /// <summary>A rope between two hook positions.</summary>
        Line,
        /// <summary>Surface contact in a fixed direction (collisions, friction).</summary>
        Contact
    }

    /// <summary>
    /// Returns the current world position of a hook point on an object.
    /// </summary>
    public delegate UnityEngine.Vector3 HookPositionGetter();

    /// <summary>
    /// A rope link: its direction runs between the two hook positions as they move.
    /// </summary>
    internal class LineLinkData : RelativeLinkDirectionLinkData
    {
        public LineLinkData(MechanicObject linkObject, MechanicObject fromObject) : base(LinkType.Line, linkObject, fromObject)
        {
        }

        public LineLinkData(MechanicObject linkObject, HookPositionGetter fromObjectHookPositionGetter, HookPositionGetter toObjectHookPositionGetter)
            : base(LinkType.Line, linkObject, fromObjectHookPositionGetter, toObjectHookPositionGetter)
        {
        }
    }

    /// <summary>
    /// Values returned by Pulley.GetPulleyType: 1 a fixed pulley lifting a load, 2 a moving pulley.
    /// </summary>
    public enum PulleyType
    {
        GetPower = 1,
        UsePower = 2
    }
}
