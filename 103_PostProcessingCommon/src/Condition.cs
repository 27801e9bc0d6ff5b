namespace PostProcessing.Common
{
    #region Json的中间类型条件
    /// <summary>
    /// Json条件枚举
    /// </summary>
    internal enum Condition
    {
        /// <summary>
        /// 数组条件
        /// </summary>
        InArray,
        /// <summary>
        /// 对象条件
        /// </summary>
        InObject,
        /// <summary>
        /// 不是属性条件
        /// </summary>
        NotAProperty,
        /// <summary>
        /// 属条件
        /// </summary>
        Property,
        /// <summary>
        /// 值条件
        /// </summary>
        Value
    }
    #endregion
}
