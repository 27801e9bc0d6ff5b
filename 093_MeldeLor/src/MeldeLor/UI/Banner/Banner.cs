/*
 * Keeps one Image page per sprite and, on every JumpTo, clamps the target, records it as the
 * current page, shows the ThumbView or the Pagination to suit the window type, lays the pages out
 * and raises OnPageChanged if the page moved. Every way in, whether the next and previous calls,
 * the WindowType and MultilPageType setters, clicks on thumbnails or pagination, or the timer in
 * Update, ends in JumpTo, which ends in Layout. Awake must find the children before BuildPages can
 * make pages; until then setting Sprites only stores the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// An image carousel: one page a sprite under "Viewport/Content", of which a window is shown (one page, a run
    /// of MultilPageType pages around the current one, or a page of that many). The "ThumbView" strip (shown with
    /// one window or a run of them) and the "Pagination" (shown with pages of windows) follow the current page, and
    /// a click on either jumps there. With LoopPlay the carousel
    /// wraps round at its ends and steps on by itself every Interval seconds.
    /// </summary>
    public class Banner : MonoBehaviour
    {
        public enum BannerWindowType
        {
            Single = 0,
            Multil = 1,
            PagedMultil = 2,
        }

        /// <summary>How many windows a multi-window carousel shows at once (视窗数量).</summary>
        public enum BannerMultilPageType
        {
            Three = 0,
            Five = 1,
        }

        public class PageChangedEvent : UnityEvent<int>
        {
        }

        [SerializeField] private BannerWindowType _windowType = BannerWindowType.Single;
        [SerializeField] private BannerMultilPageType _multilPageType = BannerMultilPageType.Three;
        [SerializeField] private AxisType _axisType = AxisType.Horizontal;
        [SerializeField] private bool _loopPlay;
        /// <summary>
        /// Seconds between automatic steps; only counted while LoopPlay is on.
        /// </summary>
        public float Interval = 3f;

        private readonly List<RectTransform> _pages = new List<RectTransform>();
        private List<Sprite> _sprites = new List<Sprite>();
        private RectTransform _content;
        private Pagination _pagination;
        private ThumbScrollview _thumbView;
        /// <summary>
        /// Index of the current page: a sprite index in Single and Multil, a page-of-windows index
        /// in PagedMultil; it is -1 only briefly while BuildPages forces a change.
        /// </summary>
        private int _cur;
        /// <summary>
        /// Seconds since the last jump; every JumpTo resets it, so a manual jump restarts the
        /// timer.
        /// </summary>
        private float _elapsed;
        /// <summary>
        /// True while JumpTo itself pushes Amount and Cur into the Pagination, so the pagination's
        /// change listener does not call JumpTo back.
        /// </summary>
        private bool _syncing;

        public PageChangedEvent OnPageChanged { get; } = new PageChangedEvent();

        public BannerWindowType WindowType
        {
            get { return _windowType; }
            // JumpTo clamps the old index to the new page count rather than converting it: with 7
            // sprites, switching from Single at 6 to PagedMultil with Three gives 3 pages and page
            // 2.
            set { _windowType = value; JumpTo(_cur); }
        }

        public BannerMultilPageType MultilPageType
        {
            get { return _multilPageType; }
            set { _multilPageType = value; JumpTo(_cur); }
        }

        public AxisType AxisType
        {
            get { return _axisType; }
            // The axis only moves pages, so no jump is needed.
            set { _axisType = value; Layout(); }
        }

        public bool LoopPlay
        {
            get { return _loopPlay; }
            // Resetting the timer makes the first automatic step come a full Interval after
            // turning it on.
            set { _loopPlay = value; _elapsed = 0; }
        }

        public List<Sprite> Sprites
        {
            get { return _sprites; }
            set
            {
                // A null list becomes empty; the pages, thumbnails and current page are rebuilt at
                // once.
                _sprites = value ?? new List<Sprite>();
                BuildPages();
            }
        }

        /// <summary>The current page: a sprite, or in PagedMultil a page of windows.</summary>
        public int CurrentPage { get { return _cur; } }

        /// <summary>Single and Multil step a sprite at a time; PagedMultil a page of windows.</summary>
        public int PageCount
        {
            get
            {
                // Rounds up so a part-filled last page counts: 7 sprites with Five give (7 + 4) /
                // 5 = 2 pages, with Three (7 + 2) / 3 = 3.
                return _windowType == BannerWindowType.PagedMultil
                    ? (_sprites.Count + WindowCount - 1) / WindowCount
                    : _sprites.Count;
            }
        }

        private int WindowCount
        {
            get
            {
                if (_windowType == BannerWindowType.Single) return 1;
                return _multilPageType == BannerMultilPageType.Five ? 5 : 3;
            }
        }

        public void NextPage()
        {
            // With LoopPlay the last page wraps to 0; without it JumpTo clamps, so the call stays
            // on the last page.
            JumpTo(_loopPlay && _cur == PageCount - 1 ? 0 : _cur + 1);
        }

        public void PrePage()
        {
            // Likewise page 0 wraps to the last page only with LoopPlay, otherwise it stays at 0.
            JumpTo(_loopPlay && _cur == 0 ? PageCount - 1 : _cur - 1);
        }

        public void JumpToPage(int index)
        {
            JumpTo(index);
        }

        private void Awake()
        {
            _content = (RectTransform)transform.Find("Viewport/Content");
            var pagination = transform.Find("Pagination");
            _pagination = pagination != null ? pagination.GetComponent<Pagination>() : null;
            // The listener ignores changes raised while _syncing is set, which is while JumpTo
            // writes to the pagination.
            if (_pagination != null) _pagination.OnCurPageChanged.AddListener(page => { if (!_syncing) JumpTo(page); });
            var thumbView = transform.Find("ThumbView");
            _thumbView = thumbView != null ? thumbView.GetComponent<ThumbScrollview>() : null;
            // Runs here, after _content is found; earlier calls returned at once.
            BuildPages();
        }

        private void Update()
        {
            // Nothing to step through with fewer than two pages.
            if (!_loopPlay || PageCount < 2) return;
            _elapsed += Time.deltaTime;
            // NextPage ends in JumpTo, which resets _elapsed, so the timer starts over; without
            // LoopPlay this method returns before counting.
            if (_elapsed >= Interval) NextPage();
        }

        private void BuildPages()
        {
            if (_content == null) return;
            // DestroyImmediate removes the old pages at once, so the content holds only the new
            // ones when they are laid out below.
            for (int i = _content.childCount - 1; i >= 0; i--) DestroyImmediate(_content.GetChild(i).gameObject);
            _pages.Clear();
            for (int i = 0; i < _sprites.Count; i++)
            {
                var page = new GameObject("Page " + (i + 1), typeof(RectTransform));
                page.transform.SetParent(_content, false);
                page.AddComponent<Image>().sprite = _sprites[i];
                _pages.Add((RectTransform)page.transform);
            }
            if (_thumbView != null)
            {
                // Listeners go on the items the strip holds after AddItems.
                _thumbView.AddItems(_sprites);
                for (int i = 0; i < _thumbView.Items.Count; i++)
                {
                    // Copies the loop index so each listener keeps its own value.
                    var index = i;
                    // The window type is read when the click comes: in PagedMultil thumbnail 7
                    // with Three windows goes to page 7 / 3 = 2.
                    _thumbView.Items[i].onClick.AddListener(() => JumpTo(_windowType == BannerWindowType.PagedMultil ? index / WindowCount : index));
                }
            }
            // Setting -1 makes JumpTo(0) count as a change, so OnPageChanged fires for the new
            // pages even if page 0 was current before.
            _cur = -1;
            JumpTo(0);
        }

        private void JumpTo(int index)
        {
            var count = PageCount;
            // With no pages the index becomes 0; otherwise it is clamped, so -1 becomes 0 and too
            // large an index becomes the last page.
            index = count == 0 ? 0 : Mathf.Clamp(index, 0, count - 1);
            var changed = index != _cur;
            _cur = index;
            _elapsed = 0;
            // The thumbnail strip goes with single and multi windows, the pagination with paged
            // windows; each jump re-applies this, so it follows a WindowType change.
            if (_thumbView != null) _thumbView.gameObject.SetActive(_windowType != BannerWindowType.PagedMultil);
            if (_pagination != null)
            {
                _pagination.gameObject.SetActive(_windowType == BannerWindowType.PagedMultil);
                // The pagination is updated only while it is actually shown in the hierarchy.
                if (_pagination.gameObject.activeInHierarchy)
                {
                    _syncing = true;
                    _pagination.Amount = count;
                    _pagination.Cur = index;
                    _syncing = false;
                }
            }
            Layout();
            // No event for an empty carousel, or for a jump to the page already current.
            if (changed && count > 0) OnPageChanged.Invoke(index);
        }

        /// <summary>Shows the pages in the window and lays them out one after another along the axis.</summary>
        private void Layout()
        {
            if (_content == null) return;
            int first, shown = WindowCount;
            // In PagedMultil page 1 with Five starts at sprite 5 and a part-filled last page shows
            // fewer; in Multil the window is centred on the current sprite but kept within the
            // list, so with 7 sprites and Three, current 0 starts at 0, current 3 at 2 and current
            // 6 at 4; Single starts at the current sprite.
            if (_windowType == BannerWindowType.PagedMultil) first = _cur * shown;
            else if (_windowType == BannerWindowType.Multil) first = Mathf.Clamp(_cur - shown / 2, 0, Mathf.Max(0, _pages.Count - shown));
            else first = _cur;
            // Each shown page gets an equal share of the banner along the axis: 400 wide with
            // Three gives cells about 133.3 wide.
            var size = ((RectTransform)transform).rect.size;
            var cell = _axisType == AxisType.Horizontal ? new Vector2(size.x / shown, size.y) : new Vector2(size.x, size.y / shown);
            for (int i = 0; i < _pages.Count; i++)
            {
                // Pages outside the window are hidden but still placed, by their offset from the
                // first shown page.
                var visible = i >= first && i < first + shown;
                _pages[i].gameObject.SetActive(visible);
                // Top-left anchors and pivot let positions count from the content's top-left
                // corner: rightwards along x, downwards (negative y) along the vertical axis.
                _pages[i].anchorMin = _pages[i].anchorMax = _pages[i].pivot = new Vector2(0, 1);
                _pages[i].sizeDelta = cell;
                _pages[i].anchoredPosition = _axisType == AxisType.Horizontal
                    ? new Vector2((i - first) * cell.x, 0)
                    : new Vector2(0, -(i - first) * cell.y);
            }
        }
    }
}
