namespace EBookViewPlugin
{
    /// <summary>
    /// Values set in ChangeMatchMode and handled in MatchModeControll.Update.
    /// </summary>
    public enum BookMatchMode
    {
        None, //不适应
        StardardScale,//标准
        ExpandWithScreen,//与屏幕同样大小
        EqualProbability,//等比缩放
        /// <summary>
        /// Book size follows the canvas in proportion to a 1920x1080 default screen.
        /// </summary>
        ExpandWidthHeight//按百分比绘制widht、height到屏幕上，但不超过屏幕大小
    }
    /// <summary>
    /// Whether a view shows one page or a spread of two.
    /// </summary>
    public enum EBookViewType
    {
        NONE,
        SinglePaper,//单页书
        DoublePaper//双页书
    }
}
