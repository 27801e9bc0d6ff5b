/*
 * Stores one parsed element's type, attributes, HTML and text content and original text, filled
 * through internal setters and read through the IElementData getters. Each instance receives a new
 * random GUID at construction, and it has a parent link but no children.
 */
using System;
using System.Collections.Generic;

namespace EpubFactory.Scripts.ElementObject {
    class FillerData : EpubBase.Scripts.IElementData
    {
        private Dictionary<string, string> mDicAttribute;
        private FillerData mParent;
        private string strHtmlContent;
        private string strTextContent;
        private string strOiginal;
        private string strElementType;
        private string strGuid;

        public FillerData() {
            strGuid = GetGUID();
        }

        private string GetGUID()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns null both when no attribute dictionary was set and when the key is absent, so
        /// callers can't tell these apart.
        /// </summary>
        public string GetAttributeByKey(string attribute)
        {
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
        /// Returns null rather than an empty list, so callers walking the tree must check for null.
        /// </summary>
        public List<EpubBase.Scripts.IElementData> GetChildElement()
        {
            return null;
        }

        public EpubBase.Scripts.IElementData GetParentElement()
        {
            return mParent;
        }
        internal void SetParentElement(FillerData element)
        {
            mParent = element;
        }
        public string GetElementType()
        {
            return strElementType;
        }

        /// <summary>
        /// Hands out the stored dictionary itself, and SetAttribute keeps the caller's dictionary
        /// too, so changes on either side show through.
        /// </summary>
        public Dictionary<string, string> GetAttribuites()
        {
            return mDicAttribute;
        }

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
        internal void SetElementType(string type)
        {
            strElementType = type;
        }
    }
}
