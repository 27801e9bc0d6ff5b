using EPubParserMgr;
using UnityEngine;

namespace EpubParser
{
    /// <summary>
    /// Opens EPUB files; the book opened last is the current one, whose files the resource
    /// builders read images and media from.
    /// </summary>
    public class EpubParserMgr
    {
        private static EpubParserMgr sInstance;
        private EPubParser mCurrentParser;

        public static EpubParserMgr GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = new EpubParserMgr();
            }
            return sInstance;
        }

        public EPubParser GetCurrentParser()
        {
            return mCurrentParser;
        }

        /// <summary>The parsed book, or null (logged) when the file is missing or no EPUB.</summary>
        public EPubParser ReadEPubByPath(string path)
        {
            EPubParser parser = new EPubParser();
            try
            {
                if (!parser.Open(path))
                {
                    Debug.LogError("ReadEPubByPath fail, no package document in " + path);
                    return null;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("ReadEPubByPath fail, " + path + ": " + e.Message);
                return null;
            }
            mCurrentParser = parser;
            return parser;
        }
    }
}
