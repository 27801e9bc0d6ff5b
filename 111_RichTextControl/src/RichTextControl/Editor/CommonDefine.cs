using System.Collections.Generic;
using MeldeLor.UI.TextEditor;

namespace RichTextControl.Editor
{
    /// <summary>
    /// The choices of the older toolbar's dropdowns, in their order there: the sizes and character spacings of
    /// MeldeLor's formatting toolbar, and the line spacings of its TextEditor.
    /// </summary>
    public static class CommonDefine
    {
        public static readonly int[] FontSizes = TextEditorDefine.FontSizes;

        public const int DefaultFontSizeIndex = TextEditorDefine.DefaultFontSizeIndex;

        public static readonly List<float> CharSpacings = new List<float>(TextEditorDefine.CharSpacings);

        public static readonly List<float> LineSpacings = new List<float>(MeldeLor.UI.TextEditor.TextEditor.LineSpacings);
    }
}
