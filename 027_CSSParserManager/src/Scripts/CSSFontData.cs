/*
 * Holds the descriptor strings of one @font-face rule as the factory copied them. The setters are
 * internal, so code outside the assembly can only read them.
 */
namespace CssParserManager.Scripts
{
    using EpubBase.Scripts;

    internal class CSSFontData : ICSSFontData
    {
        public string Family { get; internal set; }
        public string Src { get; internal set; }
        public string Style { get; internal set; }
        public string Weight { get; internal set; }
        public string Stretch { get; internal set; }
        public string Range { get; internal set; }
        public string Variant { get; internal set; }
        public string Features { get; internal set; }
    }
}
