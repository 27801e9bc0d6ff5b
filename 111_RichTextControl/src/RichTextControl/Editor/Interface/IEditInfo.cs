/*
 * Groups the rich text control, input field, text selector and hyperlink click handler so that
 * editing code can share them through one object.
 */
using RichText.Core;

namespace RichTextControl.Editor.Interface
{
    public interface IEditInfo
    {
        IRichTextControl RichText { get; set; }
        IRichInputField InputField { get; set; }
        global::RichTextControl.TextSelector TextSelector { get; set; }
        OnClickHyperlink OnClickHyperlink { get; set; }
    }
}
