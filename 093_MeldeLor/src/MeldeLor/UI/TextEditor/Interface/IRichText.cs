using UnityEngine;

namespace MeldeLor.UI.TextEditor.Interface
{
    /// <summary>
    /// The text a formatting toolbar (RichTextEditor) edits: each toolbar control sets or clears one style on it, e.g.
    /// on the current selection of a rich input field.
    /// </summary>
    public interface IRichText
    {
        void SetFont(string fontName);
        void SetFontSize(int fontSize);
        void SetBold(bool isBold);
        void SetItalic(bool isItalic);
        void SetUnderline(bool isUnderline);
        void SetStrike(bool isStrike);
        void SetFontColor(Color color);
        void SetBackgroundColor(Color color);
        void UnBackgroundColor();
        string GetHyperlink();
        void SetHyperlink(string link);
        void UnHyperlink();
        void SetCharSpacing(float value);
        void SetSupMark(bool isSupMark);
        void SetSubMark(bool isSubMark);
    }
}
