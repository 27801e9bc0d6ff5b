namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 热量
    /// </summary>
    public enum HeatAmount
    {
        /// <summary>
        /// Values rise with the amount, so members can be compared numerically.
        /// </summary>
        None = 0,
        /// <summary>
        /// 少许
        /// </summary>
        Little = 1,
        /// <summary>
        /// 适量
        /// </summary>
        Middle = 2,
        /// <summary>
        /// 大量
        /// </summary>
        Much = 3
    }
}
