namespace RalvoRo.ChemistryEngine.Common
{
    /// <summary>
    /// Values are implicit, running 0 to 3 in declaration order.
    /// </summary>
    enum LogType
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        Info,
        /// <summary>
        /// 警告信息
        /// </summary>
        Warn,
        /// <summary>
        /// 调试信息
        /// </summary>
        Debug,
        /// <summary>
        /// 错误信息
        /// </summary>
        Error
    }
}
