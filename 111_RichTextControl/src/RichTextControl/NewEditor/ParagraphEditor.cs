/*
 * Applies paragraph-level settings from the toolbar to the whole text. Line spacing and alignment
 * are written to both the displayed rich text control and the editing input field, so the two
 * render alike.
 */
namespace RichTextControl.NewEditor
{
    using MeldeLor.UI.TextEditor.Interface;
    using UnityEngine;
    using RichText.Core;

    public class ParagraphEditor : IParagraph
    {
        private readonly IRichTextControl _richText;
        private readonly IRichInputField _inputField;

        public ParagraphEditor( IRichTextControl richText , IRichInputField inputField )
        {
            _richText = richText;
            _inputField = inputField;
        }

        /// <summary>
        /// The integer is cast straight to TpcMode, so it must be a defined enum value. The `as`
        /// cast yields null unless the control is the concrete RichTextControl, and the property
        /// assignment then throws NullReferenceException.
        /// </summary>
        public void SetTextDirction( int direction )
        {
            (_richText as RichTextControl).TpcMode = (TpcMode)direction;
        }

        public void SetJustify()
        {
        }

        public void SetRowspacing( float value )
        {
            _richText.lineSpacing = value;
            _inputField.LineSpacing = value;
        }

        public void SetTextAnchor( TextAnchor textAnchor )
        {
            _richText.alignment = textAnchor;
            _inputField.Alignment = textAnchor;
        }
    }
}
