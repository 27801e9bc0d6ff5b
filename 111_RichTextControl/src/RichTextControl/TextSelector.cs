using RichText.InputField;
using RichTextControl.Editor.Interface.TextSelector;
using UnityEngine.Events;

namespace RichTextControl
{
    /// <summary>
    /// The characters selected in an editor's rich input field, as the first and last character index the range
    /// operations take (the anchor may lie after the caret when selecting backwards). A click on a toolbar button ends
    /// the field's edit, which resets its caret: the selection it had then (LastSelection*) is the one meant.
    /// </summary>
    public class TextSelector
    {
        private readonly RichInputField _inputField;

        public TextSelector( RichInputField inputField )
        {
            _inputField = inputField;
        }

        public CharIdx GetCharIdx()
        {
            var anchor = _inputField.SelectionAnchorPosition;
            var focus = _inputField.SelectionFocusPosition;
            if( anchor == focus && !_inputField.IsFocused )
            {
                anchor = _inputField.LastSelectionAnchorPosition;
                focus = _inputField.LastSelectionFocusPosition;
            }
            return new CharIdx
            {
                StartCharIdx = System.Math.Min( anchor , focus ) ,
                EndCharIdx = System.Math.Max( anchor , focus ) - 1
            };
        }
    }

    /// <summary>
    /// Raised when a link in the editor's input field is clicked: the link's characters and its address.
    /// </summary>
    public class OnClickHyperlink : UnityEvent<CharIdx, string>
    {
    }
}
