/*
 * Represents one style rule, with its selector text as Name and its declarations as CSSStyleItem
 * values keyed by upper-cased property name. Lookup by name ignores case, lookup by position is
 * range-checked, and enumeration yields the items.
 */
namespace CssParserManager.Scripts
{
    using AngleSharp.Common;
    using EpubBase.Scripts;

    using System.Collections;
    using System.Collections.Generic;

    internal class CSSStyleData : ICSSStyleData
    {
        // Contains (k:Name, v:ICSSStyleItem)
        public Dictionary<string, ICSSStyleItem> mDicStyleItem = new Dictionary<string, ICSSStyleItem>();

        /// <summary>
        /// Leaves Name null; the factory uses the selector-text constructor instead.
        /// </summary>
        public CSSStyleData()
        {

        }

        public CSSStyleData(string name)
        {
            Name = name;
        }

        public string Name
        {
            get;
            internal set;
        }

        public ICSSStyleItem GetItemByKey(string key)
        {
            if(string.IsNullOrEmpty(key))
            {
                return null;
            }

            // A rule declaring font-size stores the key FONT-SIZE, so GetItemByKey("Font-Size")
            // returns that item.
            if(mDicStyleItem.ContainsKey(key.ToUpper()))
            {
                return mDicStyleItem[key.ToUpper()];
            }

            return null;
        }

        public int GetAmount()
        {
            return mDicStyleItem.Count;
        }

        public ICSSStyleItem GetItemByIndex(int index)
        {
            // Ilegal
            if(index < 0 || mDicStyleItem.Count <= index)
            {
                // Negative or too-large indexes return null instead of throwing.
                return null;
            }

            return mDicStyleItem.GetItemByIndex(index).Value;
        }

        public IEnumerator<ICSSStyleItem> GetEnumerator()
        {
            return mDicStyleItem.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
