namespace RichTextControl.Editor.Interface.TextSelector
{
    /// <summary>
    /// A range of characters: the first and the last character's index.
    /// </summary>
    public class CharIdx
    {
        public int StartCharIdx { get; set; }
        public int EndCharIdx { get; set; }
    }
}
