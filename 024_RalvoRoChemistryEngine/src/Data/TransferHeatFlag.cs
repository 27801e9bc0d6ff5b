namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 热量传递状态 - 升温、降温(负降温)
    /// </summary>
    public enum TransferHeatFlag
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 传递热量
        /// </summary>
        TransferForHeat = 1,
        /// <summary>
        /// 传递冷量(负降温)
        /// </summary>
        TransferForCool = 2
    }
}
