/*
 * Applies character formatting from the toolbar to the current selection in the editing input
 * field. Most methods first ask the TextSelector for the selected start and end character indices,
 * then forward that range and the value to the matching input-field call. Char spacing is the
 * exception: it is a whole-text value, set on the display control and on the RichText inside the
 * input field.
 */
namespace RichTextControl.NewEditor
{
    using MeldeLor.UI.TextEditor.Interface;
    using RichText.Core;
    using RichText.InputField;
    using UnityEngine;

    public partial class RichTextEditor : IRichText
    {
        private readonly IRichTextControl _richText;
        private readonly IRichInputField _inputField;
        private readonly TextSelector _textSelector;

        System.Action<int, int> _act;

        public RichTextEditor( IRichTextControl richText , IRichInputField inputField )
        {
            _richText = richText;
            _inputField = inputField;
            // TextSelector is given the concrete RichInputField. Any other IRichInputField
            // implementation reaches it as null through the `as` cast.
            _textSelector = new TextSelector( inputField as RichInputField );
        }

        public void SetFont( string fontName )
        {
            var charIdx = _textSelector.GetCharIdx();
            _inputField.SetFont( charIdx.StartCharIdx , charIdx.EndCharIdx , fontName );
        }

        public void SetFontSize( int fontSize )
        {
            var charIdx = _textSelector.GetCharIdx();
            _inputField.SetSize( charIdx.StartCharIdx , charIdx.EndCharIdx , fontSize );
        }

        public string GetHyperlink()
        {
            var charIdx = _textSelector.GetCharIdx();
            return _inputField.GetHyperlink( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        /// <summary>
        /// A null or empty link does nothing, so any link already on the selection stays. Otherwise
        /// the range is underlined, given a fixed background colour and bound to the URL, in that
        /// order.
        /// </summary>
        public void SetHyperlink( string link )
        {
            var charIdx = _textSelector.GetCharIdx();
            if( !string.IsNullOrEmpty( link ) )
            {
                _inputField.SetUnderline( charIdx.StartCharIdx , charIdx.EndCharIdx );
                _inputField.SetBgColor( charIdx.StartCharIdx , charIdx.EndCharIdx , new Color( 0.61f , 1f , 1f ) );
                _inputField.SetHyperlink( charIdx.StartCharIdx , charIdx.EndCharIdx , link );
            }
        }

        /// <summary>
        /// Removes underline and background colour on the whole range along with the link. This
        /// includes any the user set separately, since the input field is given only the range.
        /// </summary>
        public void UnHyperlink()
        {
            var charIdx = _textSelector.GetCharIdx();
            _inputField.UnUnderline( charIdx.StartCharIdx , charIdx.EndCharIdx );
            _inputField.UnBgColor( charIdx.StartCharIdx , charIdx.EndCharIdx );
            _inputField.UnHyperlink( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        public void SetFontColor( Color color )
        {
            var charIdx = _textSelector.GetCharIdx();
            _inputField.SetColor( charIdx.StartCharIdx , charIdx.EndCharIdx , color );
        }
        public void SetBackgroundColor( Color color )
        {
            var charIdx = _textSelector.GetCharIdx();

            _inputField.SetBgColor( charIdx.StartCharIdx , charIdx.EndCharIdx , color );
        }
        public void UnBackgroundColor()
        {
            var charIdx = _textSelector.GetCharIdx();
            _inputField.UnBgColor( charIdx.StartCharIdx , charIdx.EndCharIdx );
        }

        /// <summary>
        /// Applies to the whole text rather than the selection. It takes the first RichText found
        /// under the input field's GameObject, which requires the concrete RichInputField.
        /// </summary>
        public void SetCharSpacing(float value)
        {
            _richText.CharSpacing = value;
            var inputRichText = ( _inputField as RichInputField ).gameObject.GetComponentInChildren<global::RichText.Core.RichText>();
            inputRichText.CharSpacing = value;
        }
    }
}
