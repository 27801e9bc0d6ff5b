/*
 * Stores @font-face entries keyed by upper-cased family name. It offers lookup by name or by
 * position, a count, and enumeration over the stored entries.
 */
namespace CssParserManager.Scripts
{
    using AngleSharp.Common;
    using EpubBase.Scripts;

    using System.Collections.Generic;
    using System.Collections;

    public class CSSFont : ICSSFont
    {
        public Dictionary<string, ICSSFontData> mDicFontData = new Dictionary<string, ICSSFontData>();

        public IEnumerator<ICSSFontData> GetEnumerator()
        {
            return mDicFontData.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int GetAmount()
        {
            return mDicFontData.Count;
        }

        public ICSSFontData GetDataByKey(string key)
        {           
            if(string.IsNullOrEmpty(key))
            {
                return null;
            }

            // The key is upper-cased to match how the factory stores names, so "serif" finds an
            // entry stored as SERIF.
            if (mDicFontData.ContainsKey(key.ToUpper()))
            {
                return mDicFontData[key.ToUpper()];
            }

            return null;
        }

        public ICSSFontData GetDataByIndex(int index)
        {
            // Illegal
            if (index < 0 || mDicFontData.Count <= index)
            {
                return null;

            }

            // Out-of-range indexes, including any index on an empty table, return null before
            // AngleSharp's GetItemByIndex is reached.
            return mDicFontData.GetItemByIndex(index).Value;
        }
    }
}
