/*
 * Public entry point that checks its input and hands CSS text or a file path to the factory
 * singleton. It returns the factory's ICSSParser, or null when the input is null or empty.
 */
namespace CSSParserManager
{
    using CssParserManager.Scripts;
    using EpubBase.Scripts;


    using UnityEngine;

    public sealed class CSSParserMgr
    {
        private static CSSParserMgr mInstance = null;

        public static CSSParserMgr GetInstance()
        {
            if (null == mInstance)
            {
                mInstance = new CSSParserMgr();
            }

            return mInstance;
        }

        private CSSParserMgr()
        {

        }

        /// <summary>
        /// Null also comes back when the file cannot be opened, since the factory logs that error
        /// instead of throwing it.
        /// </summary>
        public ICSSParser ReadCSSByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            return CSSParserFactory.GetInstance().GetEntityByPath(path);
        }

        public ICSSParser ReadCSS(string src)
        {
            if(string.IsNullOrEmpty(src))
            {
                return null;
            }

            return CSSParserFactory.GetInstance().GetEntity(src);
        }

    }
}
