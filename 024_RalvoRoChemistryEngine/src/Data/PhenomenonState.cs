namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 变化
    /// </summary>
    public enum PhenomenonState
    {
        /// <summary>
        /// Disappear takes the implicit value 2. PhenomenonStrength below runs 1 to 3 implicitly
        /// after None.
        /// </summary>
        None = 0,
        /// <summary>
        /// 出现
        /// </summary>
        Appear = 1,
        /// <summary>
        /// 消失
        /// </summary>
        Disappear,
    }

    /// <summary>
    /// 强弱
    /// </summary>
    public enum PhenomenonStrength
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 弱
        /// </summary>
        Week,
        /// <summary>
        /// 中
        /// </summary>
        Middle,
        /// <summary>
        /// 强
        /// </summary>
        Strong
    };
}
