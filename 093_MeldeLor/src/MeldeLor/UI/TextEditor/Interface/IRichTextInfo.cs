namespace MeldeLor.UI.TextEditor.Interface
{
    /// <summary>
    /// The styles of the text under the caret or selection, which a formatting toolbar shows (RichTextEditor.UpdateUi).
    /// </summary>
    public interface IRichTextInfo
    {
        string Font { get; }
        int FontSize { get; }
        bool IsBold { get; }
        bool IsItalic { get; }
        bool IsUnderline { get; }
        bool IsStrike { get; }
        bool IsSupMark { get; }
        bool IsSubMark { get; }
        bool IsHyperlink { get; }
    }
}
