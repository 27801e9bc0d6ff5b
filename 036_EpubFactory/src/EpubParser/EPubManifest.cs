using System.Collections.Generic;

namespace EPubParserMgr
{
    /// <summary>One manifest item of the package document: id, href (relative to the OPF) and media type.</summary>
    public class EPubItem
    {
        private readonly string mId;
        private readonly string mHref;
        private readonly string mMediaType;

        public EPubItem(string id, string href, string mediaType)
        {
            mId = id;
            mHref = href;
            mMediaType = mediaType;
        }

        public string GetID()
        {
            return mId;
        }

        public string GetHref()
        {
            return mHref;
        }

        public string GetMediaType()
        {
            return mMediaType;
        }
    }

    /// <summary>The package's manifest: its items in document order, found by id or href.</summary>
    public class EPubManifest
    {
        private readonly EPubParser mParser;
        private readonly List<EPubItem> mItems = new List<EPubItem>();

        public EPubManifest(EPubParser parser)
        {
            mParser = parser;
        }

        public void AddItem(EPubItem item)
        {
            mItems.Add(item);
        }

        public int GetItemAmount()
        {
            return mItems.Count;
        }

        public EPubItem GetItemByID(string id)
        {
            return mItems.Find(i => i.GetID() == id);
        }

        public EPubItem GetItemByHref(string href)
        {
            return mItems.Find(i => i.GetHref() == href);
        }

        public EPubItem GetItemByMediaType(string mediaType)
        {
            return mItems.Find(i => i.GetMediaType() == mediaType);
        }

        /// <summary>The text of the item's file (a chapter's XHTML); null for an unknown id or a missing file.</summary>
        public string GetItemStringData(string id)
        {
            EPubItem item = GetItemByID(id);
            return item == null ? null : mParser.GetText(item.GetHref());
        }
    }
}
