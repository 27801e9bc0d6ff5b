namespace RalvoRo.ChemistryEngine.Artifact
{
    /// <summary>
    /// Block, Powder and Flocculent here are 5 to 7, while ShapeType numbers them 1 to 3, so do not
    /// cast between the two enums.
    /// </summary>
    public enum PhaseState
    {
        None = 0,
        Gaseous = 1,
        Liquid = 2,
        Soliquoid = 3,
        Colloid = 4,
        Block = 5,
        /// <summary>
        /// 粉
        /// </summary>
        Powder = 6,
        /// <summary>
        /// 絮状
        /// </summary>
        Flocculent = 7,
    }

    /// <summary>
    /// None is 0, so a default value means no smell.
    /// </summary>
    public enum SmellType
    {
        None,
        /// <summary>
        /// 刺激性气味
        /// </summary>
        Irritant,
        /// <summary>
        /// 臭鸡蛋味
        /// </summary>
        RottenEgg
    }

    /// <summary>
    /// None is 0, so a default value means no flammability class.
    /// </summary>
    public enum Flammability
    {
        None,
        /// <summary>
        /// 可燃
        /// </summary>
        Combustible,
        /// <summary>
        /// 助燃
        /// </summary>
        CombustionAssist,
        /// <summary>
        /// 不燃不助燃
        /// </summary>
        CombustionRetardant
    }
}
