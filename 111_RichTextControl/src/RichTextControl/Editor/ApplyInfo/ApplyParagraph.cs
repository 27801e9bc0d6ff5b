using UnityEngine;

namespace RichTextControl.Editor.ApplyInfo
{
    /// <summary>
    /// Whole-text settings from AlignBehavior and LayoutBehavior, set on the control and on the editor's input field
    /// alike, so both lay the text out the same way.
    /// </summary>
    public class ApplyParagraph : ApplyInfo
    {
        public void SetJustify(TextAnchor anchor)
        {
            EditInfo.RichText.alignment = anchor;
            EditInfo.InputField.Alignment = anchor;
        }

        public void OnCharspacingValueChanged(float value)
        {
            EditInfo.RichText.CharSpacing = value;
        }

        public void OnParagraphRowspacingValueChanged(float value)
        {
            EditInfo.RichText.lineSpacing = value;
            EditInfo.InputField.LineSpacing = value;
        }
    }
}
