/*
 * Page strategies that cache a sliding window of pages fetched from a book format; for page p the
 * window covers indices p-2 to p+4. Each GetPage call first loads missing or null entries in the
 * window, then evicts and destroys entries outside it, and finally returns the cached pages in
 * index order along with the position of p in that list. The GUI strategy caches GameObjects and
 * the PDF strategy caches Texture2D; the Image strategy reuses the PDF one unchanged.
 */
using EBookConvertPlugin.Scripts.BookFormat;
using EBookViewPlugin;
using ResFactory;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using System.Collections.Generic;
using UnityEngine;
using GarreLor;
using WindowsFormsApp1;


namespace EBookEntityPlugin.Strategy
{
    #region GUI渲染
    public class BookStategy_GUI : BookStrategyBase
    {
        Dictionary<int, GameObject> dict = new Dictionary<int, GameObject>();

        /// <summary>
        /// The window spans preLoadCount indices before the page and nextLoadCount after it, seven
        /// in all with these values.
        /// </summary>
        int preLoadCount = 2;//前面的预加载数量
        int nextLoadCount = 4;//后面的预加载数量

        public override List<T> GetPage<T>(int pageIndex, out int showIndex, int chapterIndex = 0)
        {
            UpdateData(pageIndex);

            List<GameObject> listGo = new List<GameObject>();
            // showIndex starts at the page's slot in a full window, gains one for the leading null
            // that a two-page view needs, and loses one for each missing earlier index. E.g. page
            // 0 in a two-page view gives 2+1-2 = 1; the list is [null, p0..p4], so index 1 is p0.
            showIndex = preLoadCount;

            if (bookViewType == EBookViewType.View_2Pages)
            {
                listGo.Add(null);
                showIndex += 1;
            }

            for (int i = pageIndex - preLoadCount; i <= pageIndex + nextLoadCount; i++)
            {
                if (i < pageIndex && !dict.ContainsKey(i))
                {
                    showIndex -= 1;
                    continue;
                }
                if (dict.ContainsKey(i))
                {
                    listGo.Add(dict[i]);
                }
            }

            // The as cast yields null when T is not GameObject.
            return listGo as List<T>;
        }
        /// <summary>
        /// Clears the cache without calling DestroyPage on its entries.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            dict.Clear();
        }

        private void UpdateData(int pageIndex, int chapterIndex = 0)
        {
            AddData(pageIndex);
            DeleteUnuseData(pageIndex);
        }

        private void AddData(int pageIndex, int chapterIndex = 0)
        {
            // Negative indices are skipped because chapterIndex is always 0 here. An entry stored
            // as null is fetched again on every call.
            for (int i = pageIndex - preLoadCount; i <= pageIndex + nextLoadCount; i++)
            {
                if (chapterIndex <= 0 && i < 0)
                {
                    continue;
                }
                if (!dict.ContainsKey(i))
                {
                    GameObject tempGo = bookFormat.GetPageData<GameObject>(i);
                    dict.Add(i, tempGo);
                }

                if (dict[i] == null)
                {  //此处会出现当dict一直为空的情况
                    GameObject tempGo = bookFormat.GetPageData<GameObject>(i);
                    dict[i] = tempGo;
                }
            }
        }

        private void DeleteUnuseData(int pageIndex, int chapterIndex = 0)
        {
            List<int> lstKey = new List<int>();
            // Keys are collected first because a Dictionary cannot be changed while it is being
            // enumerated.
            foreach (var item in dict)
            {
                if (item.Key < pageIndex - preLoadCount || item.Key > pageIndex + nextLoadCount)
                {
                    lstKey.Add(item.Key);
                }
            }
            for (int i = 0; i < lstKey.Count; i++)
            {
                bookFormat.DestroyPage(lstKey[i]);
                dict.Remove(lstKey[i]);
            }
        }

    }

    #endregion

    #region PDF/PNG渲染

    /// <summary>
    /// Same window, cache and Texture2D pages as the PDF strategy.
    /// </summary>
    public class BookStategy_Image : BookStategy_PDF
    {
    }

    public class BookStategy_PDF : BookStrategyBase
    {
        Dictionary<int, Texture2D> dict = new Dictionary<int, Texture2D>();

        int preLoadCount = 2;//前面的预加载数量
        int nextLoadCount = 4;//后面的预加载数量

        public override List<T> GetPage<T>(int pageIndex, out int showIndex, int chapterIndex = 0)
        {
            UpdateData(pageIndex);

            List<Texture2D> listTexture = new List<Texture2D>();
            showIndex = preLoadCount;

            if (bookViewType == EBookViewType.View_2Pages)
            {
                listTexture.Add(null);
                showIndex += 1;
            }

            for (int i = pageIndex - preLoadCount; i <= pageIndex + nextLoadCount; i++)
            {

                if (i < pageIndex && !dict.ContainsKey(i))
                {
                    showIndex -= 1;
                    continue;
                }
                if (dict.ContainsKey(i))
                {
                    listTexture.Add(dict[i]);
                }
            }
            // The as cast yields null when T is not Texture2D.
            return listTexture as List<T>;
        }

        public override void Destroy()
        {
            base.Destroy();
            dict.Clear();
        }

        private void UpdateData(int pageIndex, int chapterIndex = 0)
        {
            AddData(pageIndex);
            DeleteUnuseData(pageIndex);
        }

        private void AddData(int pageIndex, int chapterIndex = 0)
        {
            for (int i = pageIndex - preLoadCount; i <= pageIndex + nextLoadCount; i++)
            {
                if (chapterIndex <= 0 && i < 0)
                {
                    continue;
                }
                if (!dict.ContainsKey(i))
                {
                    Texture2D tempTexture = bookFormat.GetPageData<Texture2D>(i);
                    dict.Add(i, tempTexture);
                }

                if (dict[i] == null)
                {  //此处会出现当dict一直为空的情况
                    Texture2D tempTexture = bookFormat.GetPageData<Texture2D>(i);
                    dict[i] = tempTexture;
                }
            }
        }

        private void DeleteUnuseData(int pageIndex, int chapterIndex = 0)
        {
            List<int> lstKey = new List<int>();
            foreach (var item in dict)
            {
                if (item.Key < pageIndex - preLoadCount || item.Key > pageIndex + nextLoadCount)
                {
                    lstKey.Add(item.Key);
                }
            }
            for (int i = 0; i < lstKey.Count; i++)
            {
                dict.Remove(lstKey[i]);
                bookFormat.DestroyPage(lstKey[i]);
            }
        }
    }
    #endregion

    #region 策略基类
    /// <summary>
    /// Default strategy: holds the format and view type, and both GetPage overloads return null,
    /// the numeric one with showIndex -1. Neither subclass here overrides the chapter-and-anchor
    /// lookup.
    /// </summary>
    public class BookStrategyBase : IBookStrategy
    {
        //包含整本书的所有数据
        public IBookFormat bookFormat;
        public EBookViewType bookViewType;

        /// <summary>
        /// Only drops the format reference; Book.UnLoadBook calls the format's DestroyAll
        /// afterwards.
        /// </summary>
        public virtual void Destroy()
        {
            bookFormat = null;
        }

        public virtual List<T> GetPage<T>(string chapterName, string anchor)
        {
            return null;
        }

        public virtual List<T> GetPage<T>(int pageIndex, out int showIndex, int chapterIndex = 0)
        {
            showIndex = -1;
            return null;
        }

        /// <summary>
        /// A null format is rejected, and both fields are then left unchanged.
        /// </summary>
        public virtual bool Init(IBookFormat bookFormat, EBookViewType bookViewType)
        {
            if (bookFormat == null)
            {
                return false;
            }
            this.bookFormat = bookFormat;
            this.bookViewType = bookViewType;
            return true;
        }
    }
    #endregion
}
