/*
 * Toggles bold, italic, underline, strikethrough, superscript and subscript over the selection the
 * text selector reports when each method is called. Every setter reads the range afresh and maps
 * true to the input field's Set call and false to its Un call over the same start and end indices.
 * It shares _textSelector and _inputField with the rest of the editor class.
 */
namespace RichTextControl.NewEditor
{
    /// <summary>
    /// The toolbar's on/off styles, set or cleared on the input field over the current selection like the other
    /// character formatting.
    /// </summary>
    public partial class RichTextEditor
    {
        public void SetBold( bool isBold )
        {
            // The range is read here, not cached, so two calls may act on different ranges if the
            // selection moves between them.
            var charIdx = _textSelector.GetCharIdx();
            if( isBold ) _inputField.SetBold( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnBold( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetItalic( bool isItalic )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( isItalic ) _inputField.SetItalic( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnItalic( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetUnderline( bool isUnderline )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( isUnderline ) _inputField.SetUnderline( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnUnderline( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetStrike( bool isStrike )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( isStrike ) _inputField.SetStrike( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnStrike( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetSupMark( bool isSupMark )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( isSupMark ) _inputField.SetSup( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnSup( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetSubMark( bool isSubMark )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( isSubMark ) _inputField.SetSub( charIdx.StartCharIdx , charIdx.EndCharIdx );
            else _inputField.UnSub( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }
    }
}
