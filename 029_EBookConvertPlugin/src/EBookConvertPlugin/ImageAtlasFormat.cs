/*
 * Adapts an ImageAtlasLoader to the IBookFormat interface by wrapping it in one Chapter_ImageAtlas
 * that the constructor builds. Every chapter and page call goes to that single chapter at position
 * 0, whatever chapterIndex or chapter name is passed. Anchor lookups, anchor-based page data and
 * font size changes do nothing. The atlas is passed to the chapter's constructor once, and nothing
 * replaces it later.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.BookFormat;
using UnityEngine;

namespace EBookConvertPlugin
{
    public class ImageAtlasFormat : IBookFormat
    {
        private ImageAtlasLoader _imageAtlas;
        private List<IChapter> _chapterList = new List<IChapter>();

        public ImageAtlasFormat(ImageAtlasLoader atlas)
        {
            _imageAtlas = atlas;
            InitChapter();
        }

        /// <summary>
        /// Builds the one chapter, with a null mRef, that all other members route to.
        /// </summary>
        private void InitChapter()
        {
            if (_chapterList == null)
            {
                _chapterList = new List<IChapter>();
            }

            IChapter chapter = new Chapter_ImageAtlas(null, _imageAtlas);
            _chapterList.Add(chapter);
        }

        public bool DestroyAll()
        {
            if (_chapterList == null)
            {
                return false;
            }

            // Every chapter's Destroy is attempted even after one fails. The result is true only
            // when all succeed, and true for an empty list. The list itself is not cleared, so the
            // chapter stays reachable afterwards.
            bool isSucceed = true;
            foreach (IChapter chapter in _chapterList)
            {
                if (!chapter.Destroy())
                {
                    isSucceed = false;
                }
            }

            return isSucceed;
        }

        public void ChangeFontSize(int dValue)
        {
        }

        /// <summary>
        /// 销毁章节
        /// </summary>
        public bool DestroyChapter(int chapterIndex = 0)
        {
            // Only the lower bound of chapterIndex is checked, so any non-negative value destroys
            // the chapter at position 0. For example, chapterIndex 3 still destroys chapter 0.
            if (chapterIndex < 0 || _chapterList == null || _chapterList.Count == 0)
            {
                return false;
            }

            return _chapterList[0].Destroy();
        }

        /// <summary>
        /// 通过页 id 销毁数据
        /// </summary>
        public bool DestroyPage(int pageIndex, int chapterIndex = 0)
        {
            // pageIndex is forwarded unchanged to chapter 0, and that chapter decides whether the
            // page exists.
            if (pageIndex < 0 || chapterIndex < 0 || _chapterList == null || _chapterList.Count == 0)
            {
                return false;
            }

            return _chapterList[0].DestroyPage(pageIndex);
        }

        /// <summary>
        /// 获取 go 的存储锚点
        /// </summary>
        public string GetAnchorByGameObject(GameObject go)
        {
            return null;
        }

        /// <summary>
        /// 获取章节数
        /// </summary>
        public int GetChapterCount()
        {
            if (_chapterList == null)
            {
                return 0;
            }

            return _chapterList.Count;
        }

        /// <summary>
        /// 获取页数
        /// </summary>
        public int GetPageAmount(int chapterIndex = 0)
        {
            // chapterIndex plays no part here. The total is the sum over every chapter, which with
            // the single chapter equals that chapter's own count. It is 0 when the list is null.
            int pageAmount = 0;

            if (_chapterList == null)
            {
                return pageAmount;
            }

            foreach (IChapter chapter in _chapterList)
            {
                pageAmount += chapter.GetPageAmount();
            }

            return pageAmount;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public T GetPageData<T>(string anchor, int chapterIndex = 0) where T : class
        {
            return null;
        }

        public T GetPageData<T>(int pageNum, int chapterIndex = 0) where T : class
        {
            // Returns null for a negative page or when there is no chapter. Otherwise the request,
            // including the type T, is handed to chapter 0, which decides which T it can supply.
            if (pageNum < 0 || _chapterList == null || _chapterList.Count == 0)
            {
                return null;
            }

            return _chapterList[0].GetPageData<T>(pageNum);
        }

        /// <summary>
        /// 根据索引获取章节
        /// </summary>
        public IChapter GetChapterByIndex(int chapterIndex = 0)
        {
            // Any chapterIndex, even a negative or out-of-range one, returns chapter 0 while one
            // exists.
            if (_chapterList != null && _chapterList.Count > 0)
            {
                return _chapterList[0];
            }

            return null;
        }

        /// <summary>
        /// 根据章节名获取章节
        /// </summary>
        public IChapter GetChapterByName(string chapterName)
        {
            // The name is not compared; chapter 0 is returned whenever the list is non-empty.
            if (_chapterList != null && _chapterList.Count > 0)
            {
                return _chapterList[0];
            }

            return null;
        }
    }
}
