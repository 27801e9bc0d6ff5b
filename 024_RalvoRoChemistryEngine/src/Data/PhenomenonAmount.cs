namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 现象的数量
    /// </summary>
    public enum PhenomenonAmount
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 少量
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
