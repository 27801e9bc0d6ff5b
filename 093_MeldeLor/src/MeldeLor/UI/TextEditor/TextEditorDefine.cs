namespace MeldeLor.UI.TextEditor
{
    /// <summary>
    /// The choices of the formatting toolbar's dropdowns, in their order there.
    /// </summary>
    public static class TextEditorDefine
    {
        public static readonly int[] FontSizes = { 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        /// <summary>
        /// The index of 14, the size selected at start.
        /// </summary>
        public const int DefaultFontSizeIndex = 4;

        /// <summary>
        /// Extra space between characters, in pixels; 0, the first, is selected at start.
        /// </summary>
        public static readonly float[] CharSpacings = { 0f, 1f, 2f, 3f, 4f, 5f };
    }
}
