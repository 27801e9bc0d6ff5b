namespace Inspector.UI
{
    /// <summary>The values a SlidingInput takes.</summary>
    public enum SlidingInputValueType
    {
        Int = 0,
        Float = 1,
    }
}
