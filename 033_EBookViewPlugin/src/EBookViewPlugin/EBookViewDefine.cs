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
        ExpandWidthHeight,//按百分比绘制widht、height到屏幕上，但不超过屏幕大小
        // The names the reader (031) sets: its default book size (the size given), full screen.
        DefaultSize = StardardScale,
        FullScreen = ExpandWithScreen
    }
    /// <summary>
    /// Whether a view shows one page or a spread of two.
    /// </summary>
    public enum EBookViewType
    {
        NONE,
        SinglePaper,//单页书
        DoublePaper,//双页书
        // A view without paper flipping, in which EPUB chapters report no page count (030's strategy,
        // 031's controller); no view here is of this type.
        HORIZONTAL,
        // The views shown full screen (031 animates them when the book closes).
        FullScreen,
        // The names 030 and 031 give the views: one page (030's BookView_1Page) or a spread of two
        // (BookView_2Page, the desktop's page view); 029 rounds an EPUB chapter's page count up to even
        // in every view.
        View_1Page = SinglePaper,
        VERTICAL = SinglePaper,
        Left = SinglePaper,
        AllAdaptive = SinglePaper,
        SingleTwoDimensions = SinglePaper,
        View_2Pages = DoublePaper,
        Page = DoublePaper,
        DOUBLE = DoublePaper,
        Right = DoublePaper,
        AllAdaptiveDouble = DoublePaper,
        DoubleTwoDimensions = DoublePaper,
        // The mobile layout's view (031): one page at a time, turned sideways.
        HorizontalScroll = SinglePaper,
        Single = HORIZONTAL
    }
}
