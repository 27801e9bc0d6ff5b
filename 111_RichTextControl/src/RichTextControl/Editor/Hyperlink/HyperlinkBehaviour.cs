namespace RichTextControl.Editor.Hyperlink
{
    /// <summary>
    /// The older toolbar's link panel: MeldeLor's toolbar link panel under the name the panel uses.
    /// </summary>
    public class HyperlinkBehaviour : MeldeLor.UI.TextEditor.HyperlinkBehaviour
    {
    }
}
