/*
 * Keeps the reading position of the current book as a chapter index and a page index, and moves it
 * across chapter boundaries. It also collects the elements on the visible pages and sizes, parents
 * and shows the book's UI objects. The book is looked up from BookMgr by Guid and cached in _book.
 * Setting CurPageIndex goes through CalcuPageAndChapter, which reads PageAmount for the current
 * chapter and the book view's type. The layout methods work on the book view's root object and on
 * a child named Content under the object tagged BookCanvas. One shared instance is reached through
 * GetInstance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EBookEntityPlugin;
using EBookPlugin.Scripts.EBookUI;
using EBookConvertPlugin.Scripts.BookChapter;
using EBookConvertPlugin.Scripts.ChapterElement;
using EBookConvertPlugin.Scripts.BookFormat;
using EBookViewPlugin;
using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.BookController
{
    public class EBookController
    {
        /// <summary>
        /// Created eagerly. GetInstance rebuilds it only after Clear has set it to null.
        /// </summary>
        private static EBookController _instance = new EBookController();

        public static EBookController GetInstance()
        {
            if (_instance == null)
            {
                _instance = new EBookController();
            }

            return _instance;
        }

        public EBookController()
        {
        }

        /// <summary>
        /// 章节节点下标 
        /// </summary>
        public int ChapterIndex
        {
            get => _chapterIndex;
            set
            {
                _chapterIndex = value;
                // Negative values are clamped to 0. There is no upper bound here, because
                // CalcuPageAndChapter checks the chapter count itself.
                if (_chapterIndex < 0)
                {
                    _chapterIndex = 0;
                }
            }
        }
        
        /// <summary>
        /// 当前章节总页数 
        /// </summary>
        public int PageAmount
        {
            get { return GetPageAmount(ChapterIndex); }
        }

        /// <summary>
        /// 获取某章节的总页数
        /// </summary>
        /// <param name="chapterIndex"></param>
        /// <returns></returns>
        private int GetPageAmount(int chapterIndex)
        {
            EBookViewType viewType = Book.GetBookView().GetBookViewType();
            IBookFormat bookFormat = Book.GetBookFormat();

            // For EPUB the count depends on the view: horizontal gives 0, vertical the format's
            // count, and double rounds up to an even number so the last spread is full. Example: 5
            // pages gives Ceiling(2.5) = 3, times 2 = 6. Any other format, or a view type not
            // listed, uses the format's count as is.
            if (Book.GetBookType() == EBookFormat.EPUB)
            {
                switch (viewType)
                {
                    case EBookViewType.HORIZONTAL:
                        return 0;
                    case EBookViewType.VERTICAL:
                        return bookFormat.GetPageAmount(chapterIndex);
                    case EBookViewType.DOUBLE:
                        return (int) Math.Ceiling(bookFormat.GetPageAmount(chapterIndex) / 2f) * 2;
                }
            }

            return bookFormat.GetPageAmount(chapterIndex);
        }

        private int _chapterIndex;
        

        /// <summary>
        /// 当前书籍/教材的guid
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set
            {
                // Reloads _book from BookMgr whenever the guid is assigned; the chapter and page
                // indexes are not reset.
                _guid = value;
                _book = BookMgr.GetInstance().GetBook(_guid);
            }
        }

        /// <summary>
        /// 当前页下标 
        /// </summary>
        public int CurPageIndex
        {
            get { return _curPageIndex; }
            // The value is not stored directly, because CalcuPageAndChapter may change the chapter
            // and adjust the page.
            set { CalcuPageAndChapter(value); }
        }

        
        /// <summary>
        /// 当前书籍/教材
        /// </summary>
        public Book Book
        {
            get
            {
                // Loads lazily when nothing is cached. Methods that read _book directly, such as
                // GetCurElements, do not trigger this load.
                if (_book == null)
                {
                    _book = BookMgr.GetInstance().GetBook(_guid);
                }

                return _book;
            }
            set { _book = value; }
        }
        public BookBgAdaptive BgAdaptive
        {
            get
            {
                return _bgAdaptive;
            }
            set
            {
                _bgAdaptive = value;
            }
        }

        private string _guid;
       

        private int _curPageIndex;
        private Book _book;
        private BookBgAdaptive _bgAdaptive;

        /// <summary>
        /// 获取当前页面所有对象
        /// </summary>
        public List<GameObject> GetCurViewRoot()
        {
            if (_book == null)
            {
                return null;
            }
            
            IBookView bookView = _book.GetBookView();
            if (bookView == null)
            {
                return null;
            }

            return bookView.GetCurViewRoot();
        }

        /// <summary>
        /// 根据一个页码值，重新计算对应的页码，如果超过了一个章节则指向下一个章节，反之指向上一个章节。
        /// </summary>
        /// <param name="pageIndex"></param>
        private void CalcuPageAndChapter(int pageIndex)
        {
            
            // Read before any chapter change, so the comparison uses the current chapter's page
            // count.
            int pageAmount = PageAmount;
            // Going past the end moves to page 0 of the next chapter. In the last chapter the
            // index is instead stored as given.
            if (pageIndex >= pageAmount && ChapterIndex < Book.GetBookFormat().GetChapterCount() - 1)
            {
                ChapterIndex++;
                _curPageIndex = 0;//新开一节从第一页开始
            }
            else if (pageIndex < 0 && ChapterIndex > 0)
            {
                if (ChapterIndex <= 0)
                {
                    _curPageIndex = 0;
                }
                else
                {
                    // Going before page 0 steps back one chapter and counts from its end. Example:
                    // -1 with a 10-page previous chapter gives page 9.
                    ChapterIndex--;
                    pageAmount = PageAmount;
                    _curPageIndex = pageIndex + pageAmount;
                }
            }
            else
            {
                // An index in range, or one at the first or last chapter, is kept unchanged, so it
                // may lie outside the chapter's pages.
                _curPageIndex = pageIndex;
            }
            
            EBookViewType viewType = Book.GetBookView().GetBookViewType();
            if (viewType != EBookViewType.VERTICAL)
            {
                if (viewType == EBookViewType.DOUBLE)
                {
                    // In double view the index is moved to the even page that starts the spread,
                    // so 9 becomes 8.
                    if (_curPageIndex % 2 == 1)
                    {
                        _curPageIndex -= 1;
                    }
                }
            }
        }

        public EBookFormat GetCurBookType()
        {
            return Book.GetBookType();
        }
        /// <summary>
        /// 获取当前页面的句子集合
        /// </summary>
        /// <returns></returns>
        public List<IElement> GetCurElements()
        {
            List<IElement> elements = new List<IElement>();

            // Returns null, not an empty list, when no book is cached or the chapter index has no
            // chapter.
            if (_book == null)
            {
                return null;
            }
            
            // 页码--目前显示第几页
            int pageIndex = _curPageIndex;
            // 章节--目前所在章节
            int chapterIndex = _chapterIndex;
            IChapter chapter = _book.GetBookFormat().GetChapterByIndex(chapterIndex);
            if (chapter == null)
            {
                return null;
            }
            // 书籍/教材的翻页模式
            EBookViewType viewType = _book.GetBookView().GetBookViewType();
            // 根据翻页模式获取要展示的页数
            int pagesPerView = (int) viewType;
            // Reads pagesPerView pages starting at the current index; with two pages, pages p and
            // p+1 are read. Each page yields anchor keys, and each key is resolved to an element
            // of the chapter.
            for (int i = 0; i < pagesPerView; i++)
            {
                pageIndex = pageIndex + i;
                // 获取要展示内容锚点strkey，根据锚点strkey获取对应元素
                List<string> keys = chapter.GetElementByPage(pageIndex);
                if (keys != null && keys.Count > 0)
                {
                    for (int j = 0; j < keys.Count; j++)
                    {
                        IElement element = chapter.GetElementByAnchor(keys[j]);
                        if (element != null)
                        {
                            // For formats other than PDF, elements whose object is null are
                            // skipped.
                            if (Book.GetBookType() == EBookFormat.PDF || element.GetElementObj() != null)
                            {
                                //如果是pdf的话 不需要判断GetElementObj
                                elements.Add(element);
                            }
                        }
                    }
                }
            }

            return elements;
        }

        /// <summary>
        /// 清理，方便退出dictatation后，再次重载
        /// </summary>
        public void Clear()
        {
            // Only drops the static reference. The next GetInstance builds a fresh controller with
            // no guid, book or position, while callers holding the old instance keep using it.
            _instance = null;
        }

        /// <summary>
        /// 设置书根节点的显影与隐藏
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetActiveBookGameObject(bool isEnable)
        {
            if (_book == null)
            {
                return;
            }
            if (_book.GetBookView() == null || _book.GetBookView().GetBookViwRoot() == null)
            {
                return;
            }
            _book.GetBookView().GetBookViwRoot().SetActive(isEnable);
        }

        /// <summary>
        /// 获取书籍根节点对象
        /// </summary>
        /// <returns></returns>
        public GameObject GetBookGameObject()
        {
            if (_book == null)
            {
                return null;
            }
            if (_book.GetBookView() == null || _book.GetBookView().GetBookViwRoot() == null)
            {
                return null;
            }

            return _book.GetBookView().GetBookViwRoot();
        }

        /// <summary>
        /// 设置书籍内容对象大小和位置
        /// </summary>
        /// <param name="horizontal"></param>
        /// <param name="vertical"></param>
        /// <param name="anchorPos"></param>
        public void SetBookProSize(float horizontal, float vertical, Vector2 anchorPos)
        {
            //目前只有在教材模式下，才能设置，避免引入BookView
            if (_book == null)
            {
                return;
            }
            if (_book.GetBookView() == null || _book.GetBookView().GetBookViwRoot() == null)
            {
                return;
            }
            // Anchors are stretched over the whole parent, so sizeDelta is the size relative to
            // the parent: (0, 0) matches the parent's size and (-100, 0) makes it 100 units
            // narrower. Scale and rotation are reset so the values apply unscaled.
            RectTransform rectTransform = _book.GetBookView().GetBookViwRoot().GetComponent<RectTransform>();
            if (rectTransform)
            {
                rectTransform.localScale = Vector3.one;
                rectTransform.localRotation = Quaternion.identity;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = new Vector2(horizontal, vertical);
                rectTransform.anchoredPosition = anchorPos;
            }
        }

        /// <summary>
        /// 设置书籍背景的尺寸
        /// </summary>
        /// <param name="horizontal"></param>
        /// <param name="vertical"></param>
        /// <param name="anchorPos"></param>
        public void SetBookProBgSize(float horizontal, float vertical, Vector2 anchorPos)
        {
            //目前只有在教材模式下，才能设置，避免引入BookView
            if (_book == null)
            {
                return;
            }
            if (_book.GetBookView() == null || _book.GetBookView().GetBookViwRoot() == null)
            {
                return;
            }
            // Uses the same layout steps as SetBookProSize, applied to the book root's parent
            // instead of the root itself.
            Transform parentRoot = _book.GetBookView().GetBookViwRoot().transform.parent;//获取根节点的父节点
            if (parentRoot == null)
            {
                return;
            }
            RectTransform rectTransform = parentRoot.GetComponent<RectTransform>();
            if (rectTransform)
            {
                rectTransform.localScale = Vector3.one;
                rectTransform.localRotation = Quaternion.identity;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = new Vector2(horizontal, vertical);
                rectTransform.anchoredPosition = anchorPos;
            }
        }

        /// <summary>
        /// 设置书父节点（拖动功能）
        /// </summary>
        public void SetBookProGoParent()
        {
            //目前只有在教材模式下，才能设置，避免引入BookView
            RectTransform bg = GetBookBg();
            if (bg == null)
            {
                return;
            }
            RectTransform image = bg.GetComponent<RectTransform>();

            if (image == null)
            {
                return;
            }
            if (_book == null || _book.GetBookView() == null || _book.GetBookView().GetBookViwRoot() == null)
            {
                return;
            }
            GameObject root = _book.GetBookView().GetBookViwRoot();
            if (root)
            {

                // Desktop builds place the book root beside Content under Content's parent, while
                // mobile builds place it inside Content so it moves with Content.
                // worldPositionStays is false, so the root keeps its local layout values under the
                // new parent.
                if (!utils.EBookUtils.isMobile)
                {

                    // -> content -> img_book
                    root.transform.SetParent(image.transform.parent, false);
                }
                else
                {

                    // -> content -> img_book
                    root.transform.SetParent(image.transform, false);
                }

            }
        }

        /// <summary>
        /// 设置书的背景图片是否可见(查词面板激活后需要隐藏)
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveBgImg(bool isActive)
        {
            RectTransform bg = GetBookBg();
            if (bg)
            {
                // Only the Image component is toggled, not the object, so children of Content,
                // such as the book root on mobile, stay visible.
                Image image = bg.GetComponent<Image>();
                if (image)
                {
                    image.enabled = isActive;
                }
            }
        }

        public void SetBookBgPos(Vector3 pos)
        {
            RectTransform bg = GetBookBg();
            if (bg)
            {
                // Sets the world position, not anchoredPosition.
                bg.position = pos;
            }
        }

        public RectTransform GetBookBg()
        {
            // Looks up the object tagged BookCanvas and its direct child named Content on each
            // call. If either one is missing the result is null.
            GameObject canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            if (canvas == null)
            {
                return null;
            }
            Transform content = canvas.transform.transform.Find("Content");//注 规定content的名字后面也不能改
            if (content)
            {
                return content.GetComponent<RectTransform>();
            }

            return null;
        }

        /// <summary>
        /// Default layout values passed to SetBookMatchMode by SetBookDefaultMatchMode.
        /// </summary>
        private Vector3 DefaultPos = new Vector3(-5f, 2.5f, 0);
        private const float DefaultWidth = 1590f;
        private const float DefaultHeight = 865f;

        /// <summary>
        /// 当前内容模式设置为DefaultSize
        /// </summary>
        public void SetBookDefaultMatchMode()
        {
            if (Book == null)
            {
                return;
            }
            IBookView bookView = Book.GetBookView();
            if (bookView == null)
            {
                return;
            }

            bookView.SetBookMatchMode(BookMatchMode.DefaultSize, DefaultWidth, DefaultHeight, DefaultPos);
            // BgAdaptive is reset only when one has been assigned, and the background image is
            // then shown again.
            if (BgAdaptive)
            {
                BgAdaptive.Reset();
            }

            SetActiveBgImg(true);
        }

        /// <summary>
        /// 当前内容模式设置为FullScreen
        /// </summary>
        public void SetBookFullScreenMode()
        {
            if (Book == null)
            {
                return;
            }
            IBookView bookView = Book.GetBookView();
            if (bookView == null)
            {
                return;
            }
            // 获取根节点
            GameObject canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            // If the canvas or its RectTransform is missing, the match mode stays unchanged, but
            // the background image is still hidden below.
            if (canvas)
            {
                RectTransform canvasRect = canvas.GetComponent<RectTransform>();
                if (canvasRect)
                {
                    // Uses the canvas rect's current width and height, so a later canvas resize
                    // has no effect until this method runs again.
                    bookView.SetBookMatchMode(BookMatchMode.FullScreen, canvasRect.rect.width,
                        canvasRect.rect.height,
                        Vector3.zero);
                }
            }

            SetActiveBgImg(false);
        }
    }
}
