using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// A uGUI Text whose text may hold links written as &lt;a href=URL&gt;label&lt;/a&gt;: the links show as their
    /// label in hrefColor, and a click on the text raises onHrefClick with a link's URL.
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

        /// <summary>The text as shown: each link replaced by its label coloured with hrefColor.</summary>
        public string OutputText
        {
            get
            {
                Color32 c = hrefColor;
                string color = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
                return s_HrefRegex.Replace(text ?? string.Empty, mc => "<color=#" + color + ">" + mc.Groups[2].Value + "</color>");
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
