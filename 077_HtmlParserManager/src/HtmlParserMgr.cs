/*
 * Public entry point to HTML parsing, kept as a single lazily created instance. It rejects null or
 * empty input and forwards a path or a source string to the factory, returning its result or null.
 */
using EpubBase.Scripts;

namespace HtmlParserManager
{
    public sealed class HtmlParserMgr
    {
        private static HtmlParserMgr mInstance;

        public static HtmlParserMgr GetInstance()
        {
            if(mInstance == null)
            {
                mInstance = new HtmlParserMgr();
            }
            return mInstance;
        }

        private HtmlParserMgr()
        {
        }

        public IHtmlParser ReadHtmlByPath(string path)
        {
            // Rejected here before the factory tries to open a file stream.
            if(string.IsNullOrEmpty(path))
            {
                return null;
            }

            return HtmlParserFactory.GetInstance().GetEntityByPath(path);
        }

        public IHtmlParser ReadHtml(string src)
        {
            if(string.IsNullOrEmpty(src))
            {
                return null;
            }

            return HtmlParserFactory.GetInstance().GetEntity(src);
        }
    }
}
