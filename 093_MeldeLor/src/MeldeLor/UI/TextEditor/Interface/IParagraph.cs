using UnityEngine;

namespace MeldeLor.UI.TextEditor.Interface
{
    /// <summary>
    /// The paragraph settings a formatting toolbar (TextEditor) edits: alignment, justification and line spacing of the
    /// whole text.
    /// </summary>
    public interface IParagraph
    {
        void SetTextAnchor(TextAnchor textAnchor);
        void SetJustify();
        void SetRowspacing(float value);
    }
}
