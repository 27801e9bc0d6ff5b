/*
 * Provides the fallback IChapter behaviour that format-specific chapters derive from and override
 * member by member. Apart from returning the stored mRef as the chapter ID, each member reports an
 * empty result. Load and the destroy calls return false, the page count and chapter index return
 * 0, an anchor's page index returns -1, and elements and page data return null. A subclass that
 * skips an override therefore inherits these neutral results instead of failing.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.ChapterElement;
using UnityEngine;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public class Chapter_Base : IChapter
    {
        /// <summary>
        /// Set only by the constructor and returned unchanged by GetChapterID. Chapter_Epub passes
        /// it as the path when it reads and destroys its chapter.
        /// </summary>
        public string mRef;
        public Chapter_Base(string mRef)
        {
            this.mRef = mRef;
        }

        /// <summary>
        /// 销毁章节
        /// </summary>
        public virtual bool Destroy()
        {
            return false;
        }
        /// <summary>
        /// 销毁页
        /// </summary>
        public virtual bool DestroyPage(int pageIndex)
        {
            return false;
        }
        /// <summary>
        /// 获取章节 id
        /// </summary>
        public virtual string GetChapterID()
        {
            return mRef;
        }
        /// <summary>
        /// 获取章节 index
        /// </summary>
        public virtual int GetChapterIndex()
        {
            return default(int);
        }
        /// <summary>
        /// 通过锚点获取数据
        /// </summary>
        public virtual IElement GetElementByAnchor(string strAnchor)
        {
            return null;
        }
        /// <summary>
        /// 获取页内元素
        /// </summary>
        public virtual List<string> GetElementByPage(int page)
        {
            return null;
        }
        /// <summary>
        /// 获取章节存储的页数
        /// </summary>
        public virtual int GetPageAmount()
        {
            return default(int);
        }
        /// <summary>
        /// 通过页 id 获取数据
        /// </summary>
        public virtual T GetPageData<T>(int pageIndex) where T : class
        {
            return null;
        }
        /// <summary>
        /// 根据锚点获取页数
        /// </summary>
        public virtual int GetPageIndexByAnchor(string anchor)
        {
            return -1;
        }
        /// <summary>
        /// 装载章节
        /// </summary>
        public virtual bool Load()
        {
            return default(bool);
        }
    }
}
