/*
 * Holds the result of one parsed stylesheet, a style table and a font table. The factory fills
 * them through internal setters, and callers read them through the ICSSParser getters.
 */
namespace CSSParserManager
{
    using EpubBase.Scripts;
    using UnityEngine;


    internal class CSSParser : ICSSParser
    {
        private ICSSFont          mFontData  = null;
        private ICSSStyle         mStyleData = null;

        /// <summary>
        /// Both tables start null and stay null until the factory assigns them.
        /// </summary>
        internal CSSParser()
        {

        }

        public ICSSStyle Style
        {
            get
            {
                return mStyleData;
            }
            internal set
            {
                mStyleData = value;
            }
        }
        
        public ICSSFont Font
        {
            get
            {
                return mFontData;
            }
            internal set
            {
                mFontData = value;
            }
        }
    }
}
