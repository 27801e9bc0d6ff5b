/*
 * Holds one HTML element copied out of a parsed document: its tag name, attribute map, inner and
 * outer markup, text, child list, parent link and a random GUID made at construction. Callers read
 * it through the public getters of IElementData. The internal setters are filled by the factory's
 * conversion, so every field except the GUID stays null until its setter runs.
 */
using System;
using System.Collections.Generic;
using EpubBase.Scripts;

namespace HtmlParserManager
{
    class HtmlElement : IElementData
    {
        /// <summary>
        /// Attribute name to value map; while it is null, GetAttributeByKey treats the element as
        /// having no attributes.
        /// </summary>
        private Dictionary<string, string> mDicAttribute;
        private List<IElementData> mLstElement;
        /// <summary>
        /// Back-link to the containing element; stays null for a root such as body or head, since
        /// only children get it set.
        /// </summary>
        private HtmlElement mParent;
        /// <summary>
        /// Inner markup only, while strOiginal holds the outer markup including the element's own
        /// tags.
        /// </summary>
        private string strHtmlContent;
        private string strTextContent;
        private string strOiginal;
        private string strElementType;
        private string strGuid;

        public HtmlElement()
        {
            // Each instance gets a fresh GUID string, so two elements with identical markup still
            // differ by GetGuid.
            strGuid = GetGUID();
        }

        private string GetGUID()
        {
            Guid.NewGuid();
            Guid guid = Guid.NewGuid();
            return guid.ToString();
        }

        public string GetAttributeByKey(string attribute)
        {
            // Gives null both when no map was set and when the key is absent, so callers cannot
            // tell the two cases apart.
            if (mDicAttribute == null || !mDicAttribute.ContainsKey(attribute))
            {
                return null;
            }

            return mDicAttribute[attribute];
        }

        public string GetHtmlContent()
        {
            return strHtmlContent;
        }

        public string GetTextContent()
        {
            return strTextContent;
        }

        public string GetOiginal()
        {
            return strOiginal;
        }

        public string GetGuid()
        {
            return strGuid;
        }

        /// <summary>
        /// Returns the very list passed to SetChildElement, so a caller's changes to it change this
        /// element's children.
        /// </summary>
        public List<IElementData> GetChildElement()
        {
            return mLstElement;
        }

        public IElementData GetParentElement()
        {
            return mParent;
        }

        public string GetElementType()
        {
            return strElementType;
        }

        public Dictionary<string, string> GetAttribuites()
        {
            return mDicAttribute;
        }

        /// <summary>
        /// Keeps the caller's dictionary reference as given, without copying it.
        /// </summary>
        internal void SetAttribute(Dictionary<string, string> dictionary)
        {
            mDicAttribute = dictionary;
        }

        internal void SetHtmlContent(string content)
        {
            strHtmlContent = content;
        }

        internal void SetTextContent(string content)
        {
            strTextContent = content;
        }

        internal void SetOiginal(string oiginal)
        {
            strOiginal = oiginal;
        }

        internal void SetChildElement(List<IElementData> lstElements)
        {
            mLstElement = lstElements;
        }


        internal void SetParentElement(HtmlElement element)
        {
            mParent = element;
        }

        internal void SetElementType(string type)
        {
            strElementType = type;
        }
    }
}
