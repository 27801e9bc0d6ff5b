/*
 * Stores one CSS key and value pair behind ICSSStyleItem.
 */
using System;
using EpubBase.Scripts;

namespace CssParserManager.Scripts
{
    class CSSStyleItem: ICSSStyleItem
    {
        /// <summary>
        /// Leaves Key and Value null; only code in this assembly can set them afterwards.
        /// </summary>
        public CSSStyleItem() { }

        public CSSStyleItem(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public String Key { get; internal set; }
        public String Value { get; internal set; }
    }
}
