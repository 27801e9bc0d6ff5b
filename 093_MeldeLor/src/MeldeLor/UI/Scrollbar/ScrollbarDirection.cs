namespace MeldeLor.UI
{
    /// <summary>
    /// The way a ScrollbarExtend's value grows; the values are uGUI's Scrollbar.Direction ones.
    /// </summary>
    public enum ScrollbarDirection
    {
        LeftToRight = 0,
        RightToLeft = 1,
        BottomToTop = 2,
        TopToBottom = 3,
    }
}
