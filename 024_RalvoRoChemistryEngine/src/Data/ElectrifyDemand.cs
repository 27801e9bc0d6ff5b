namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// Electrify is 0, so a default value accepts any voltage.
    /// </summary>
    public enum ElectrifyDemand
    {
        /// <summary>
        /// 通电(任意电压)-默认值
        /// </summary>
        Electrify = 0,
        /// <summary>
        /// 通电(只通常电压，包括0)
        /// </summary>
        PositiveElectricity = 1,
        /// <summary>
        /// 通电(只通反向电压)
        /// </summary>
        NegativeElectricity = 2
    }
}
