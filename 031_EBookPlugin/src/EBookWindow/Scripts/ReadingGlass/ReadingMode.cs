namespace EBookWindow.Scripts.ReadingGlass
{
    /// <summary>
    /// Chooses whether the magnifier works in book or picture mode.
    /// </summary>
    public enum ReadingMode
    {
        book,
        picture,
        // The names the magnifier's window (normal) and minimap (READINGBOOK) use for book mode.
        normal = book,
        READINGBOOK = book,
    }
}
