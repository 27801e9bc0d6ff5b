namespace RichText.Core.Fnt
{
    public static class CharExtensions
    {
        /// <summary>True for white space (space, tab, line ends, the ideographic space).</summary>
        public static bool IsSpace(this char ch)
        {
            return char.IsWhiteSpace(ch);
        }
    }
}
