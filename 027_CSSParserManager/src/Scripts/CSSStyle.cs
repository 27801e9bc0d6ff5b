/*
 * Stores style rules keyed by upper-cased selector text. It offers case-insensitive lookup by
 * selector, lookup by position, a count and enumeration of the entries.
 */
namespace CssParserManager.Scripts
{
    using AngleSharp.Common;

    using EpubBase.Scripts;

    using System.Collections;
    using System.Collections.Generic;

    internal class CSSStyle : ICSSStyle
    {
        public Dictionary<string, ICSSStyleData> mDicStyleData = new Dictionary<string, ICSSStyleData>();

        public IEnumerator<ICSSStyleData> GetEnumerator()
        {
            return mDicStyleData.Values.GetEnumerator();
        }

        public ICSSStyleData GetDataByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            // A rule whose selector text is p.note is stored as P.NOTE, so GetDataByKey("p.note")
            // finds it. The key must match the stored selector text exactly apart from case.
            if (mDicStyleData.ContainsKey(key.ToUpper()))
            {
                return mDicStyleData[key.ToUpper()];
            }

            return null;
        }

        public int GetAmount()
        {
            return mDicStyleData.Count;
        }

        public ICSSStyleData GetDataByIndex(int index)
        {
            // Illegal
            if (index < 0 || mDicStyleData.Count <= index)
            {
                return null;
            }

            return mDicStyleData.GetItemByIndex(index).Value;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

}
