/*
 * Turns CSS text or a .css file into an ICSSParser by parsing it with AngleSharp's CssParser and
 * copying the rules into dictionaries. Both public methods build an ICssStyleSheet and pass it to
 * the private GetEntity overload, which walks the top-level rules once. @font-face rules go into a
 * CSSFont keyed by upper-cased family, and style rules go into a CSSStyle keyed by upper-cased
 * selector text. Other rule kinds are skipped, and a later rule with the same key replaces the
 * earlier one.
 */
namespace CSSParserManager
{
    using AngleSharp.Css.Dom;
    using EpubBase.Scripts;
    using CssParserManager.Scripts;

    using System.IO;

    using UnityEngine;
    using System;

    internal class CSSParserFactory
    {
        /// <summary>
        /// Created on the first GetInstance call and reused after that.
        /// </summary>
        private static CSSParserFactory mInstance = null;

        public static CSSParserFactory GetInstance()
        {
            if (null == mInstance)
            {
                mInstance = new CSSParserFactory();
            }

            return mInstance;
        }

        private CSSParserFactory()
        {

        }

        /// <summary>
        /// Get CSS Parser object instance by .css file's source
        /// </summary>
        public ICSSParser GetEntity(string src)
        {
            // Null or empty text yields null rather than an empty parser.
            if (string.IsNullOrEmpty(src))
            {
                return null;
            }

            var parser = new AngleSharp.Css.Parser.CssParser();
            ICssStyleSheet styleSheet = parser.ParseStyleSheet(src);
            
            return GetEntity(styleSheet);
        }

        public ICSSParser GetEntityByPath(string filePath)
        {
            FileStream fileStream = null;
            try
            {
                // If the file cannot be opened (missing, bad path, no access), the error is logged
                // and fileStream stays null, so the method returns null instead of throwing.
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
            }

            if(null == fileStream)
            {
                return null;
            }

            var parser = new AngleSharp.Css.Parser.CssParser();
            // The stream is disposed once parsing ends, so the file handle is released right away.
            ICssStyleSheet styleSheet;
            using (fileStream)
            {
                styleSheet = parser.ParseStyleSheet(fileStream);
            }

            return GetEntity(styleSheet);
        }

        private ICSSParser GetEntity(ICssStyleSheet styleSheet)
        {
            // A sheet without a rule list gives null, while a sheet with zero rules gives a parser
            // whose tables are empty.
            if (null == styleSheet || null == styleSheet.Rules)
            {
                return null;
            }

            // Create the CSSParser object
            CSSParser parser = new CSSParser();
            CSSStyle style = new CSSStyle();
            CSSFont font = new CSSFont();

            foreach (ICssRule rule in styleSheet.Rules)
            {
                if(null == rule)
                {
                    continue;
                }

                // Font rule
                if (rule is ICssFontFaceRule)
                {
                    ICssFontFaceRule fontFaceRule = rule as ICssFontFaceRule;

                    CSSFontData fontData = new CSSFontData();

                    fontData.Family       = fontFaceRule.Family;
                    fontData.Src        = fontFaceRule.Source;
                    fontData.Style      = fontFaceRule.Style;
                    fontData.Weight     = fontFaceRule.Weight;
                    fontData.Stretch    = fontFaceRule.Stretch;
                    fontData.Range      = fontFaceRule.Range;
                    fontData.Variant    = fontFaceRule.Variant;
                    fontData.Features   = fontFaceRule.Features;

                    font.mDicFontData[fontFaceRule.Family.ToUpper()] = fontData;
                }
                // Style rule
                else if (rule is ICssStyleRule)
                {
                    ICssStyleRule styleRule = rule as ICssStyleRule;

                    var styleData = new CSSStyleData(styleRule.SelectorText);
      
                    foreach (ICssProperty cssProperty in styleRule.Style)
                    {
                        if(null == cssProperty)
                        {
                            continue;
                        }

                        var styleItem = new CSSStyleItem(cssProperty.Name, cssProperty.Value);

                        styleData.mDicStyleItem[cssProperty.Name.ToUpper()] = styleItem;
                    }

                    // Selector text is the key, so a grouped selector such as "h1, p" becomes one
                    // entry. A repeated selector replaces the earlier entry rather than merging
                    // its properties.
                    style.mDicStyleData[styleData.Name.ToUpper()] = styleData;
                }
            }

            // The tables are attached only after every rule has been read, so the returned parser
            // is complete.
            parser.Font = font;
            parser.Style = style;

            return parser;
        }

    }
}
