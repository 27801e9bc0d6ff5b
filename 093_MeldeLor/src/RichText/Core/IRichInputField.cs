namespace RichText.Core
{
    /// <summary>
    /// An input field that edits rich text: Text holds the text with its tags.
    /// </summary>
    public interface IRichInputField
    {
        string Text { get; set; }
    }
}
