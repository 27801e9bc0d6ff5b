using System.Collections.Generic;
using RichTextControl.Editor.Interface;

namespace RichTextControl.Editor.ApplyInfo
{
    /// <summary>
    /// Reads the formatting of the editor's input field: the character before a caret position, or each character
    /// of a range.
    /// </summary>
    public static class ParagraphHelper
    {
        /// <summary>
        /// The character just before the caret; null at the start of the text.
        /// </summary>
        public static RichTextInfoBrige GetCaretCharInfo(IEditInfo editInfo, int index)
        {
            if (index <= 0) return null;
            var i = index - 1;
            var input = editInfo.InputField;
            return new RichTextInfoBrige
            {
                Font = input.GetFont(i, i),
                FontSize = input.GetSize(i, i),
                IsBold = input.GetBold(i, i),
                IsItalic = input.GetItalic(i, i),
                IsUnderline = input.GetUnderline(i, i),
                IsStrike = input.GetStrike(i, i),
                IsSubMark = input.GetSub(i, i),
                IsSupMark = input.GetSup(i, i),
                Color = input.GetColor(i, i),
                BackgroundColor = input.GetBgColor(i, i),
                CharSpacing = editInfo.RichText.CharSpacing,
                LineSpacing = input.LineSpacing,
                Alignment = input.Alignment
            };
        }

        /// <summary>
        /// The characters from startIndex up to endIndex (either order), each as GetCaretCharInfo reads it.
        /// </summary>
        public static List<RichTextInfoBrige> GetRangeCharInfos(IEditInfo editInfo, int startIndex, int endIndex)
        {
            if (startIndex > endIndex)
            {
                var t = endIndex;
                endIndex = startIndex;
                startIndex = t;
            }
            var ret = new List<RichTextInfoBrige>();
            for (var i = startIndex + 1; i <= endIndex; i++)
            {
                var info = GetCaretCharInfo(editInfo, i);
                if (info != null) ret.Add(info);
            }
            return ret;
        }
    }
}
