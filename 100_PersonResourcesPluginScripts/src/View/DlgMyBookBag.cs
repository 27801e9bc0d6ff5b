/*
 * Shows the user's collected books in two views: a carousel shelf, and a scrolling list of small
 * book items with a select-and-delete mode. InitData fetches the collection through
 * BookRequestApi. The callback feeds NotifyDataChanged, which gives the carousel at most six
 * cells: an empty placeholder when there are fewer than six books, or a group placeholder when
 * there are more than six. The same callback then destroys and rebuilds the list items. Checking
 * or unchecking an item updates a reactive selection count, which enables the delete button and
 * labels it. Confirming a delete cancels the collected ids, fetches again and returns to select
 * mode.
 */
using System;
using System.Collections.Generic;
using FancyScrollView;
using PersonResourcesPlugin.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;
using Localization.Loc;
using NDPluginsKit.UISystem;
using PersonResourcesPlugin.Scripts.Model;
using PersonResourcesPlugin.Scripts.View.Base;
using PersonResourcesPlugin.Scripts.View.MobileUI;
using UniRx;

namespace PersonResourcesPlugin.Scripts.View
{
    [UIResource("PersonResourcesPlugin/DlgMyBookstackWindow")]
    public class DlgMyBookBag : BaseDlg
    {
        /// <summary>
        /// Books from the last fetch; the fetch callback replaces this reference with the result it
        /// gets. It feeds the list items, the show-all count and the overflow group from index 5
        /// on.
        /// </summary>
        private List<BookItemInfo> _lstBookItemInfo;
        /// <summary>
        /// Refilled from the checked list items each time the confirm text is prepared; its bookIds
        /// are what the confirm button sends for deletion.
        /// </summary>
        private List<BookItemInfo> _lstBookItemInfoToDelete;

        private MyBookScrollView _myBookScrollView;
        /// <summary>
        /// Count of checked list items. The subscription in InitListener enables the delete button
        /// only while this is non-zero, and SetDelText keeps it at zero or above.
        /// </summary>
        private IntReactiveProperty _currentSelectCount = new IntReactiveProperty(0);
        /// <summary>
        /// Init sets this to true on every fetch, so NotifyDataChanged moves the carousel back to
        /// cell 0 once after each reload.
        /// </summary>
        private bool _isFirstInit = true;
    
        public Action OpenWorkHallAction;
        /// <summary>
        /// Invoked from OnResOpen when a list item raises its open event; nothing happens if it is
        /// unset.
        /// </summary>
        public Action<BookItemInfo> OnResOpenAction;
        
        #region 获取脚本原文

        public string OriginDelOnlyOneText
        {
            get
            {
                // Every read fetches the localized text again from the Localize component's module
                // and term; the backing field only stores the last result. The text is used as a
                // format template.
                var local = _delOnlyOneText.GetComponent<Localize>();
                _originDelOnlyOneText = LocalizationManager.Get(local.ModuleName, local.Term);
                return _originDelOnlyOneText;
            }
        }
        public string OriginDelConfirmText
        {
            get
            {
                var local = _delConfirmText.GetComponent<Localize>();
                _originDelConfirmText = LocalizationManager.Get(local.ModuleName, local.Term);
                return _originDelConfirmText;
            }
        }
        public string OriginDelText
        {
            get
            {
                var local = _delText.GetComponent<Localize>();
                _originDelText = LocalizationManager.Get(local.ModuleName, local.Term);
                return _originDelText;
            }
        }
        public string OriginShowAllBookText
        {
            get
            {
                var local = _showAllBookText.GetComponent<Localize>();
                _originShowAllBookText = LocalizationManager.Get(local.ModuleName, local.Term);
                return _originShowAllBookText;
            }
        }

        #endregion

        #region 控件定义

        /// <summary>
        /// Scrollbar that only shows the carousel position; UpdateScrollbar sets its size and value
        /// and never reads them back.
        /// </summary>
        private Scrollbar _shelfScrollBar;
        private Button _listModeBtn;
        private RectTransform _tfNewShelf;
        private RectTransform _bookDisplayPanel;
        private RectTransform _listModeView;

        private RectTransform _mobileTopGroup;
        private RectTransform _delGroup;
        private RectTransform _topPanel;
        private RectTransform _delConfirmGroup;
        private RectTransform _messageDelSuccessTips;
        private RectTransform _messageDelFailTips;

        private Button _arrangementBtn;
        private Button _showAllBookBtn;
        private Button _allCheckBtn;
        private Button _cancelBtn;
        private Button _outStandingBtn;
        private Button _deleteBookBtn;
        private Button _delConfirmBookBtn;
        private Button _delConfirmCancelBtn;
        private Button _bookStackBtn;
        private Button _noBookMessageBtn;
        
        private Text _delConfirmText;
        private Text _delOnlyOneText;
        private Text _delText;
        private Text _showAllBookText;

        #endregion

        #region 控件成员变量

        /// <summary>
        /// Carousel cell index reported by the scroll view; index 5 is the slot where
        /// NotifyDataChanged puts the group placeholder.
        /// </summary>
        private int _currentSelectIndex;
        /// <summary>
        /// Number of cells last passed to the carousel (1 to 6); UpdateScrollbar divides by it.
        /// </summary>
        private int _currentShowCount;

        #endregion

        #region 原文

        private string _originDelConfirmText;
        private string _originDelOnlyOneText;
        private string _originDelText;
        private string _originShowAllBookText;

        #endregion
        
        /// <summary>
        /// Lets InitSmallBookContent build the overflow group once per fetch; Init clears it.
        /// </summary>
        private bool _hasInitSmallBookContent;

        #region 常量

        /// <summary>
        /// Carousel cell limit. With more books than this, the first five are shown and a group
        /// placeholder takes the sixth cell.
        /// </summary>
        private const int MAXSHOWCOUNT = 6;
        private const int PER_PAGE_COUNT = 20;  //每页大小
        private const int MAX_PAGE_COUNT = 100; //最多请求张数
        private const int First_PAGE = 1;//首页

        #endregion
    
        /// <summary>
        /// Every control is looked up by name and may be missing, so most later uses go through
        /// null checks or the null-tolerant helpers.
        /// </summary>
        protected override void InitView(FrameworkUIBind uiBind)
        {
            _tfNewShelf = uiBind.GetComponent<RectTransform>("NewBookShelf");
            if (_tfNewShelf)
            {
                var scrollController = _tfNewShelf.GetComponent<ScrollPositionController>();
                if (scrollController)
                {
                    // Drag input on the shelf is measured against the shelf itself, with doubled
                    // sensitivity.
                    scrollController.viewport = _tfNewShelf;
                    scrollController.scrollSensitivity = 2;
                }
            
                // An existing MyBookScrollView is reused, so opening the dialog again doesn't
                // stack components; one is added only when none is present.
                _myBookScrollView = _tfNewShelf.GetComponent<MyBookScrollView>();
                if (_myBookScrollView == null)
                {
                    _myBookScrollView = _tfNewShelf.gameObject.AddComponent<MyBookScrollView>();
                }
                _myBookScrollView.cellContainer = _tfNewShelf;
                _myBookScrollView.scrollPositionController = scrollController;
                _myBookScrollView.cellInterval = 0.35f;
                _myBookScrollView.cellOffset = 0.5f;
                // Each change of the carousel selection refreshes the show-all button and the
                // scrollbar.
                _myBookScrollView.OnSelectedIndexChanged(HandleSelectedIndexChanged);
            }
        
            _shelfScrollBar = uiBind.GetComponent<Scrollbar>("BookShelfScrollbar");
            _listModeBtn = uiBind.GetComponent<Button>("ListModeBtn");
            AddButtonListener(_listModeBtn, OnClickListModeBtn);
            _bookDisplayPanel = uiBind.GetComponent<RectTransform>("BookDisplayPanel");
            _listModeView = uiBind.GetComponent<RectTransform>("ListModeView");
            _mobileTopGroup = uiBind.GetComponent<RectTransform>("MobileTopGroup");

            _arrangementBtn = uiBind.GetComponent<Button>("ArrangementBtn");
            AddButtonListener(_arrangementBtn, OnClickArrangementBtn);
            _showAllBookBtn = uiBind.GetComponent<Button>("ShowAllBookBtn");
            // The show-all button and the list-mode button lead to the same list view.
            AddButtonListener(_showAllBookBtn, OnClickListModeBtn);
            _topPanel = uiBind.GetComponent<RectTransform>("TopPanel");
            _delGroup = uiBind.GetComponent<RectTransform>("DelGroup");
            _delConfirmGroup = uiBind.GetComponent<RectTransform>("DelConfrimGroup");
        
            _allCheckBtn = uiBind.GetComponent<Button>("AllCheckBtn");
            AddButtonListener(_allCheckBtn, OnClickAllCheckBtn);
            _cancelBtn = uiBind.GetComponent<Button>("CancelBtn");
            AddButtonListener(_cancelBtn, OnClickCancelBtn);
            // The "ChangeBookBtn" control is wired to switch back from the list view to the
            // carousel.
            _outStandingBtn = uiBind.GetComponent<Button>("ChangeBookBtn");
            AddButtonListener(_outStandingBtn, OnClickOutStandingBtn);
            _delConfirmBookBtn = uiBind.GetComponent<Button>("DelConfrimBook");
            AddButtonListener(_delConfirmBookBtn, OnClickDeleteConfirmBookBtn);
            _deleteBookBtn = uiBind.GetComponent<Button>("DeleteBook");
            if (_deleteBookBtn)
            {
                // This child text is both the label that SetDelText rewrites and the source of the
                // localized delete wording.
                _delText = _deleteBookBtn.GetComponentInChildren<Text>();
            }
            _showAllBookText = uiBind.GetComponent<Text>("ShowAllBookText");
            AddButtonListener(_deleteBookBtn, OnClickDeleteBookBtn);
            // The "FinishManage" control only closes the confirm group; select mode stays on.
            _delConfirmCancelBtn = uiBind.GetComponent<Button>("FinishManage");
            AddButtonListener(_delConfirmCancelBtn, OnClickDelConfirmCancelBtn);
            _bookStackBtn = uiBind.GetComponent<Button>("NetBookstackButton");
            AddButtonListener(_bookStackBtn, OnClickBookStackBtn);
            _noBookMessageBtn = uiBind.GetComponent<Button>("NoBookMessageText");
            AddButtonListener(_noBookMessageBtn, OnClickNoMoreBookMessageBtn);
            _delConfirmText = uiBind.GetComponent<Text>("DelConfrimText");
            _delOnlyOneText = uiBind.GetComponent<Text>("DelOnlyOneText");
            _messageDelSuccessTips = uiBind.GetComponent<RectTransform>("MessageDelSuccessTips");
            _messageDelFailTips = uiBind.GetComponent<RectTransform>("MessageDelFailTips");
        }

        protected override void InitListener()
        {
            _currentSelectCount.Subscribe(value =>
            {
                // Keeps the delete button enabled only while at least one item is checked.
                SetBtnInteractable(_deleteBookBtn, value != 0);
            });
        }

        protected override void InitData()
        {
            AfterApiFinish();
        }

        //绘制大边框之后
        private void AfterApiFinish()
        {
            // The scroll listener and the vertical lock are set in the callback, so the vertical
            // state reflects the fetched count. They are set only here, not after the reload that
            // follows a delete.
            this.Init(() =>
            {
                InitScrollRectListener(_listModeView);
                SetScrollRectVerticalState(_listModeView);
            });
        }

        /// <summary>
        /// Clears the current list, then requests the collection with two empty arguments. In the
        /// callback the carousel is fed first, then the list items are destroyed and rebuilt, and
        /// then finish runs, so finish sees the new items.
        /// </summary>
        private void Init(Action finish = null)
        {
            if (_lstBookItemInfo == null)
            {
                _lstBookItemInfo = new List<BookItemInfo>();
            }
            _lstBookItemInfo.Clear();
        
            //获取图书馆书籍
            SingleTon<BookRequestApi>.Instance.GetCollectedBook(string.Empty, string.Empty,
                result =>
                {
                    // The result may be null or empty; NotifyDataChanged and InitListModeData both
                    // treat that as having no books.
                    _lstBookItemInfo = result;
                    _isFirstInit = true;
                    _hasInitSmallBookContent = false;
                    NotifyDataChanged(_lstBookItemInfo);
                    ClearListModeData();
                    InitListModeData();
                    if (finish != null)
                    {
                        finish();
                    }
                });
        }
        
        /// <summary>
        /// 添加按钮监听
        /// </summary>
        private void AddButtonListener(Button btn, UnityEngine.Events.UnityAction action)
        {
            if (btn && action != null)
            {
                btn.onClick.AddListener(action);
            }
        }

        private void HandleSelectedIndexChanged(int index)
        {
            _currentSelectIndex = index;
            UpdateShowAllBookBtn();
            UpdateScrollbar();
        }

        /// <summary>
        /// The show-all button appears only when the group placeholder is in the item manager and
        /// the carousel is on cell 5, where that placeholder sits.
        /// </summary>
        private void UpdateShowAllBookBtn()
        {
            if (BookItemMgr.GetInstance().ContainBookItem(GROUPBOOKID) && _currentSelectIndex == 5)
            {
                SetActiveShowAllBookBtn(true);
            }
            else
            {
                SetActiveShowAllBookBtn(false);
            }
        }

        /// <summary>
        /// 获取列表模式下滑动内容框
        /// </summary>
        /// <returns></returns>
        private GameObject GetListModeContent()
        {
            if (_listModeView == null)
            {
                return null;
            }

            // A new binder is made on each call, and "Content" is looked up again under the list
            // view.
            var uiBind = new FrameworkUIBind(_listModeView);
            return uiBind.GetGameObject("Content");
        }

        /// <summary>
        /// 初始化列表模式小图书数据
        /// </summary>
        private void InitListModeData()
        {
            GameObject tfSmallBookItemPrefab = Resources.Load<GameObject>(SmallBookItemPath);
            if (tfSmallBookItemPrefab == null)
            {
                return;
            }

            var content = GetListModeContent();
            if (content == null)
            {
                return;
            }

            // With no books, only the no-book message is shown and no items are made.
            if (_lstBookItemInfo == null || _lstBookItemInfo.Count == 0)
            {
                SetActiveSomething(_noBookMessageBtn?.gameObject, true);
                return;
            }

            for (var i = 0; i < _lstBookItemInfo.Count; i++)
            {
                // One prefab instance per book, in list order. Each gets a fresh SmallBookItem,
                // and its toggle stays hidden until select mode.
                var newItem = UnityEngine.Object.Instantiate(tfSmallBookItemPrefab, content.transform);
                newItem.SetActive(true);
                var book = newItem.AddComponent<SmallBookItem>();
                book.Init(_lstBookItemInfo[i]);   
                book.SetCover();
                book.SetActiveName(true);
                book.SetActiveToggle(false);
                // Opening an item forwards to OnResOpenAction, a long press enters select mode,
                // and each toggle change adds or removes one from the selection count.
                book.OpenBookAcion += OnResOpen;
                book.LongClickAction += OnClickArrangementBtn;
                book.ToggleStateChange += SetDelText;
            }
        }

        /// <summary>
        /// 初始化列表模式小图书数据 滑动框监听
        /// </summary>
        private void InitScrollRectListener(Transform target)
        {
            if (target == null || target.GetComponent<ScrollRect>() == null)
            {
                return;
            }

            var uiBind = new FrameworkUIBind(target);
            var viewportRect = uiBind.GetComponent<RectTransform>("Viewport");

            var scrollRect = target.GetComponent<ScrollRect>();
            // info.y is the normalized vertical position, and elastic overscroll can push it below
            // 0 or above 1.
            scrollRect.onValueChanged.AddListener(info =>
            {
                // Fires when y is from -0.11 to -0.09 exclusive, about ten percent past the
                // bottom: for example y = -0.1. The no-book message is then shown and the viewport
                // is made 250 units shorter. Stopping movement stops the scroll carrying on past
                // that point.
                if (info.y < 0 && Math.Abs(Math.Abs(info.y) - 0.1) < 0.01)
                {
                    SetActiveSomething(_noBookMessageBtn?.gameObject, true);

                    //底部推荐虚化框出现 调整列表高度
                    if (viewportRect)
                    {
                        viewportRect.sizeDelta = new Vector2(0, -250);
                        viewportRect.anchoredPosition = Vector2.zero;
                    }
                    scrollRect.StopMovement();
                }
                else if (info.y > 0 && Math.Abs(Math.Abs(info.y) - 0.1) > 0.1f) //非底部虚化框划出 恢复列表高度
                {
                    SetActiveSomething(_noBookMessageBtn?.gameObject, false);
                    if (viewportRect)
                    {
                        viewportRect.sizeDelta = Vector2.zero;
                        viewportRect.anchoredPosition = Vector2.zero;
                    }
                }
            });
        }
        
        /// <summary>
        /// 设置滑动框限制状态
        /// </summary>
        /// <param name="target"></param>
        private void SetScrollRectVerticalState(Transform target)
        {
            if (target == null || target.GetComponent<ScrollRect>() == null)
            {
                return;
            }
            // Vertical scrolling is turned off when there are no books.
            target.GetComponent<ScrollRect>().vertical = _lstBookItemInfo != null && _lstBookItemInfo.Count != 0;
        }

        /// <summary>
        /// 清除列表模式小图书数据
        /// </summary>
        private void ClearListModeData()
        {
            if (_listModeView == null)
            {
                return;
            }

            var uiBind = new FrameworkUIBind(_listModeView);
            var content = uiBind.GetComponent<RectTransform>("Content");
            // Destroy is deferred until the end of the frame, so childCount stays fixed while this
            // loop runs. Until then, the old items can still be found as children.
            for (var i = 0; i < content.childCount; i++)
            {
                UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
            }
        }
        
        private void OnClickListModeBtn()
        {
            ShowListMode();
        }

        /// <summary>
        /// Enters select mode: the top bars are hidden, the delete bar is shown, and every toggle
        /// is shown unchecked. The count is set to 0 and then SetDelText(false) takes it to -1,
        /// which clamps back to 0 and writes the plain delete label.
        /// </summary>
        private void OnClickArrangementBtn()
        {
            SetActiveSomething(_mobileTopGroup?.gameObject, false);
            SetActiveSomething(_topPanel?.gameObject, false);
            SetActiveSomething(_delGroup?.gameObject, true);
            SetActiveListModeAllToggle(true);
            SetStateListModeAllToggle(false);
            _currentSelectCount.Value = 0;
            SetDelText(false);
        }

        private void OnClickAllCheckBtn()
        {
            // Checks every list item; the count only changes where an item's toggle-change event
            // reaches SetDelText.
            SetStateListModeAllToggle(true);
        }

        /// <summary>
        /// Leaves select mode without touching the selection count; OnClickArrangementBtn resets it
        /// on the next entry.
        /// </summary>
        private void OnClickCancelBtn()
        {
            SetActiveSomething(_mobileTopGroup?.gameObject, true);
            SetActiveSomething(_topPanel?.gameObject, true);
            SetActiveSomething(_delGroup?.gameObject, false);
            SetActiveListModeAllToggle(false);
            SetStateListModeAllToggle(false);
        }

        /// <summary>
        /// Switches back to the carousel and refreshes its content first, then the show-all button
        /// and scrollbar, which read the current selection.
        /// </summary>
        private void OnClickOutStandingBtn()
        {
            SetActiveSomething(_bookDisplayPanel?.gameObject, true);
            SetActiveSomething(_listModeBtn?.gameObject, true);
            SetActiveSomething(_listModeView?.gameObject, false);
            SetActiveSomething(_mobileTopGroup?.gameObject, false);
            _myBookScrollView.UpdateContent();
            UpdateShowAllBookBtn();
            UpdateScrollbar();
        }

        private void OnClickDeleteBookBtn()
        {
            // Building the confirm text also refills the list of books to delete, so the confirm
            // button acts on the items that were checked when this was pressed.
            SetDelConfirmText();
            SetActiveSomething(_delConfirmGroup?.gameObject, true);
        }

        private void ResetBookItemInfoToDelete()
        {
            if (_lstBookItemInfoToDelete == null)
            {
                _lstBookItemInfoToDelete = new List<BookItemInfo>();
            }
            else
            {
                _lstBookItemInfoToDelete.Clear();
            }

            var content = GetListModeContent();
            if (content == null)
            {
                return;
            }

            // By default GetComponentsInChildren returns only active objects, so inactive items
            // are never collected.
            var books = content.GetComponentsInChildren<SmallBookItem>();
            foreach (var book in books)
            {
                if (book && book.GetToggleState())
                {
                    _lstBookItemInfoToDelete.Add(book.Info);
                }
            }
        }

        private void OnClickDelConfirmCancelBtn()
        {
            SetActiveSomething(_delConfirmGroup?.gameObject, false);
        }

        private void OnClickBookStackBtn()
        {
            GotoWorkHall();
        }

        private void OnClickDeleteConfirmBookBtn()
        {
            // The list stays null only when no confirm text was ever prepared.
            if (_lstBookItemInfoToDelete == null)
            {
                return;
            }

            var ids = new List<string>();
            foreach (var item in _lstBookItemInfoToDelete)
            {
                ids.Add(item.bookId);
            }

            SingleTon<BookRequestApi>.Instance.CancelCollectBook(ids, result =>
            {
                if (result)
                {
                    // After a successful cancel the collection is fetched again. Once the items
                    // are rebuilt, the success tip shows for one second, the confirm group closes,
                    // and select mode starts again on the new items with a zero count.
                    this.Init(() =>
                    {
                        SetActiveSomething(_messageDelSuccessTips?.gameObject, true);
                        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
                        {
                            SetActiveSomething(_messageDelSuccessTips?.gameObject, false);
                        });
                        SetActiveSomething(_delConfirmGroup?.gameObject, false);
                        OnClickArrangementBtn();
                    });
                }
                else
                {
                    // On failure only an error is logged; the confirm group stays open and the
                    // items stay checked.
                    Debug.LogError("取消收藏失败");
                }
            });
        }

        private void OnClickNoMoreBookMessageBtn()
        {
            OnClickBookStackBtn();
        }

        #region ListView
        
        private void SetActiveListModeAllToggle(bool isActive)
        {
            var content = GetListModeContent();
            if (content == null)
            {
                return;
            }

            var books = content.GetComponentsInChildren<SmallBookItem>();
            foreach (var book in books)
            {
                book.SetActiveToggle(isActive);
            }
        }

        private void SetStateListModeAllToggle(bool isOn)
        {
            var content = GetListModeContent();
            if (content == null)
            {
                return;
            }

            var books = content.GetComponentsInChildren<SmallBookItem>();
            foreach (var book in books)
            {
                book.SetToggleState(isOn);
            }
        }

        /// <summary>
        /// The thumb size is one cell's share, rounded to one decimal, and the value is size times
        /// the selected index. For 6 cells the size is 1/5 = 0.2, so index 3 gives 0.6 and index 5
        /// gives 1.0. For 2 cells the size is 0.5, and for 4 cells it is 0.3.
        /// </summary>
        private void UpdateScrollbar()
        {
            if (_shelfScrollBar == null)
            {
                return;
            }

            double size;
            if (_currentShowCount < 3)
            {
                size = Math.Round(1f / _currentShowCount, 1);
            }
            else
            {
                size = Math.Round(1f / (_currentShowCount - 1), 1);
            }
            _shelfScrollBar.size = (float)size;
            _shelfScrollBar.value = (float)size * _currentSelectIndex;
        }

        #endregion
        
        private void SetActiveSomething(GameObject go, bool isActive)
        {
            if (go)
            {
                go.SetActive(isActive);
            }
        }

        private void NotifyDataChanged(List<BookItemInfo> lstGo)
        {
            // The item manager is emptied before the carousel gets new data, so the group id check
            // in UpdateShowAllBookBtn reflects only this data.
            BookItemMgr.GetInstance().DelAllBookItem();
            if (lstGo == null || lstGo.Count == 0)
            {
                // No books gives a single empty placeholder cell.
                var bookItemList = new List<BookItemInfo>();
                var empytyBook = new BookItemInfo();
                empytyBook.bookId = EMPTYBOOKID;
                bookItemList.Add(empytyBook);

                _currentShowCount = 1;
                _myBookScrollView.UpdateData(bookItemList);
            }
            else if (lstGo.Count < MAXSHOWCOUNT)
            {
                // GetRange returns a new list, so adding the placeholder leaves _lstBookItemInfo
                // unchanged. For example, 3 books give 4 cells: the three books and an empty cell.
                var bookItemList = lstGo.GetRange(0, lstGo.Count);
                var empytyBook = new BookItemInfo();
                empytyBook.bookId = EMPTYBOOKID;
                bookItemList.Add(empytyBook);

                _currentShowCount = lstGo.Count + 1;
                _myBookScrollView.UpdateData(bookItemList);
            }
            else if (lstGo.Count == MAXSHOWCOUNT)
            {
                // Exactly six books fill the carousel with no placeholder.
                _currentShowCount = MAXSHOWCOUNT;
                _myBookScrollView.UpdateData(lstGo.GetRange(0, _currentShowCount));
            }
            else
            {
                // More than six books: the first five are shown and a group placeholder fills the
                // sixth cell. For example, 9 books show books 0 to 4, and InitSmallBookContent
                // puts books 5 to 8 in the group.
                var bookItemList = lstGo.GetRange(0, 5);
                var groupBook = new BookItemInfo();
                groupBook.bookId = GROUPBOOKID;
                bookItemList.Add(groupBook);

                _currentShowCount = MAXSHOWCOUNT;
                _myBookScrollView.UpdateData(bookItemList);
            }

            if (_isFirstInit)
            {
                _myBookScrollView.UpdateSelection(0);
                _isFirstInit = false;
            }
            UpdateScrollbar();
        }

        private void SetActiveShowAllBookBtn(bool isActive)
        {
            if (_showAllBookBtn)
            {
                SetActiveSomething(_showAllBookBtn.gameObject, isActive);
                if (isActive)
                {
                    var text = _showAllBookBtn.GetComponentInChildren<Text>();
                    if (text != null && _lstBookItemInfo != null)
                    {
                        // The localized template is formatted with the total number of books, for
                        // example 9 when nine books are collected.
                        text.text = string.Format(OriginShowAllBookText, _lstBookItemInfo.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every child under the group's "Content"; the destruction is deferred to the end
        /// of the frame, as in ClearListModeData.
        /// </summary>
        private void ClearContent(Transform smallBookGroup)
        {
            if (smallBookGroup == null)
            {
                return;
            }

            var uiBind = new FrameworkUIBind(smallBookGroup.transform);
            var content = uiBind.GetGameObject("Content");
            if (content)
            {
                for (var i = 0; i < content.transform.childCount; i++)
                {
                    UnityEngine.Object.Destroy(content.transform.GetChild(i).gameObject);
                }
            }
        }

        private void SetDelConfirmText()
        {
            // Returns early when nothing is checked, leaving both texts as they were.
            ResetBookItemInfoToDelete();
            if (_lstBookItemInfoToDelete == null || _lstBookItemInfoToDelete.Count == 0)
            {
                return;
            }

            if (_delConfirmText == null || _delOnlyOneText == null)
            {
                return;
            }

            if (_lstBookItemInfoToDelete.Count == 1)
            {
                _delOnlyOneText.gameObject.SetActive(true);
                // The label is written one frame after its object is activated, using the
                // localized template and the book's name.
                Observable.NextFrame().Subscribe(_ =>
                {
                    _delOnlyOneText.text = string.Format(OriginDelOnlyOneText, _lstBookItemInfoToDelete[0].name);
                });
                _delConfirmText.gameObject.SetActive(false);
            }
            else
            {
                _delConfirmText.gameObject.SetActive(true);
                Observable.NextFrame().Subscribe(_ =>
                {
                    // With several items the template gets the first checked book's name and the
                    // total. With three checked, for example, {0} is the first book's name and {1}
                    // is 3.
                    _delConfirmText.text = string.Format(OriginDelConfirmText, _lstBookItemInfoToDelete[0].name, _lstBookItemInfoToDelete.Count);
                });
                _delOnlyOneText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The count moves by one per toggle event and is clamped at zero. At zero the label is the
        /// plain localized wording; otherwise the wording is followed by the count in parentheses.
        /// </summary>
        private void SetDelText(bool value)
        {
            if (value)
            {
                // Changing the value also runs the InitListener subscription, so a change from 0
                // to 1 enables the delete button.
                _currentSelectCount.Value++;
            }
            else
            {
                _currentSelectCount.Value--;
            }

            if (_currentSelectCount.Value <= 0)
            {
                _currentSelectCount.Value = 0;
                _delText.text = OriginDelText;
                return;
            }

            string tempDelText = OriginDelText + "({0})";
            _delText.text = string.Format(tempDelText, _currentSelectCount);
        }

        private void SetBtnInteractable(Button button, bool isInteractable)
        {
            if (button)
            {
                button.interactable = isInteractable;
            }
        }
        
        #region 控件方法
        
        /// <summary>
        /// 初始化小书籍详情
        /// </summary>
        /// <param name="smallBookGroup"></param>
        public void InitSmallBookContent(Transform smallBookGroup, bool isInterable)
        {
            if (smallBookGroup == null || _hasInitSmallBookContent)
            {
                return;
            }

            if (_lstBookItemInfo == null)
            {
                return;
            }

            ClearContent(smallBookGroup);
            var uiBind = new FrameworkUIBind(smallBookGroup.transform);
            var tfSmallBookItemPrefab = Resources.Load<GameObject>(SmallBookItemPath);
            var content = uiBind.GetGameObject("Content");
            if (tfSmallBookItemPrefab == null || content == null)
            {
                return;
            }

            // With five books or fewer the loop makes no items, but the flag is still set below.
            for (var i = 5; i < _lstBookItemInfo.Count; i++)
            {
                var newItem = UnityEngine.Object.Instantiate(tfSmallBookItemPrefab, content.transform);
                newItem.SetActive(true);
                var book = newItem.AddComponent<SmallBookItem>();
                book.Init(_lstBookItemInfo[i]);
                book.SetCover();
                book.SetActiveToggle(false);
                book.SetActiveName(false);
                book.SetInteract(isInterable);

            }

            _hasInitSmallBookContent = true;
        }

        #endregion
        
        #region 事件传递；
        
        /// <summary>
        /// Passes the book on to the host only when OnResOpenAction is set.
        /// </summary>
        public void OnResOpen(BookItemInfo info)
        {
            if (OnResOpenAction != null)
            {
                OnResOpenAction(info);
            }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 移动端操作 显示列表模式
        /// </summary>
        public void ShowListMode()
        {
            SetActiveSomething(_bookDisplayPanel?.gameObject, false);
            SetActiveSomething(_listModeBtn?.gameObject, false);
            SetActiveSomething(_showAllBookBtn?.gameObject, false);
            SetActiveSomething(_listModeView?.gameObject, true);
            SetActiveSomething(_mobileTopGroup?.gameObject, true);
        }

        /// <summary>
        /// Runs OpenWorkHallAction only if it is set; the bookstack button and the no-book message
        /// both come here.
        /// </summary>
        public void GotoWorkHall()
        {
            if (OpenWorkHallAction != null)
            {
                OpenWorkHallAction();
            }
        }

        #endregion

        #region 常量

        /// <summary>
        /// The bookIds of the two placeholder cells that NotifyDataChanged adds.
        /// </summary>
        public const string EMPTYBOOKID = "Ebook_Mobile_EmptyBook";
        public const string GROUPBOOKID = "Ebook_Mobile_GroupBook";
    
        /// <summary>
        /// Prefab loaded from Resources by both item builders; if it is missing, they make no
        /// items.
        /// </summary>
        public const string SmallBookItemPath = "Mobile/EBook/Items/SmallBookItems";
    
        #endregion
    }
}
