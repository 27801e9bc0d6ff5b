namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 电极接触条件
    /// <para>1.阳极材料</para>
    /// <para>2.阴极材料</para>
    /// <para>3.电解质材料</para>
    /// <para>4.电子转移数量</para>
    /// </summary>
    class ElectrodeCondition
    {
        /// <summary>
        /// 阳极材料
        /// </summary>
        public MatterCondition[] anodeMatters;
        /// <summary>
        /// 阴极材料
        /// </summary>
        public MatterCondition[] cathodeMatters;
        /// <summary>
        /// 电解质材料
        /// </summary>
        public MatterCondition[] elecMatters;
        /// <summary>
        /// 电子转移数量
        /// </summary>
        public double transElectron;
    }
}
