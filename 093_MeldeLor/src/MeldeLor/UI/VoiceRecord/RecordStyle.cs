namespace MeldeLor.UI
{
    /// <summary>
    /// The voice recorder's layouts: everything, the base buttons only, the microphone level alone, or everything
    /// but the ruler (the visual view with its play head).
    /// </summary>
    public enum RecordStyle
    {
        ALL = 0,
        BASE = 1,
        PURE_VOICE = 2,
        WITHOUT_RULER = 3,
    }
}
