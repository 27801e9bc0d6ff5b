using UnityEngine;
using EBookConvertPlugin.Scripts.BookChapter;

namespace EBookConvertPlugin.Scripts.BookFormat
{
    /// <summary>
    /// NONE comes first, so it is the enum's default value.
    /// </summary>
    public enum EBookFormat
    {
        NONE,
        PDF,
        GUI,
        EPUB,
        IMAGE,
        // The names 030 and 031 use: Null and Image stand for NONE and IMAGE; HTML for EPUB, the reader's HTML books (031
        // builds their catalogue tree, toggles it from the catalogue button and hides the paint tools); NDZ is another book.
        Null = NONE,
        Image = IMAGE,
        NDZ,
        HTML = EPUB,
    }

    public interface IBookFormat
    {
        /// <summary>
        /// Chapter index defaults to 0, the first chapter, across these members.
        /// </summary>
        T GetPageData<T>(int pageIndex, int chapterIndex = 0) where T : class;

        T GetPageData<T>(string anchor, int chapterIndex = 0) where T : class;

        IChapter GetChapterByIndex(int chapterIndex = 0);

        IChapter GetChapterByName(string chapterName);

        string GetAnchorByGameObject(GameObject go);

        int GetChapterCount();

        int GetPageAmount(int chapterIndex = 0);

        bool DestroyPage(int pageNum, int chapterIndex = 0);

        bool DestroyChapter(int chapterIndex = 0);

        bool DestroyAll();

        void ChangeFontSize(int dValue);
    }

}
