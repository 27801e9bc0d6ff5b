using System.Collections.Generic;

namespace EPubParserMgr
{
    /// <summary>One itemref of the spine: the id of the manifest item read at that place.</summary>
    public class EPubItemRef
    {
        private readonly string mIdRef;
        private readonly bool mLinear;

        public EPubItemRef(string idRef, bool linear)
        {
            mIdRef = idRef;
            mLinear = linear;
        }

        public string GetIdRef()
        {
            return mIdRef;
        }

        public bool IsLinear()
        {
            return mLinear;
        }
    }

    /// <summary>The reading order: the spine's itemrefs in document order (not the manifest's).</summary>
    public class EPubSpine
    {
        private readonly List<EPubItemRef> mItemRefs = new List<EPubItemRef>();

        public void AddItemRef(EPubItemRef itemRef)
        {
            mItemRefs.Add(itemRef);
        }

        public int GetItemrefAmount()
        {
            return mItemRefs.Count;
        }

        public EPubItemRef GetItemrefByIndex(int index)
        {
            if (index < 0 || index >= mItemRefs.Count)
            {
                return null;
            }
            return mItemRefs[index];
        }

        /// <summary>The spine index of the itemref naming idref, -1 if none does.</summary>
        public int GetItemrefByIdref(string idref)
        {
            return mItemRefs.FindIndex(r => r.GetIdRef() == idref);
        }
    }
}
