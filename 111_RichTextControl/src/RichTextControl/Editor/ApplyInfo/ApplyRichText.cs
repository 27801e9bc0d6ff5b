/*
 * Turns toolbar actions into formatting calls on the editor's input field, each applied to the
 * character range selected at the moment of the call. Every method reads the selection afresh from
 * EditInfo's text selector and passes its start and end indices on. For on/off styles, a true
 * argument applies the style and false removes it over the same range. Font name, size and colors
 * are only set, except the background color, which also has a removal; the hyperlink can be read
 * back for the same range.
 */
using RichTextControl.Editor.Interface.TextSelector;
using UnityEngine;

namespace RichTextControl.Editor.ApplyInfo
{
    /// <summary>
    /// Character formatting from BasicPropertiesBehavior, set or cleared on the editor's input field over its current
    /// selection; the input field's text then reaches the control.
    /// </summary>
    public class ApplyRichText : ApplyInfo
    {
        private CharIdx Selection
        {
            // Not cached: each read asks the selector again, so a selection change between two
            // calls is followed.
            get { return EditInfo.TextSelector.GetCharIdx(); }
        }

        public void OnFontStyle(string fontName)
        {
            var c = Selection;
            EditInfo.InputField.SetFont(c.StartCharIdx, c.EndCharIdx, fontName);
        }

        public void OnFontSize(int fontSize)
        {
            var c = Selection;
            EditInfo.InputField.SetSize(c.StartCharIdx, c.EndCharIdx, fontSize);
        }

        public void OnBold(bool isBold)
        {
            var c = Selection;
            if (isBold) EditInfo.InputField.SetBold(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnBold(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnItalic(bool isItalic)
        {
            var c = Selection;
            if (isItalic) EditInfo.InputField.SetItalic(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnItalic(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnUnderline(bool isUnderline)
        {
            var c = Selection;
            if (isUnderline) EditInfo.InputField.SetUnderline(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnUnderline(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnStrike(bool isStrike)
        {
            var c = Selection;
            if (isStrike) EditInfo.InputField.SetStrike(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnStrike(c.StartCharIdx, c.EndCharIdx);
        }

        /// <summary>
        /// Reads back the link over the same range the setters use.
        /// </summary>
        public string GetHyperlink()
        {
            var c = Selection;
            return EditInfo.InputField.GetHyperlink(c.StartCharIdx, c.EndCharIdx);
        }

        /// <summary>
        /// An empty link removes the link over the selection.
        /// </summary>
        public void OnHyperlink(string link)
        {
            var c = Selection;
            // A null link is treated like an empty one and also removes the link.
            if (!string.IsNullOrEmpty(link)) EditInfo.InputField.SetHyperlink(c.StartCharIdx, c.EndCharIdx, link);
            else EditInfo.InputField.UnHyperlink(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnFontColor(Color color)
        {
            var c = Selection;
            EditInfo.InputField.SetColor(c.StartCharIdx, c.EndCharIdx, color);
        }

        public void OnBackgroundColor(Color color)
        {
            var c = Selection;
            EditInfo.InputField.SetBgColor(c.StartCharIdx, c.EndCharIdx, color);
        }

        /// <summary>
        /// Clears the background color over the selection; font color has no such counterpart here.
        /// </summary>
        public void OnUnBackgroundColor()
        {
            var c = Selection;
            EditInfo.InputField.UnBgColor(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnSupMark(bool isSupMark)
        {
            var c = Selection;
            if (isSupMark) EditInfo.InputField.SetSup(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnSup(c.StartCharIdx, c.EndCharIdx);
        }

        public void OnSubMark(bool isSubMark)
        {
            var c = Selection;
            if (isSubMark) EditInfo.InputField.SetSub(c.StartCharIdx, c.EndCharIdx);
            else EditInfo.InputField.UnSub(c.StartCharIdx, c.EndCharIdx);
        }
    }
}
