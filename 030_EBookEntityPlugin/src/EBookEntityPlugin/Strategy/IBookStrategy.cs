/*
 * Contract for book page-resource strategies: Init binds a book format and view type, the two
 * GetPage overloads return pages by index or by chapter name and anchor, and Destroy releases
 * them.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookViewPlugin;
using UnityEngine;

namespace EBookEntityPlugin.Strategy
{
    /// <summary>
    /// 书本资源策略的接口
    /// </summary>
    public interface IBookStrategy
    {
        bool Init(IBookFormat bookFormat, EBookViewType bookViewType);
        List<T> GetPage<T>(int pageIndex, out int showIndex, int chapterIndex = 0);
        List<T> GetPage<T>(string chapterName, string anchor);
        void Destroy();
    }
}
