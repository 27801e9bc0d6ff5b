namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 运动类型
    /// </summary>
    public enum MoveType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 随机
        /// </summary>
        Random = 1,
        /// <summary>
        /// 涨落 - 上下波动
        /// </summary>
        Fluctuate = 2
    }
}
