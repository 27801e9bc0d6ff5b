namespace RichText.Core.Display
{
    /// <summary>
    /// A graphic showing rich text: Text holds the tags, PlainText the characters shown.
    /// </summary>
    public interface IRichText
    {
        string Text { get; set; }
        string PlainText { get; }
    }
}
