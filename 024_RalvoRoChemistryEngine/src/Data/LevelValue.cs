namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// Values 0 to 3 rise with strength, so numeric comparison orders them.
    /// </summary>
    internal enum LevelValue
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 弱
        /// </summary>
        Weak = 1,
        /// <summary>
        /// 中
        /// </summary>
        Medium = 2,
        /// <summary>
        /// 强
        /// </summary>
        Strong = 3
    };
}
