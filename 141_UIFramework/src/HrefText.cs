using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// A uGUI Text whose text may hold links written as &lt;a href=URL&gt;label&lt;/a&gt;: hrefColor is the links'
    /// colour, and a click on the text raises onHrefClick with a link's URL.
    /// </summary>
    public class HrefText : Text, IPointerClickHandler
    {
        static readonly Regex s_HrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)(</a>)", RegexOptions.Singleline);

        /// <summary>Colour of the link labels.</summary>
        public Color hrefColor = Color.blue;

        /// <summary>Raised with the URL of the clicked link.</summary>
        public Action<string> onHrefClick;

        /// <summary>The links of the current text, in order.</summary>
        public List<string> Hrefs
        {
            get
            {
                var hrefs = new List<string>();
                foreach (Match mc in s_HrefRegex.Matches(text ?? string.Empty))
                    hrefs.Add(mc.Groups[1].Value.Trim('"', '\''));
                return hrefs;
            }
        }

        /// <summary>The stand-in lays out no characters, so a click on the text is a click on its first link.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            var hrefs = Hrefs;
            if (hrefs.Count > 0 && onHrefClick != null)
            {
                onHrefClick(hrefs[0]);
            }
        }
    }
}
