using UnityEngine;

namespace RichTextControl.Editor.ApplyInfo
{
    /// <summary>
    /// The formatting of a character of the editor's input field (ParagraphHelper), which the toolbar sections show.
    /// The flags start set, so that ANDing a selection's characters into a new one keeps those all of them have.
    /// </summary>
    public class RichTextInfoBrige
    {
        public string Font { get; set; }
        public int FontSize { get; set; }
        public bool IsBold { get; set; } = true;
        public bool IsItalic { get; set; } = true;
        public bool IsUnderline { get; set; } = true;
        public bool IsStrike { get; set; } = true;
        public bool IsSubMark { get; set; } = true;
        public bool IsSupMark { get; set; } = true;
        public Color Color { get; set; }
        public Color BackgroundColor { get; set; }
        public float CharSpacing { get; set; }
        public float LineSpacing { get; set; }
        public TextAnchor Alignment { get; set; }
    }
}
