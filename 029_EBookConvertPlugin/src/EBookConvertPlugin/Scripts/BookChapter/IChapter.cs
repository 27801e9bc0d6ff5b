/*
 * Contract that every chapter type fulfils: identity, page count and typed page data, teardown,
 * and mapping between pages and the anchor strings that name their elements.
 */
using System.Collections.Generic;
using EBookConvertPlugin.Scripts.ChapterElement;

namespace EBookConvertPlugin.Scripts.BookChapter
{
    public interface IChapter
    {


        string GetChapterID();
        int GetChapterIndex();
        int GetPageIndexByAnchor(string anchor);

        bool Load();

        int GetPageAmount();

        T GetPageData<T>(int pageIndex) where T : class;

        bool DestroyPage(int pageIndex);

        bool Destroy();

        List<string> GetElementByPage(int page);

        IElement GetElementByAnchor(string strAnchor);
    }
}
