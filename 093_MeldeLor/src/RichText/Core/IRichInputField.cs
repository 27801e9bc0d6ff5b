/*
 * Defines what a rich-text input field offers: access to the whole tagged text, paragraph
 * alignment and line spacing, and style operations over a character range. Each style has a Get
 * that reports one value for the range. Bold, italic, underline, strike, sub and sup have Set and
 * Un pairs without a value. Font, size and color are only set with a value, while background color
 * and hyperlink can also be removed.
 */
using UnityEngine;

namespace RichText.Core
{
    /// <summary>
    /// An input field that edits rich text: Text holds the text with its tags; the range operations (first and last
    /// character index) add or remove a style's tags over those characters.
    /// </summary>
    public interface IRichInputField
    {
        /// <summary>
        /// The text includes its tags, while Length and every startCharIdx and endCharIdx count
        /// characters.
        /// </summary>
        string Text { get; set; }
        int Length { get; }
        TextAnchor Alignment { get; set; }
        float LineSpacing { get; set; }
        /// <summary>
        /// Each getter returns one value for the whole range; what a mixed range yields is up to
        /// the implementation.
        /// </summary>
        string GetFont(int startCharIdx, int endCharIdx);
        void SetFont(int startCharIdx, int endCharIdx, string font);
        int GetSize(int startCharIdx, int endCharIdx);
        void SetSize(int startCharIdx, int endCharIdx, int size);
        bool GetBold(int startCharIdx, int endCharIdx);
        /// <summary>
        /// Set and Un add or remove the style's tags over the range and take no value.
        /// </summary>
        void SetBold(int startCharIdx, int endCharIdx);
        void UnBold(int startCharIdx, int endCharIdx);
        bool GetItalic(int startCharIdx, int endCharIdx);
        void SetItalic(int startCharIdx, int endCharIdx);
        void UnItalic(int startCharIdx, int endCharIdx);
        bool GetUnderline(int startCharIdx, int endCharIdx);
        void SetUnderline(int startCharIdx, int endCharIdx);
        void UnUnderline(int startCharIdx, int endCharIdx);
        bool GetStrike(int startCharIdx, int endCharIdx);
        void SetStrike(int startCharIdx, int endCharIdx);
        void UnStrike(int startCharIdx, int endCharIdx);
        bool GetSub(int startCharIdx, int endCharIdx);
        void SetSub(int startCharIdx, int endCharIdx);
        void UnSub(int startCharIdx, int endCharIdx);
        bool GetSup(int startCharIdx, int endCharIdx);
        void SetSup(int startCharIdx, int endCharIdx);
        void UnSup(int startCharIdx, int endCharIdx);
        Color GetColor(int startCharIdx, int endCharIdx);
        /// <summary>
        /// Text and background colors are set from a Color; only the background has an Un to remove
        /// it.
        /// </summary>
        void SetColor(int startCharIdx, int endCharIdx, Color col);
        Color GetBgColor(int startCharIdx, int endCharIdx);
        void SetBgColor(int startCharIdx, int endCharIdx, Color col);
        void UnBgColor(int startCharIdx, int endCharIdx);
        string GetHyperlink(int startCharIdx, int endCharIdx);
        /// <summary>
        /// The url is what the hyperlink tag carries, and UnHyperlink removes the link from the
        /// range.
        /// </summary>
        void SetHyperlink(int startCharIdx, int endCharIdx, string url);
        void UnHyperlink(int startCharIdx, int endCharIdx);
    }
}
