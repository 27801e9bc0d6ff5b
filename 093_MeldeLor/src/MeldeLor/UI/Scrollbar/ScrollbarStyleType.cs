namespace MeldeLor.UI
{
    /// <summary>
    /// A scroll bar's look: Normal has the arrow buttons ("up", "down") at its ends, Level is the bare track.
    /// </summary>
    public enum ScrollbarStyleType
    {
        Normal = 0,
        Level = 1,
    }
}
