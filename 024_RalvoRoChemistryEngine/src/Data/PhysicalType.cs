namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// Invalid is 0, so an unset value is never a valid form.
    /// </summary>
    public enum PhysicalType
    {
        Invalid = 0,
        /// <summary>
        /// 固体
        /// </summary>
        Solid = 1,
        /// <summary>
        /// 液体
        /// </summary>
        Liquid = 2,
        /// <summary>
        /// 气体
        /// </summary>
        Gas = 3,
        /// <summary>
        /// 溶液
        /// </summary>
        Solution = 4

    }
}
