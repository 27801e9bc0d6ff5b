/*
 * Keeps a sliding window of page GameObjects for an EPUB book, cached by chapter index and then
 * page index. Each GetPage call runs UpdateData, which fetches any missing page from two before to
 * four after the requested position through bookFormat.GetPageData. It then destroys cached pages
 * and chapters outside that window. GetPPD turns window offsets that overrun a chapter into
 * positions in neighbouring chapters, sizing each chapter through GetPageAmount according to the
 * view type. GetPage returns the cached objects together with showIndex, the index of the
 * requested page in that list.
 */
using System;
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookEntityPlugin.MultiDictionary;
using EBookViewPlugin;
using UnityEngine;

namespace EBookEntityPlugin.Strategy
{
    /// <summary>
    /// Epub 书本资源策略
    /// </summary>
    public class BookStrategy_Epub : BookStrategyBase
    {
        /// <summary>
        /// Only AddData fills this cache. DeletePageData, DeleteChapter and Destroy remove from it.
        /// </summary>
        private MultiDictionary<int, int, GameObject> dict = new MultiDictionary<int, int, GameObject>();
        
        //预加载
        private int preLoadCount = 2;
        //向后加载
        private int nextLoadCount = 4;

        //通过pageIndex 获取资源
        public override List<T> GetPage<T>(int pageIndex, out int showIndex, int chapterIndex = 0)
        {
            // Loading and eviction finish before the loop below, so every in-window position that
            // GetPPD resolved has already been fetched into dict.
            List<PagePositionData> list =  UpdateData(pageIndex, chapterIndex);

            List<GameObject> resultList = new List<GameObject>();

            // The requested page sits after two window entries. Example: for page 0 of chapter 0,
            // offsets -2 and -1 resolve to the (-1,-1) marker, each decrements showIndex, and it
            // ends at 0, the first entry added.
            showIndex = preLoadCount;
            // Right view gets a leading null slot, and showIndex moves up one to keep pointing at
            // the same page, so in the example above it ends at 1.
            if (bookViewType == EBookViewType.Right)
            {
                resultList.Add(null);
                showIndex++;
            }
            
            for (int i = 0; i < list.Count; i++)  
            {
                if (list[i] != null)
                {
                    // The (-1,-1) marker is a position before the book's start. It adds no entry,
                    // so the requested page's index drops by one. Null positions are skipped
                    // without touching showIndex.
                    if (list[i].chapterIndex < 0 && list[i].pageIndex < 0)
                    {
                        showIndex--;
                    }
                    else
                    {
                        int page = list[i].pageIndex;
                        int chapter = list[i].chapterIndex;
                        if (dict.ContainKey(chapter, page))
                        {
                            resultList.Add(dict.Get(chapter, page));
                        }
                    }
                }
            }
            
            // The list is built as List<GameObject>, so this as-cast yields it when T is
            // GameObject and null for any other T.
            return resultList as List<T>;
        }
        
        //通过anchor获取资源
        public override List<T> GetPage<T>(string chapterName, string anchor)
        {
            //编写章节的时候用 章节index， 与章节持有文本顺序。 可通过mark 与 anchor 定位。
            //现在找到章节的index和章节anchor对应的文本的位置，定位到pageIndex

            IChapter ic = bookFormat.GetChapterByName(chapterName);
            ic.Load();
            int chapterIndex = ic.GetChapterIndex();
            int pageIndex = ic.GetPageIndexByAnchor(anchor);
            int count;
            // The computed showIndex is discarded here, so callers of this overload get only the
            // list.
            return GetPage<T>(pageIndex, out count, chapterIndex);
        }

        public override void Destroy()
        {
            // Clearing dict only drops the references; it does not call DestroyPage or
            // DestroyChapter for the cached pages.
            base.Destroy();
            dict.Clear();
        }

        private List<PagePositionData> UpdateData(int pageIndex, int chapterIndex)
        {
            // DeleteUnuseData compares the cache against this same window list, so pages just
            // loaded are kept.
            List<PagePositionData> usePageList= AddData(pageIndex, chapterIndex);
            DeleteUnuseData(usePageList);
            return usePageList;
        }

        private List<PagePositionData> AddData(int pageIndex, int chapterIndex)
        {
            // The returned list has one entry per index from pageIndex-2 to pageIndex+4, in order,
            // including null and (-1,-1) entries. GetPage relies on that order for its showIndex
            // arithmetic.
            List<PagePositionData> usePageList = new List<PagePositionData>();

            for (int i = pageIndex - preLoadCount; i <= pageIndex + nextLoadCount; i++)
            {
                PagePositionData bookPage = GetPPD(i, chapterIndex);
                if (bookPage != null)
                {
                    // Fetches only for real positions (chapter >= 0) that are uncached or cached
                    // as null, so a null from GetPageData is requested again on the next call.
                    if (bookPage.chapterIndex >= 0 && (!dict.ContainKey(bookPage.chapterIndex, bookPage.pageIndex) || dict.Get(bookPage.chapterIndex, bookPage.pageIndex) == null))
                    { 
                        GameObject go = bookFormat.GetPageData<GameObject>(bookPage.pageIndex, bookPage.chapterIndex);
                        dict.Set(bookPage.chapterIndex, bookPage.pageIndex, go);
                    }
                }
                
                usePageList.Add(bookPage);
            }
            return usePageList;
        }

        private void DeleteUnuseData(List<PagePositionData> ppdList)
        {
            // Chapters and pages to drop are collected first and deleted afterwards, because
            // removing from dict's dictionaries while enumerating them would throw
            // InvalidOperationException.
            List<PagePositionData> unUsePageList = new List<PagePositionData>();
            List<int> unUseChapterList = new List<int>();

            Dictionary<int, Dictionary<int, GameObject>> mDict = dict.GetTotalDict();
            Dictionary<int, List<int>> chapter2pageList = PPDListToDict(ppdList);
            if (mDict == null || chapter2pageList == null)
            {
                return;
            }
            foreach (var keyValuePair in mDict)  
            {
                int chapterKey = keyValuePair.Key;
                //要删除的章节  
                if (chapter2pageList.ContainsKey(chapterKey) == false)
                {
                    unUseChapterList.Add(chapterKey);
                }

                //留下的章节里  要删除的page
                if (chapter2pageList.ContainsKey(chapterKey) && mDict[chapterKey] != null)
                {
                    foreach (var pair in mDict[chapterKey])  
                    {
                        int key = pair.Key;
                        //要删除的pageIndex
                        if (!chapter2pageList[chapterKey].Contains(key))
                        {
                            PagePositionData ppd = new PagePositionData();
                            ppd.pageIndex = key;
                            ppd.chapterIndex = chapterKey;
                            unUsePageList.Add(ppd);
                        }
                    }
                }
            }
            
            //删除不使用的PPD
            DeletePageData(unUsePageList);
            //删除不使用的章节
            DeleteChapter(unUseChapterList);
        }
        
        //删除不使用的PPD
        private void DeletePageData(List<PagePositionData> unUsePageList)
        {
            for (int i = 0; i < unUsePageList.Count; i++)
            {
                int chapterIndex = unUsePageList[i].chapterIndex;
                int pageIndex = unUsePageList[i].pageIndex;
                dict.Remove(chapterIndex, pageIndex);
                // Each eviction removes the cache entry and also asks bookFormat to destroy that
                // page.
                bookFormat.DestroyPage(pageIndex, chapterIndex);
            }
        }
        
        //删除多余章节
        private void DeleteChapter(List<int> unUseChapterList)
        {
            for (int i = 0; i < unUseChapterList.Count; i++)
            {
                dict.Remove(unUseChapterList[i]);
                // The whole cached chapter is dropped, then bookFormat destroys the chapter.
                bookFormat.DestroyChapter(unUseChapterList[i]);
            }
        }

        //PPDList转换成字典，方便查询
        private Dictionary<int, List<int>> PPDListToDict(List<PagePositionData> ppdList)
        {
            // Groups window positions by chapter, skipping null entries. The (-1,-1) marker yields
            // a chapter -1 key, which matches no cached chapter because AddData stores only
            // chapters >= 0.
            if (ppdList == null)
            {
                return null;
            }
            
            Dictionary<int, List<int>> dict = new Dictionary<int, List<int>>();
            for (int i = 0; i < ppdList.Count; i++)
            {
                if (ppdList[i] != null)
                {
                    int pageIndex = ppdList[i].pageIndex;
                    int chapterIndex = ppdList[i].chapterIndex;
                
                    if (!dict.ContainsKey(chapterIndex))
                    {
                        List<int> pageIndexList = new List<int>();
                        pageIndexList.Add(pageIndex);
                        dict.Add(chapterIndex, pageIndexList);
                    }
                    else
                    {
                        dict[chapterIndex].Add(pageIndex);
                    }
                }
            }

            return dict;
        }

        #region GetPPD

        //获取PPData
        private PagePositionData GetPPD(int pageIndex, int chapterIndex)
        {
            // Resolves a page offset relative to a chapter into a concrete position, crossing
            // chapter boundaries in either direction by recursion. Returns (-1,-1) before the
            // book's start, and null past the last chapter's end or when bookFormat is null.
            if (bookFormat == null)
            {
                return null;
            }
            
            // Negative offsets in chapter 0 or below fall before the first page.
            if (pageIndex < 0 && chapterIndex <= 0)
            {
                return new PagePositionData(){chapterIndex = -1, pageIndex = -1};
            }

            if (chapterIndex >= bookFormat.GetChapterCount())
            {
                return null;
            }

            if (pageIndex > GetPageAmount(chapterIndex) && chapterIndex >= bookFormat.GetChapterCount())
            {
                return null;
            }

            // Borrows from the previous chapter: with 10 pages there, (2, -1) becomes (1, 9). If
            // the offset is still negative, recursion keeps stepping back until it lands in range
            // or reaches the chapter 0 marker.
            if (pageIndex < 0 && chapterIndex > 0)
            {
                chapterIndex--;
                pageIndex = GetPageAmount(chapterIndex) + pageIndex;
                
                if (pageIndex >= 0 && pageIndex < GetPageAmount(chapterIndex))
                {
                    return GetCurChapterPPD(pageIndex, chapterIndex);
                }
                else
                {
                    return GetPPD(pageIndex, chapterIndex);
                }
            }

            // Spills into the next chapter: if chapter 0 has 5 pages, (0, 6) becomes (1, 1), and
            // recursion repeats while the offset overruns further chapters. The last chapter is
            // excluded here, so an overrun there ends in null.
            if (pageIndex >= 0 && pageIndex >= GetPageAmount(chapterIndex) && chapterIndex < bookFormat.GetChapterCount() - 1)
            {
                int page = GetPageAmount(chapterIndex);
                pageIndex = pageIndex - page;
                chapterIndex = chapterIndex + 1;
                
                if (pageIndex >= 0 && pageIndex < GetPageAmount(chapterIndex))
                {
                    return GetCurChapterPPD(pageIndex, chapterIndex);
                }
                else
                {
                    return GetPPD(pageIndex, chapterIndex);
                }
            }
            else if (pageIndex >= 0 && pageIndex < GetPageAmount(chapterIndex))
            {
                return GetCurChapterPPD(pageIndex, chapterIndex);
            }

            return null;
        }

        private PagePositionData GetCurChapterPPD(int pageIndex, int chapterIndex)
        {
            int amount = GetPageAmount(chapterIndex);
            // Final range check inside one chapter, accepting only offsets 0 to amount-1.
            if (pageIndex < 0 || pageIndex >= amount)
            {
                return null;
            }

            return new PagePositionData()
            {
                pageIndex = pageIndex, chapterIndex = chapterIndex
            };
        }

        #endregion


        private int GetPageAmount(int chapterIndex)
        {
            // Right rounds up to an even count, for example 5 pages gives ceil(2.5)*2 = 6, so each
            // chapter fills whole two-page spreads. Single and any unlisted type count as 0 pages.
            switch (bookViewType)
            {
                case EBookViewType.Single: return 0;
                case EBookViewType.Left: return bookFormat.GetPageAmount(chapterIndex);
                case EBookViewType.Right: return (int) Math.Ceiling(bookFormat.GetPageAmount(chapterIndex) / 2.0f) * 2;
                default:
                    return 0;
            }
        }
    }

     /// <summary>
     /// Mutable (chapter, page) pair, where (-1,-1) marks a position before the book's start.
     /// </summary>
     public class PagePositionData  
     {  
         public int pageIndex { get; set; }  //对应多页的  实际应该是index  
         public int chapterIndex { get; set; }  
     }
    }
