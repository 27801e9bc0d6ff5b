using System.Collections.Generic;
using EpubBase.Scripts;

namespace eWord.Scripts.EpubBase.Scripts
{
    /// <summary>
    /// One parsed HTML element flattened for building: its tag, attributes, text, markup, own and
    /// parent GUIDs, and its styles (the tag's defaults, then its style attribute).
    /// </summary>
    public class ElementModel
    {
        public string mGuid;
        public string mParentGuid;
        public string mType;
        public string mTextContent;
        public string mHtmlContent;
        public string mOiginal;
        public Dictionary<string, string> mDicAttributes;
        private readonly Dictionary<string, string> mDicStyles = new Dictionary<string, string>();

        public ElementModel(IElementData data)
        {
            mGuid = data.GetGuid();
            IElementData parent = data.GetParentElement();
            mParentGuid = parent == null ? null : parent.GetGuid();
            mType = data.GetElementType().ToUpper();
            mTextContent = data.GetTextContent();
            mHtmlContent = data.GetHtmlContent();
            mOiginal = data.GetOiginal();
            mDicAttributes = data.GetAttribuites() ?? new Dictionary<string, string>();
            string style;
            if (mDicAttributes.TryGetValue("style", out style) && !string.IsNullOrEmpty(style))
            {
                foreach (string decl in style.Split(';'))
                {
                    int colon = decl.IndexOf(':');
                    if (colon > 0)
                    {
                        mDicStyles[decl.Substring(0, colon).Trim().ToLower()] = decl.Substring(colon + 1).Trim();
                    }
                }
            }
        }

        /// <summary>Adds styles that the element's own style attribute does not set.</summary>
        public void AddStyles(Dictionary<string, string> styles)
        {
            if (styles == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> kv in styles)
            {
                if (!mDicStyles.ContainsKey(kv.Key))
                {
                    mDicStyles[kv.Key] = kv.Value;
                }
            }
        }

        public Dictionary<string, string> GetStyles()
        {
            return mDicStyles;
        }

        /// <summary>
        /// The element as inline text of a text element: an image becomes a quad tag naming its
        /// source (InteractiveText draws it), anything else its plain text.
        /// </summary>
        public string ConvertText()
        {
            if (mType == "IMG" || mType == "IMAGE")
            {
                string src;
                if (!mDicAttributes.TryGetValue("src", out src) && !mDicAttributes.TryGetValue("xlink:href", out src))
                {
                    return string.Empty;
                }
                return "<quad name=" + src + " size=26 width=1 />";
            }
            return mTextContent ?? string.Empty;
        }
    }
}
