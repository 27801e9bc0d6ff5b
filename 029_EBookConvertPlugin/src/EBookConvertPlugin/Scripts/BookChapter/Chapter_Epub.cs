/*
 * Lazily binds one chapter of an EPubBookObj, identified by the mRef path, and answers IChapter
 * queries from the loaded chapter object. On its first call, Load reads the chapter through the
 * book and caches it. Until then, every query returns its empty value (0, -1 or null). Destroy
 * drops the cache, so the next Load reads the chapter again. EPUBFormat calls Load before it asks
 * for page counts or page data.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.ChapterElement;
using EpubFactory;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public class Chapter_Epub : Chapter_Base
    {
        private EPubBookObj ePubBookObj;

        /// <summary>
        /// Null until Load runs and again after Destroy; every query below tests it first.
        /// </summary>
        private EPubChapterObj ePubChapterObj;

        public Chapter_Epub(EPubBookObj ePubBookObj, string mRef) : base(mRef)
        {
            this.ePubBookObj = ePubBookObj;
        }

        public override bool Load()
        {
            if (ePubBookObj == null)
            {
                return false;
            }
            // Reads only when nothing is cached, so repeated calls do not re-read. True is
            // returned even if the read yields null, and in that case the next call reads again.
            if (ePubChapterObj == null)
            {
                ePubChapterObj = ePubBookObj.ReadChapterByPath(mRef);
                return true;
            }
            return true;
        }

        /// <summary>
        /// 获取章节存储的页数
        /// </summary>
        public override int GetPageAmount()
        {
            if (ePubChapterObj != null)
            {
                return ePubChapterObj.GetAmountPage();
            }

            return 0;
        }

        /// <summary>
        /// 获取章节 index
        /// </summary>
        public override int GetChapterIndex()
        {
            if (ePubChapterObj != null)
            {
                return ePubChapterObj.chapterIndex;
            }
            return -1;
        }

        public override int GetPageIndexByAnchor(string anchor)
        {
            if (ePubChapterObj != null)
            {
                return ePubChapterObj.CalcPageIndex(anchor);
            }

            return -1;
        }

        /// <summary>
        /// 获取章节数据
        /// </summary>
        public override T GetPageData<T>(int pageIndex)
        {
            var type = typeof(T);

            if (ePubChapterObj != null)
            {
                // RenderTexture and Camera requests always come back null from this chapter; only
                // Canvas and GameObject requests are served.
                if (typeof(RenderTexture).IsAssignableFrom(type))
                {
                    return null;
                }

                if (typeof(Camera).IsAssignableFrom(type))
                {
                    return null;
                }

                // A Canvas request falls through to null when the chapter has no canvas. pageIndex
                // plays no part in it, so every page of the chapter gets the same canvas.
                if (typeof(Canvas).IsAssignableFrom(type))
                {
                    if (ePubChapterObj.GetCanvas() != null)
                    {
                        return ePubChapterObj.GetCanvas().GetComponent<Canvas>() as T;
                    }
                }
                else if (typeof(GameObject).IsAssignableFrom(type))
                {
                    return ePubChapterObj.GetGameObjectByPage(pageIndex) as T;
                }
            }
            return null;
        }

        /// <summary>
        /// 销毁数据
        /// </summary>
        public override bool Destroy()
        {
            // Asks the book to drop the chapter by its mRef and clears the cache. Calling it again
            // on an unloaded chapter returns false.
            if (ePubChapterObj != null)
            {
                ePubBookObj.DestroyChapter(mRef);
                ePubChapterObj = null;
                return true;
            }

            return false;
        }

        public override bool DestroyPage(int pageIndex)
        {
            // The result only shows whether a chapter was loaded; whether pageIndex existed is not
            // checked here.
            if (ePubChapterObj != null)
            {
                ePubChapterObj.DestroyPage(pageIndex);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定页上包含的物体
        /// </summary>
        public override List<string> GetElementByPage(int page)
        {
            if (ePubChapterObj == null)
            {
                return null;
            }
            return ePubChapterObj.GetElementByPage(page);
        }

        /// <summary>
        /// 通过锚点取得在该章节上的数据
        /// </summary>
        public override IElement GetElementByAnchor(string strAnchor)
        {
            if (string.IsNullOrEmpty(strAnchor))
            {
                return null;
            }

            if (ePubChapterObj == null)
            {
                return null;
            }

            // A new Element_EPub is built on each call. It wraps whatever object list the chapter
            // returns for the anchor, together with the anchor string.
            return new Element_EPub(ePubChapterObj.GetElementByAnchor(strAnchor), strAnchor);
        }
    }
}
