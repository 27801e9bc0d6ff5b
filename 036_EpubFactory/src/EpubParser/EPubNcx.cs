using System.Collections.Generic;
using System.Xml;

namespace EPubParserMgr
{
    /// <summary>
    /// An entry of the table of contents: its label, the chapter file (href, relative to the OPF
    /// like the manifest's) and the anchor in it, and the entries below it.
    /// </summary>
    public class EPubNavPoint
    {
        public string id;
        public string title;
        public string href;
        public string anchor;
        public int playOrder;
        public List<EPubNavPoint> subNavPoints = new List<EPubNavPoint>();
    }

    /// <summary>The NCX table of contents: the navMap's navPoints in document order, nested.</summary>
    public class EPubNcx
    {
        public string title;
        public List<EPubNavPoint> listNav = new List<EPubNavPoint>();

        public EPubNcx()
        {
        }

        /// <param name="ncxDir">the NCX's folder relative to the OPF, which its content paths are relative to</param>
        public EPubNcx(XmlDocument doc, string ncxDir)
        {
            XmlElement docTitle = EPubParser.FirstElement(doc.DocumentElement, "docTitle");
            title = docTitle == null ? null : docTitle.InnerText.Trim();
            XmlElement navMap = EPubParser.FirstElement(doc.DocumentElement, "navMap");
            if (navMap != null)
            {
                ReadNavPoints(navMap, listNav, ncxDir);
            }
        }

        private static void ReadNavPoints(XmlElement parent, List<EPubNavPoint> list, string ncxDir)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement el = node as XmlElement;
                if (el == null || el.LocalName != "navPoint")
                {
                    continue;
                }
                EPubNavPoint nav = new EPubNavPoint();
                nav.id = el.GetAttribute("id");
                int.TryParse(el.GetAttribute("playOrder"), out nav.playOrder);
                XmlElement label = EPubParser.FirstElement(el, "navLabel");
                nav.title = label == null ? string.Empty : label.InnerText.Trim();
                XmlElement content = EPubParser.FirstElement(el, "content");
                string src = content == null ? string.Empty : System.Uri.UnescapeDataString(content.GetAttribute("src"));
                int hash = src.IndexOf('#');
                nav.href = EPubParser.Combine(ncxDir, hash < 0 ? src : src.Substring(0, hash));
                nav.anchor = hash < 0 ? string.Empty : src.Substring(hash + 1);
                list.Add(nav);
                ReadNavPoints(el, nav.subNavPoints, ncxDir);
            }
        }
    }
}
