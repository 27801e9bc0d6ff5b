namespace RichTextControl.Editor.Behavior
{
    /// <summary>
    /// Bullet kinds for list items. Values follow declaration order from None = 0, so append new
    /// kinds and do not reorder existing ones.
    /// </summary>
    public enum MarkType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 实心圆
        /// </summary>
        FillBigCircle,

        /// <summary>
        /// 实心方块
        /// </summary>
        FillSquare,

        /// <summary>
        /// 实心菱形
        /// </summary>
        FillDiamond,

        /// <summary>
        /// 空心方块
        /// </summary>
        HollowSquare,

        /// <summary>
        /// 勾
        /// </summary>
        Mark,

        /// <summary>
        /// 箭头
        /// </summary>
        Arrow,

        /// <summary>
        /// 实心圆点
        /// </summary>
        FillCircle

    }
}
