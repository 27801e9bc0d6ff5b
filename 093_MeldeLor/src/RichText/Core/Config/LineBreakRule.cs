namespace RichText.Core.Config
{
    /// <summary>
    /// Where a line may not break, by typesetting mode: under Chinese rules closing punctuation never starts a line and
    /// opening punctuation never ends one.
    /// </summary>
    public class LineBreakRule
    {
        private const string ChineseNoLineStart = "，。、；：？！）」』】》〉”’…—,.;:?!)]}%";
        private const string ChineseNoLineEnd = "（「『【《〈“‘([{";

        public static readonly LineBreakRule China = new LineBreakRule(ChineseNoLineStart, ChineseNoLineEnd);
        public static readonly LineBreakRule Latin = new LineBreakRule(",.;:?!)]}%", "([{");

        private readonly string _noLineStart;
        private readonly string _noLineEnd;

        private LineBreakRule(string noLineStart, string noLineEnd)
        {
            _noLineStart = noLineStart;
            _noLineEnd = noLineEnd;
        }

        public static LineBreakRule For(TpcMode mode)
        {
            return mode == TpcMode.China ? China : Latin;
        }

        /// <summary>True when a line may break between previous and next.</summary>
        public bool CanBreakBetween(char previous, char next)
        {
            return _noLineStart.IndexOf(next) < 0 && _noLineEnd.IndexOf(previous) < 0;
        }
    }
}
