namespace RalvoRo
{
    /// <summary>
    /// json flag of transition data
    /// </summary>
    public enum JsonFlag
    {
        /// <summary>
        /// 所有的变长
        /// </summary>
        ALL = 0x00FFFFFF,
        /// <summary>
        /// 转换为json对象传递给底层
        /// </summary>
        ToEngine = 0x00000001,
    }
}
