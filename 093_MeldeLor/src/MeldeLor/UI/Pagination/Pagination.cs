using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A page selector: the "BtnPre" and "BtnNxt" arrow buttons step the current page, the
    /// toggles under "Pages" show a window of DisplayAmount pages around it (named "Page N" by the
    /// page they show) and select a page when clicked. Cur is zero-based and kept within
    /// [0, Amount - 1]; the arrows are interactable only where there is a page to step to.
    /// </summary>
    public class Pagination : MonoBehaviour, IPagination
    {
        public enum Style
        {
            ImageAndText = 0,
            Image = 1,
        }

        public enum LayoutMode
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public class CurPageChangedEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Style _pageStyle = Style.ImageAndText;
        [SerializeField] private LayoutMode _layout = LayoutMode.Horizontal;
        [SerializeField] private int _amount = 5;
        [SerializeField] private int _displayAmount = 5;
        [SerializeField] private int _cur;
        [SerializeField] private Font _font;
        [SerializeField] private FontStyle _fontStyle = FontStyle.Normal;
        [SerializeField] private float _fontSize = 14;
        [SerializeField] private Color _fontColor = new Color(0.2f, 0.2f, 0.2f, 1f);
        [SerializeField] private Sprite _onSprite;
        [SerializeField] private Sprite _offSprite;

        private bool _refreshing;

        public CurPageChangedEvent OnCurPageChanged { get; set; } = new CurPageChangedEvent();

        public Style PageStyle
        {
            get { return _pageStyle; }
            set { _pageStyle = value; Refresh(); }
        }

        public LayoutMode Layout
        {
            get { return _layout; }
            set { _layout = value; ApplyLayout(); }
        }

        /// <summary>The number of pages (not below 0); the current page is kept within it.</summary>
        public int Amount
        {
            get { return _amount; }
            set
            {
                _amount = Mathf.Max(0, value);
                SetCur(_cur);
                Refresh();
            }
        }

        /// <summary>How many page toggles show at once (at least 1).</summary>
        public int DisplayAmount
        {
            get { return _displayAmount; }
            set { _displayAmount = Mathf.Max(1, value); Refresh(); }
        }

        public int Cur
        {
            get { return _cur; }
            set { SetCur(value); Refresh(); }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; Refresh(); }
        }

        public FontStyle FontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; Refresh(); }
        }

        public float FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; Refresh(); }
        }

        public Color FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; Refresh(); }
        }

        /// <summary>The sprite of the current page's toggle (its checkmark).</summary>
        public Sprite OnSprite
        {
            get { return _onSprite; }
            set { _onSprite = value; Refresh(); }
        }

        /// <summary>The sprite of every page toggle's background.</summary>
        public Sprite OffSprite
        {
            get { return _offSprite; }
            set { _offSprite = value; Refresh(); }
        }

        public Vector2 CellSize
        {
            get { return Grid.cellSize; }
            set { Grid.cellSize = value; }
        }

        public float Spacing
        {
            get { return _layout == LayoutMode.Horizontal ? Grid.spacing.x : Grid.spacing.y; }
            set { Grid.spacing = new Vector2(value, value); }
        }

        Sprite IPagination.NormalSprite => _offSprite;
        Sprite IPagination.SelectedSprite => _onSprite;

        private Transform Pages => transform.Find("Pages");
        private GridLayoutGroup Grid => Pages.GetComponent<GridLayoutGroup>();

        /// <summary>The first page the toggles show: the window is centred on Cur where it can be.</summary>
        public int FirstDisplayed
        {
            get
            {
                var shown = Mathf.Min(_displayAmount, _amount);
                return Mathf.Clamp(_cur - shown / 2, 0, _amount - shown);
            }
        }

        private void Awake()
        {
            PaginationUtils.GetLeftBtn(gameObject).GetComponent<Button>().onClick.AddListener(() => Cur = _cur - 1);
            PaginationUtils.GetRightBtn(gameObject).GetComponent<Button>().onClick.AddListener(() => Cur = _cur + 1);
            ApplyLayout();
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void SetCur(int value)
        {
            var cur = Mathf.Clamp(value, 0, Mathf.Max(0, _amount - 1));
            if (cur == _cur) return;
            _cur = cur;
            OnCurPageChanged?.Invoke(_cur);
        }

        private void ApplyLayout()
        {
            var horizontal = _layout == LayoutMode.Horizontal;
            var old = (HorizontalOrVerticalLayoutGroup)(horizontal ? (object)GetComponent<VerticalLayoutGroup>() : GetComponent<HorizontalLayoutGroup>());
            if (old != null) DestroyImmediate(old);
            var group = horizontal ? (HorizontalOrVerticalLayoutGroup)(GetComponent<HorizontalLayoutGroup>() ?? gameObject.AddComponent<HorizontalLayoutGroup>())
                : GetComponent<VerticalLayoutGroup>() ?? gameObject.AddComponent<VerticalLayoutGroup>();
            group.childAlignment = TextAnchor.MiddleCenter;
            group.childForceExpandWidth = group.childForceExpandHeight = false;
            Grid.constraint = horizontal ? GridLayoutGroup.Constraint.FixedRowCount : GridLayoutGroup.Constraint.FixedColumnCount;
            Grid.constraintCount = 1;
        }

        /// <summary>
        /// Makes as many toggles as pages show, labels them from FirstDisplayed on and checks the
        /// current page's. A hidden pagination (a banner's, but in PagedMultil) waits till it shows: the toggles' texts
        /// are found only while active.
        /// </summary>
        private void Refresh()
        {
            var pages = Pages;
            if (pages == null || !gameObject.activeInHierarchy) return;
            var shown = Mathf.Min(_displayAmount, _amount);
            while (pages.childCount > shown) DestroyImmediate(pages.GetChild(pages.childCount - 1).gameObject);
            while (pages.childCount < shown) CreatePage(pages);

            var view = _pageStyle == Style.Image ? new ImagePagination(this) : new ImageAndTextPagination(this);
            var first = FirstDisplayed;
            _refreshing = true;
            for (var i = 0; i < shown; i++)
            {
                var toggle = pages.GetChild(i).GetComponent<Toggle>();
                toggle.name = "Page " + (first + i + 1);
                view.Refresh(toggle, first + i);
                var text = toggle.GetComponentInChildren<Text>();
                if (_font != null) text.font = _font;
                text.fontStyle = _fontStyle;
                text.fontSize = (int)_fontSize;
                text.color = _fontColor;
                toggle.isOn = first + i == _cur;
            }
            _refreshing = false;

            PaginationUtils.GetLeftBtn(gameObject).GetComponent<Button>().interactable = _cur > 0;
            PaginationUtils.GetRightBtn(gameObject).GetComponent<Button>().interactable = _cur < _amount - 1;
        }

        private void CreatePage(Transform pages)
        {
            var page = PaginationCreator.CreatePage(pages.gameObject);
            var toggle = page.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(isOn =>
            {
                if (_refreshing) return;
                // A click on the current page's toggle would uncheck it: the page stays current.
                var index = FirstDisplayed + toggle.transform.GetSiblingIndex();
                if (isOn || index == _cur) Cur = index;
            });
        }
    }
}
