/*
 * Presents an EPubBookObj as an IBookFormat by creating one Chapter_Epub per spine entry the book
 * returns, in spine order, so a chapterIndex is a position in the spine. Page counts and page data
 * are fetched by first calling the chapter's Load, which reads the chapter on demand, and then
 * querying it. Destroying a chapter releases its data until it is loaded again. Anchors map back
 * from scene objects through ElementBase components, and chapter names are matched against each
 * chapter's mRef.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.BookChapter;
using EpubFactory;
using UnityEngine;
using System;
using EBookConvertPlugin.Scripts.Data;
using EPubParserMgr;

namespace EBookConvertPlugin.Scripts.BookFormat
{
    public class EPUBFormat : IBookFormat
    {
        private EPubBookObj ePubBookObj;

        /// <summary>
        /// Filled once in the constructor and emptied only by DestroyAll; positions in it are
        /// chapter indexes.
        /// </summary>
        List<IChapter> chapterList = new List<IChapter>();

        public EPUBFormat(EPubBookObj ePubBookObj)
        {
            this.ePubBookObj = ePubBookObj;
            var mRefList = GetMRefList(ePubBookObj);
            InitChapterList(mRefList);
        }

        private List<string> GetMRefList(EPubBookObj ePubBookObj)
        {
            var mRefList = new List<string>();
            return ePubBookObj.GetSpineList();
        }

        private void InitChapterList(List<string> mRefList)
        {
            for (int i = 0; i < mRefList.Count; i++)
            {
                IChapter chapter = new Chapter_Epub(ePubBookObj, mRefList[i]);
                chapterList.Add(chapter);
            }
        }

        /// <summary>
        /// 获取某章节页数
        /// </summary>
        public int GetPageAmount(int chapterIndex = 0)
        {
            if (ePubBookObj == null)
            {
                return 0;
            }

            if (chapterIndex < 0)
            {
                return 0;
            }

            if (chapterList == null || chapterList.Count <= chapterIndex)
            {
                return 0;
            }

            if (chapterList[chapterIndex] == null)
            {
                return 0;
            }

            // Load must run first, because an unloaded chapter reports 0 pages. The count is then
            // rounded up to an even number. For example, 5 pages gives Ceiling(2.5) = 3, times 2 =
            // 6, while 4 stays 4 and 0 stays 0.
            chapterList[chapterIndex].Load();
            return (int)Math.Ceiling(chapterList[chapterIndex].GetPageAmount() / (float)2) * 2;
        }

        public T GetPageData<T>(int pageIndex, int chapterIndex = 0) where T : class
        {
            if (pageIndex < 0 || chapterIndex <0)
            {
                return null;
            }

            if (chapterList == null || chapterList.Count <= chapterIndex)
            {
                return null;
            }

            if (chapterList[chapterIndex] == null)
            {
                return null;
            }

            var pageIndexTemp = pageIndex;
            var chapter = chapterList[chapterIndex];
            var type = typeof(T);
            // Loading here lets the first page request for a chapter work without a prior
            // GetPageAmount call.
            chapter.Load();
            //RenderTexture
            if (typeof(RenderTexture).IsAssignableFrom(type))
            {
                // Each request is re-issued with the concrete type and cast back to T. With the
                // Chapter_Epub chapters built here, RenderTexture and Camera come back null, so
                // only GameObject pages and the canvas carry data.
                return chapter.GetPageData<RenderTexture>(pageIndexTemp) as T;
            }
            //Camera
            if (typeof(Camera).IsAssignableFrom(type))
            {
                return chapter.GetPageData<Camera>(pageIndexTemp) as T;
            }
            //GameObject
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return chapter.GetPageData<GameObject>(pageIndexTemp) as T;
            }
            //EPubInfo
            if (typeof(EPubInfo).IsAssignableFrom(type))
            {
                // Bundles the chapter's camera and canvas with the caller's indexes. With
                // Chapter_Epub the camera is null and the canvas is the same for every page of the
                // chapter.
                var targetCamera = chapter.GetPageData<Camera>(pageIndexTemp);
                var targetCanvas = chapter.GetPageData<Canvas>(pageIndexTemp);
                EPubInfo ePubInfo = new EPubInfo
                {
                    targetCamera = targetCamera,
                    targetCanvas = targetCanvas,
                    chapterIndex = chapterIndex,
                    pageIndex = pageIndex
                };
                return ePubInfo as T;
            }
            return null;
        }

        public bool DestroyPage(int pageIndex, int chapterIndex = 0)
        {
            // chapterIndex must be non-negative, because only the upper bound is checked before
            // indexing.
            if (chapterList == null || chapterList.Count <= chapterIndex)
            {
                return false;
            }

            if (chapterList[chapterIndex] == null)
            {
                return false;
            }

            return chapterList[chapterIndex].DestroyPage(pageIndex);
        }

        /// <summary>
        /// 销毁章节
        /// </summary>
        public bool DestroyChapter(int chapterIndex = 0)
        {
            // chapterIndex must be non-negative for the same reason. The chapter's own result is
            // returned, which is false when it was never loaded. The chapter object stays in the
            // list and can be loaded again.
            if (chapterList == null || chapterList.Count <= chapterIndex)
            {
                return false;
            }

            if (chapterList[chapterIndex] == null)
            {
                return false;
            }

            return chapterList[chapterIndex].Destroy();
        }

        /// <summary>
        /// 释放所有数据
        /// </summary>
        public bool DestroyAll()
        {
            //销毁章节
            for (int i = 0; i < chapterList.Count; i++)
            {
                // Each chapter is destroyed without looking at its result. The list is then
                // emptied, so the method returns true even for chapters that were never loaded,
                // and every later lookup finds no chapters.
                DestroyChapter(i);
            }
            chapterList.Clear();

            return true;
        }

        public void ChangeFontSize(int dValue)
        {
            if (ePubBookObj)
            {
                // Font size is changed on the book as a whole, not per chapter.
                ePubBookObj.ChangeFontSize(dValue);
            }
        }

        public T GetPageData<T>(string anchor, int chapterIndex = 0) where T : class
        {
            return null;
        }

        public string GetAnchorByGameObject(GameObject go)
        {
            if (go == null)
            {
                return null;
            }

            // The search starts at go and walks up through its parents, so any child object of an
            // element yields that element's anchor. The result is null when no ElementBase is
            // found.
            var eb = go.GetComponentInParent<ElementObjectManager.ElementBase>();
            if (eb == null)
            {
                return null;
            }

            return eb.strAnchor;
        }

        /// <summary>
        /// 获取章节数
        /// </summary>
        public int GetChapterCount()
        {
            if (chapterList != null)
            {
                return chapterList.Count;
            }
            return 0;
        }
        /// <summary>
        /// 获取Ncx文件
        /// </summary>
        /// <returns></returns>
        public EPubNcx GetEPubNcx()
        {
            if (ePubBookObj)
            {
                return ePubBookObj.GetEPubNcx();
            }
            return null;
        }
        /// <summary>
        /// 根据索引获取章节
        /// </summary>
        public IChapter GetChapterByIndex(int chapterIndex = 0)
        {
            // Unlike the other format classes, negative and out-of-range indexes return null
            // rather than falling back to chapter 0.
            if (chapterList != null && chapterIndex >= 0 && chapterIndex < chapterList.Count)
            {
                return chapterList[chapterIndex];
            }
            return null;
        }
        /// <summary>
        /// 根据章节名获取章节
        /// </summary>
        public IChapter GetChapterByName(string chapterName)
        {
            if (chapterList != null && !string.IsNullOrEmpty(chapterName))
            {
                for (int i = 0; i < chapterList.Count; i++)
                {
                    // The name is compared with GetChapterID, which is the chapter's mRef spine
                    // entry. The first exact, case-sensitive match wins.
                    if (chapterList[i].GetChapterID().Equals(chapterName))
                        return chapterList[i];
                }
            }
            return null;
        }
    }

}
