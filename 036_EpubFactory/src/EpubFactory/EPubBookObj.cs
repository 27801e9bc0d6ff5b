/*
 * Holds one opened book as a Unity component. It keeps the style, spine and manifest handed to it,
 * turns spine entries into chapter hrefs, and builds chapters on demand: it reads a manifest
 * item's text, parses it as HTML and lays it out into an EPubChapterObj. Built chapters are cached
 * by href, so a second read of the same chapter returns the existing object, and font size, font
 * color and resolution changes are pushed to every cached chapter. SetEPubBookInfo has to run
 * before any chapter is read, or the read methods return null. The component listens for the
 * "BookSizeChange" message from Start until OnDestroy, which also destroys every cached chapter.
 */
using EpubBase.Scripts;
using EpubFactory.Scripts.ElementObject;
using HtmlParserManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElementObjectManager;
using EPubParserMgr;
using GarreLor;
using CustomTypeInterface;
using Welrazo.MessageHelper;

namespace EpubFactory
{
    public class EPubBookObj : MonoBehaviour
    {
        /// <summary>
        /// Shared style instance; the same object is passed to every chapter's InitChapter, and
        /// ChangeResolution writes the new width and height into it before passing it on.
        /// </summary>
        private EPubBookSytle mSytle;
        //主内容
        public EPubSpine mSpine;
        private EPubManifest mManifest;
        private EPubNcx mEPubNcx;//解析的NCX
        /// <summary>
        /// Chapters that have been built and laid out; GetChapterByHref searches it in order, and
        /// entries leave it only through DestroyChapter or OnDestroy.
        /// </summary>
        private List<EPubChapterObj> mChapterList = new List<EPubChapterObj>(); //存该EPub读过的章节Obj
        /// <summary>
        /// Href of the most recently built chapter; it is set only when a new chapter is built, not
        /// on a cache hit.
        /// </summary>
        private string mStrCurHref = string.Empty;

        protected string m_resId = string.Empty;

        /// <summary>
        /// Static counter shared by all books. Each newly created chapter takes the current value
        /// as its tempIndex, and the counter then advances, so chapters get distinct values.
        /// EPubChapterObj uses tempIndex to place its canvas on the x axis at (tempIndex + 1) *
        /// 4000.
        /// </summary>
        private static int sPosFlag = 1;

        //资源ID
        public string resId
        {
            get
            {
                return m_resId;
            }
            set
            {
                m_resId = value;
            }
        }

        void Start()
        {
            // The message carries the new width and height; it is removed again in OnDestroy, so a
            // destroyed book is not resized.
            MessageHelper.AddListener<float, float>("BookSizeChange", ChangeResolution);
        }

        /// <summary>
        /// 设置EPub基本书籍信息
        /// </summary>
        /// <param name="style"></param>
        /// <param name="spine"></param>
        /// <param name="manifest"></param>
        public void SetEPubBookInfo(EPubBookSytle style, EPubSpine spine, EPubManifest manifest)
        {
            mSytle = style;
            mSpine = spine;
            mManifest = manifest;
        }

        /// <summary>
        /// 修改字号大小
        /// </summary>
        /// <param name="dValue"></param>
        public void ChangeFontSize(int dValue)
        {
            // The new value goes to the ElementRegulator singleton rather than to the style; each
            // cached chapter then reflows its elements and repaginates.
            ElementRegulator.GetInstance().FontDalue = dValue;
            foreach (EPubChapterObj chapter in mChapterList)
            {
                chapter.ChangeFontSize();
            }
        }

        public void SetFontColor(Color color)
        {
            // Color is set on the same singleton; chapters only redraw their elements, and their
            // pagination stays as it was.
            ElementRegulator.GetInstance().FontColor = color;
            foreach (EPubChapterObj chapter in mChapterList)
            {
                chapter.SetFontColor();
            }
        }

        /// <summary>
        /// 分辨率变化
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void ChangeResolution(float width, float height)
        {
            // These writes change the shared style instance, so chapters built later also lay out
            // at the new size.
            mSytle.width = width;
            mSytle.height = height;
            foreach (EPubChapterObj chapter in mChapterList)
            {
                chapter.ChangeResolution(mSytle);
            }
        }

        /// <summary>
        /// 设置Epub 的 ncx
        /// </summary>
        /// <param name="ePubNcx"></param>
        public void SetEPubNcx(EPubNcx ePubNcx)
        {
            // A null ncx is ignored, which keeps any ncx that was set earlier.
            if (ePubNcx != null)
            {
                mEPubNcx = ePubNcx;
            }
        }

        /// <summary>
        /// 获取Epub的ncx
        /// </summary>
        /// <returns></returns>
        public EPubNcx GetEPubNcx()
        {
            return mEPubNcx;
        }

        /// <summary>
        /// 获取spine目录
        /// </summary>
        /// <returns></returns>
        public List<string> GetSpineList()
        {
            // Maps each spine itemref, in spine order, to its manifest href. Itemrefs with no
            // idref, no manifest item or an empty href are skipped, so list positions can differ
            // from spine indexes: if spine entry 1 has no manifest item, the href of entry 2 ends
            // up at position 1.
            List<string> directoryList = new List<string>();

            // Null, not an empty list, signals that the spine or the manifest has not been set.
            if (mSpine == null)
            {
                return null;
            }

            if (mManifest == null)
            {
                return null;
            }

            //一个章节文件
            int nCount = mSpine.GetItemrefAmount();
            for (int i = 0; i < nCount; i++)
            {
                EPubItemRef epItemRef = mSpine.GetItemrefByIndex(i);
                if (epItemRef != null)
                {
                    string strIDREF = epItemRef.GetIdRef();
                    if (string.IsNullOrEmpty(strIDREF))
                    {
                        continue;
                    }
                    EPubItem item = mManifest.GetItemByID(strIDREF);
                    if (item != null)
                    {
                        string strHref = item.GetHref();
                        if (string.IsNullOrEmpty(strHref))
                        {
                            continue;
                        }
                        directoryList.Add(strHref);
                    }
                }
            }
            return directoryList;
        }

        /// <summary>
        /// 根据章节下标，读取章节
        /// </summary>
        /// <param name="index">章节下标</param>
        /// <returns></returns>
        public EPubChapterObj ReadChapterByIndex(int index)
        {
            if (index < 0)
            {
                return null;
            }

            if (mSpine == null)
            {
                return null;
            }
            // The chain runs from index to itemref, idref, manifest item and href; any missing
            // link gives null.
            EPubItemRef itemRef = mSpine.GetItemrefByIndex(index);
            if (itemRef == null)
            {
                return null;
            }
            string strIdRef = itemRef.GetIdRef();
            if (string.IsNullOrEmpty(strIdRef))
            {
                return null;
            }

            if (mManifest == null)
            {
                return null;
            }
            EPubItem item = mManifest.GetItemByID(strIdRef);
            if (item == null)
            {
                return null;
            }
            string strHref = item.GetHref();
            if (string.IsNullOrEmpty(strHref))
            {
                return null;
            }

            // A cache hit returns the chapter that is already laid out, without reading or parsing
            // again.
            EPubChapterObj epubChapter = GetChapterByHref(strHref);
            if (epubChapter != null)
            {
                return epubChapter;
            }

            epubChapter = new EPubChapterObj();
            epubChapter.content = mManifest.GetItemStringData(strIdRef);
            epubChapter.href = strHref;
            epubChapter.chapterIndex = index;
            // The counter advances even when the content turns out empty and the chapter is
            // dropped below.
            epubChapter.tempIndex = sPosFlag;
            sPosFlag++;

            if (string.IsNullOrEmpty(epubChapter.content))
            {
                return null;
            }
            // The parsed body goes to InitChapter, which builds the chapter's canvas, creates its
            // elements and paginates them against the current style.
            IHtmlParser iHtml = HtmlParserManager.HtmlParserMgr.GetInstance().ReadHtml(epubChapter.content);
            epubChapter.InitChapter(iHtml.Body, mSytle);
            // Cached and recorded only after a successful parse and layout, so an empty or failed
            // chapter reads as null again rather than as an unlaid-out object.
            mChapterList.Add(epubChapter);
            mStrCurHref = strHref;
            return epubChapter;
        }


        /// <summary>
        /// 通过路径直接读取html
        /// </summary>
        /// <param name="href">章节路径</param>
        /// <returns></returns>
        public EPubChapterObj ReadChapterByPath(string href)
        {
            if (string.IsNullOrEmpty(href))
            {
                return null;
            }

            // The cache is checked first, so a cached href is returned before the manifest or
            // spine are consulted.
            EPubChapterObj epubChapter = GetChapterByHref(href);
            if (epubChapter != null)
            {
                return epubChapter;
            }

            if (mManifest == null)
            {
                return null;
            }

            EPubItem item = mManifest.GetItemByHref(href);
            if (item == null)
            {
                return null;
            }
            string id = item.GetID();
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (mSpine == null)
            {
                return null;
            }
            // The spine position becomes chapterIndex. An href that is in the manifest but not in
            // the spine gives -1 and so null, which means only spine chapters open this way.
            int index = mSpine.GetItemrefByIdref(id);
            if (index == -1)
            {
                return null;
            }

            epubChapter = new EPubChapterObj();
            epubChapter.content = mManifest.GetItemStringData(id);
            epubChapter.href = href;
            epubChapter.chapterIndex = index;
            epubChapter.tempIndex = sPosFlag;
            sPosFlag++;

            if (string.IsNullOrEmpty(epubChapter.content))
            {
                return null;
            }
            IHtmlParser iHtml = HtmlParserManager.HtmlParserMgr.GetInstance().ReadHtml(epubChapter.content);
            epubChapter.InitChapter(iHtml.Body, mSytle);
            // Cached only once laid out, as in ReadChapterByIndex.
            mChapterList.Add(epubChapter);
            mStrCurHref = href;
            return epubChapter;
        }

        public void DestroyChapter(string href)
        {
            // Only a cached chapter can be destroyed, and an unknown or empty href does nothing.
            // The chapter releases its canvas, pages and elements before it leaves the cache, so a
            // later read builds it again.
            EPubChapterObj epubChapter = GetChapterByHref(href);
            if (epubChapter == null)
            {
                return;
            }
            epubChapter.Destroy();
            mChapterList.Remove(epubChapter);
        }

        void OnDestroy()
        {
            MessageHelper.RemoveListener<float, float>("BookSizeChange", ChangeResolution);
            // Every cached chapter releases its scene objects before the list is emptied.
            for(int i = 0; i < mChapterList.Count; i++)
            {
                mChapterList[i].Destroy();
            }
            mChapterList.Clear();
        }

        private EPubChapterObj GetChapterByHref(string href)
        {
            // An ordinal, exact match on the href stored when the chapter was built; the first
            // match is returned.
            if (string.IsNullOrEmpty(href))
            {
                return null;
            }

            if (mChapterList == null)
            {
                return null;
            }

            for (int i = 0; i < mChapterList.Count; i++)
            {
                if (href.Equals(mChapterList[i].href))
                {
                    return mChapterList[i];
                }
            }
            return null;
        }
    }
}
