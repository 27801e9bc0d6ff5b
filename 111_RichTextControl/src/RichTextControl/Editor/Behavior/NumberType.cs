namespace RichTextControl.Editor.Behavior
{
    /// <summary>
    /// Numbering kinds for lists. None = 0 is the default value; keep the order fixed, because the
    /// integer values follow it.
    /// </summary>
    public enum NumberType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 阿拉伯数字
        /// </summary>
        NormalNumber,

        /// <summary>
        /// 圆中数字
        /// </summary>
        CircleNumber,

        /// <summary>
        /// 罗马数字
        /// </summary>
        RomanNumeral,

        /// <summary>
        /// 大写
        /// </summary>
        Capital,

        /// <summary>
        /// 反括号中文小写
        /// </summary>
        LowercaseRightParenthesis,

        /// <summary>
        /// 小写
        /// </summary>
        Lowercase,
        
        /// <summary>
        /// 中文
        /// </summary>
        ChineseNumerals
    }
}
