namespace EBookWindow.Scripts.ReadingGlass
{
    /// <summary>
    /// Chooses whether the magnifier works in book or picture mode.
    /// </summary>
    public enum ReadingMode
    {
        book,
        picture,
    }
}
