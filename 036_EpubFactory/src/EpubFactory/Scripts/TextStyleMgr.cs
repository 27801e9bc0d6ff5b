using System.Collections.Generic;

namespace EpubFactory.Scripts
{
    /// <summary>
    /// The book's default style of each tag (headings larger and bold), which each element model
    /// starts from; a copy is handed out, so an element's own styles don't change the defaults.
    /// </summary>
    public class TextStyleMgr
    {
        private static TextStyleMgr sInstance;
        private readonly Dictionary<string, Dictionary<string, string>> mStyles = new Dictionary<string, Dictionary<string, string>>();

        public static TextStyleMgr GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = new TextStyleMgr();
            }
            return sInstance;
        }

        private TextStyleMgr()
        {
            int[] sizes = { 48, 42, 36, 32, 30, 28 };
            for (int i = 0; i < sizes.Length; i++)
            {
                mStyles["H" + (i + 1)] = new Dictionary<string, string> { { "font-size", sizes[i].ToString() }, { "font-weight", "bold" } };
            }
            mStyles["P"] = new Dictionary<string, string> { { "font-size", "26" } };
            mStyles["LI"] = new Dictionary<string, string> { { "font-size", "26" } };
        }

        public Dictionary<string, string> GetStyleDictionary(string tag)
        {
            Dictionary<string, string> style;
            if (string.IsNullOrEmpty(tag) || !mStyles.TryGetValue(tag.ToUpper(), out style))
            {
                return new Dictionary<string, string>();
            }
            return new Dictionary<string, string>(style);
        }
    }
}
