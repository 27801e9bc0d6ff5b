/*
 * Reads an EPUB into memory and answers lookups on it. Open copies every zip entry into a table
 * keyed by path and follows container.xml to the package document. It builds the manifest and
 * spine from that document and parses the NCX when one is found. Later lookups read only that
 * table and resolve item hrefs against the package document's folder. The getters return null
 * until Open gets past the package document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace EPubParserMgr
{
    /// <summary>
    /// One opened EPUB: the zip's files, its package document (OPF: manifest and spine) found through
    /// META-INF/container.xml, and the NCX table of contents the spine's toc attribute names (or the
    /// manifest's application/x-dtbncx+xml item). Paths of items are relative to the OPF's folder.
    /// </summary>
    public class EPubParser
    {
        /// <summary>
        /// Holds every non-folder zip entry by its full path, with backslashes turned into forward
        /// slashes. Ordinal keys make lookups case-sensitive.
        /// </summary>
        private readonly Dictionary<string, byte[]> mFiles = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        /// <summary>
        /// The package document's folder, with a trailing slash, or empty at the zip root.
        /// </summary>
        private string mOpfDir = string.Empty;
        private EPubSpine mSpine;
        private EPubManifest mManifest;
        private EPubNcx mNcx;

        public EPubSpine GetSpine()
        {
            return mSpine;
        }

        public EPubManifest GetMainifest()
        {
            return mManifest;
        }

        public EPubNcx GetNcx()
        {
            return mNcx;
        }

        /// <summary>
        /// The bytes of a file in the book, by its path relative to the OPF's folder (as item hrefs
        /// are) or by its full path in the zip; null if there is none.
        /// </summary>
        public object GetContentByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            // The fragment and percent escapes are removed first, so Text/ch%201.xhtml#p3 looks up
            // Text/ch 1.xhtml. The path relative to the OPF folder is tried before the key as a
            // full zip path.
            key = Uri.UnescapeDataString(key.Split('#')[0]);
            byte[] data;
            if (mFiles.TryGetValue(Combine(mOpfDir, key), out data) || mFiles.TryGetValue(key, out data))
            {
                return data;
            }
            return null;
        }

        /// <summary>Reads the book at path; false if it is no zip or has no package document.</summary>
        public bool Open(string path)
        {
            // The whole archive is read into memory here, so later steps never need the file
            // again. A file that is not a zip throws from ZipFile.OpenRead instead of returning
            // false.
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.FullName.EndsWith("/"))
                    {
                        continue;
                    }
                    using (Stream s = entry.Open())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        // A repeated path keeps the later entry's bytes.
                        mFiles[entry.FullName.Replace('\\', '/')] = ms.ToArray();
                    }
                }
            }

            XmlDocument container = LoadXml("META-INF/container.xml");
            if (container == null)
            {
                return false;
            }
            // Only the first rootfile element counts.
            XmlElement rootfile = FirstElement(container.DocumentElement, "rootfile");
            string opfPath = rootfile == null ? null : rootfile.GetAttribute("full-path");
            XmlDocument opf = LoadXml(opfPath);
            if (opf == null)
            {
                return false;
            }
            int slash = opfPath.LastIndexOf('/');
            // OEBPS/content.opf gives OEBPS/, and content.opf gives an empty folder.
            mOpfDir = slash < 0 ? string.Empty : opfPath.Substring(0, slash + 1);

            mManifest = new EPubManifest(this);
            XmlElement manifest = FirstElement(opf.DocumentElement, "manifest");
            if (manifest != null)
            {
                foreach (XmlElement item in manifest.GetElementsByTagName("item", "*"))
                {
                    // Hrefs are unescaped here and stay relative to the OPF folder;
                    // GetContentByKey adds that folder later.
                    mManifest.AddItem(new EPubItem(item.GetAttribute("id"), Uri.UnescapeDataString(item.GetAttribute("href")), item.GetAttribute("media-type")));
                }
            }

            mSpine = new EPubSpine();
            XmlElement spine = FirstElement(opf.DocumentElement, "spine");
            string tocId = null;
            if (spine != null)
            {
                tocId = spine.GetAttribute("toc");
                foreach (XmlElement itemref in spine.GetElementsByTagName("itemref", "*"))
                {
                    // An itemref is linear unless its linear attribute is exactly "no", so a
                    // missing attribute counts as linear.
                    mSpine.AddItemRef(new EPubItemRef(itemref.GetAttribute("idref"), itemref.GetAttribute("linear") != "no"));
                }
            }

            // The id in the toc attribute is tried first. If it is absent or names no item, an
            // item of the NCX media type is used instead.
            EPubItem ncxItem = string.IsNullOrEmpty(tocId) ? null : mManifest.GetItemByID(tocId);
            if (ncxItem == null)
            {
                ncxItem = mManifest.GetItemByMediaType("application/x-dtbncx+xml");
            }
            if (ncxItem != null)
            {
                string ncxHref = ncxItem.GetHref();
                XmlDocument ncx = LoadXml(Combine(mOpfDir, ncxHref));
                if (ncx != null)
                {
                    int ncxSlash = ncxHref.LastIndexOf('/');
                    // The NCX's own folder, relative to the OPF folder, is passed to EPubNcx so
                    // its entries can be resolved relative to the NCX file.
                    mNcx = new EPubNcx(ncx, ncxSlash < 0 ? string.Empty : ncxHref.Substring(0, ncxSlash + 1));
                }
            }
            // A missing NCX does not fail the open; mNcx then stays null.
            return true;
        }

        internal string GetText(string href)
        {
            byte[] data = GetContentByKey(href) as byte[];
            if (data == null)
            {
                return null;
            }
            // UTF-8, with or without its byte order mark.
            return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        }

        private XmlDocument LoadXml(string path)
        {
            byte[] data;
            if (string.IsNullOrEmpty(path) || !mFiles.TryGetValue(path, out data))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver and DTDs ignored, loading does not fetch external entities or DTDs
            // referenced by the book's XML.
            doc.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(new MemoryStream(data), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                doc.Load(reader);
            }
            return doc;
        }

        /// <summary>
        /// Searches all descendants in any namespace by local name and returns the first in
        /// document order, or null.
        /// </summary>
        internal static XmlElement FirstElement(XmlElement parent, string localName)
        {
            if (parent == null)
            {
                return null;
            }
            XmlNodeList list = parent.GetElementsByTagName(localName, "*");
            return list.Count > 0 ? (XmlElement)list[0] : null;
        }

        /// <summary>A path relative to dir ("Text/" and "../Images/a.png" give "Images/a.png").</summary>
        internal static string Combine(string dir, string relative)
        {
            // Empty and "." segments are dropped, and ".." removes the previous segment without
            // going above the root. An empty dir with "../a.png" gives "a.png".
            List<string> parts = new List<string>((dir + relative).Split('/'));
            List<string> result = new List<string>();
            foreach (string part in parts)
            {
                if (part == "..")
                {
                    if (result.Count > 0)
                    {
                        result.RemoveAt(result.Count - 1);
                    }
                }
                else if (part != "." && part.Length > 0)
                {
                    result.Add(part);
                }
            }
            return string.Join("/", result.ToArray());
        }
    }
}
