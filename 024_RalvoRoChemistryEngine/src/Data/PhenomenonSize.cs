namespace RalvoRo.ChemistryEngine.Data
{
    // 气泡大小
    public enum PhenomenonSize
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 小
        /// </summary>
        Small = 1,
        /// <summary>
        /// 中
        /// </summary>
        Middle = 2,
        /// <summary>
        /// 大
        /// </summary>
        Big = 3
    }
}
