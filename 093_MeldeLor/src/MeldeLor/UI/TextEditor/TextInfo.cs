using MeldeLor.UI.TextEditor.Interface;
using UnityEngine;

namespace MeldeLor.UI.TextEditor
{
    /// <summary>
    /// The styles of the text under the caret or selection and of its paragraph, which TextEditor shows
    /// (UpdateRichTextUi, UpdateParagraphUi).
    /// </summary>
    public class TextInfo : IRichTextInfo
    {
        public string Font { get; set; }
        public int FontSize { get; set; }
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsUnderline { get; set; }
        public bool IsStrike { get; set; }
        public bool IsSupMark { get; set; }
        public bool IsSubMark { get; set; }
        public bool IsHyperlink { get; set; }
        public bool IsJustify { get; set; }
        public Color TextColor { get; set; }
        public Color TextBackgroundColor { get; set; }
        public float CharSpacing { get; set; }
        public float LineSpacing { get; set; }
        public TextAnchor Alignment { get; set; }
    }
}
