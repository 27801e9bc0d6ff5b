namespace RichTextControl.Editor.ColorPicker
{
    /// <summary>
    /// The older toolbar's colour picker: MeldeLor's toolbar colour picker under the name the panel uses.
    /// </summary>
    public class ColorPickerBehavior : MeldeLor.UI.TextEditor.ColorPickerBehavior
    {
    }
}
