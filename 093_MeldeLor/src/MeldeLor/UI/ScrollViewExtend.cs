/*
 * Wraps a ScrollRect on the same GameObject so that scrollbar visibility, scroll axes, masking and
 * display size can be set from serialized fields or properties. Each setter stores its value and
 * at once pushes it onto the ScrollRect, its RectTransform, or children named "Scrollbar
 * Horizontal", "Scrollbar Vertical" and "Viewport". The ScrollRect and scrollbars are looked up
 * lazily and cached. Awake reapplies only the two visibility settings by assigning each property
 * to itself, so the size, lock and mask fields take effect only when their setters run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 便于在editor中快速创建滚动条控件
    /// </summary>
    public class ScrollViewExtend : MonoBehaviour
    {
        /// <summary>
        /// 滚动组件
        /// </summary>
        private ScrollRect _scrollRect;

        //水平和垂直滚动条
        private Scrollbar _horScrollbar;
        /// <summary>
        /// Each bar is cached on first lookup and stays null if the named child is missing, in
        /// which case the load and unload helpers skip their work.
        /// </summary>
        private Scrollbar _verScrollbar;

        [SerializeField]
        private HorizontalVisibleType _horizontalVisibleType = HorizontalVisibleType.Auto;
        /// <summary>
        /// Load runs first because it sets visibility to auto-hide, and the Show case then
        /// overwrites that with Permanent. Hide only detaches and disables the bar, leaving the
        /// visibility value as it was.
        /// </summary>
        public HorizontalVisibleType HorizontalVisibleType
        {
            get => _horizontalVisibleType;
            set
            {
                _horizontalVisibleType = value;
                switch (_horizontalVisibleType)
                {
                    case HorizontalVisibleType.Auto:
                        LoadHorScrollbar();
                        _scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                        break;
                    case HorizontalVisibleType.Show:
                        LoadHorScrollbar();
                        _scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                        break;
                    case HorizontalVisibleType.Hide:
                        UnLoadHorScrollbar();                       
                        break;
                }
            }
        }

        private void LoadHorScrollbar()
        {
            GetScrollRect();
            GetScrollbar();

            // If either bar is missing the method stops here, so a view with only one of the two
            // scrollbars never shows it.
            if (_horScrollbar == null || _verScrollbar == null)
                return;

            _horScrollbar.gameObject.SetActive(true);
            _scrollRect.horizontalScrollbar = _horScrollbar;
            _scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            // A negative spacing lets the bar overlap the viewport edge by 3 units instead of
            // leaving a gap.
            _scrollRect.horizontalScrollbarSpacing = -3;
        }

        private void LoadVertScrollbar()
        {
            GetScrollRect();
            GetScrollbar();

            if (_horScrollbar == null || _verScrollbar == null)
                return;

            _verScrollbar.gameObject.SetActive(true);
            _scrollRect.verticalScrollbar = _verScrollbar;
            _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            _scrollRect.verticalScrollbarSpacing = -3;

            // This pulls the viewport's right edge in by 17 units to make room for the vertical
            // bar, and UnLoadVertScrollbar sets it back to 0. The horizontal helpers change no
            // viewport offset.
            GetViewportRect().offsetMax = new Vector2(-17, GetViewportRect().offsetMax.y);
        }

        private void UnLoadHorScrollbar()
        {
            GetScrollRect();
            GetScrollbar();

            // The ScrollRect's reference is cleared before the check, so the bar is detached even
            // when the bar objects cannot be found.
            _scrollRect.horizontalScrollbar = null;

            if (_horScrollbar == null || _verScrollbar == null)
                return;

            _horScrollbar.gameObject.SetActive(false);
           
        }

        private void UnLoadVertScrollbar()
        {
            GetScrollRect();
            GetScrollbar();

            _scrollRect.verticalScrollbar= null;

            if (_horScrollbar == null || _verScrollbar == null)
                return;

            _verScrollbar.gameObject.SetActive(false);
            GetViewportRect().offsetMax = new Vector2(0, GetViewportRect().offsetMax.y);
        }

        private RectTransform GetViewportRect()
        {
            // Find searches only direct children, so the viewport must be an immediate child named
            // "Viewport", otherwise GetComponent is called on null.
            return transform.Find("Viewport").GetComponent<RectTransform>();
        }

        [SerializeField]
        private VerticalVisibleType _verticalVisibleType = VerticalVisibleType.Auto;
        public VerticalVisibleType VerticalVisibleType
        {
            get => _verticalVisibleType;
            set
            {
                _verticalVisibleType = value;
                switch (_verticalVisibleType)
                {
                    case VerticalVisibleType.Auto:
                        LoadVertScrollbar();
                        _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
                        break;
                    case VerticalVisibleType.Show:
                        LoadVertScrollbar();                      
                        _scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
                        break;
                    case VerticalVisibleType.Hide:
                        UnLoadVertScrollbar();                   
                        break;
                }
            }
        }

        [SerializeField]
        private FixedHeighAndWidth _fixedHeighAndWidth = FixedHeighAndWidth.FixedWidthAndHigh;
        /// <summary>
        /// Sizes are applied only when this property is set. For example, in FixedHeigh mode with a
        /// current size of 300 by 150, the result is 300 by FixedHeigh, which is 200 by default.
        /// </summary>
        public FixedHeighAndWidth FixedHeighAndWidth
        {
            get => _fixedHeighAndWidth;
            set 
            { 
                _fixedHeighAndWidth=value;
                switch (_fixedHeighAndWidth)
                {
                    case FixedHeighAndWidth.FixedWidthAndHigh:
                        GetDisplayAreaRect().sizeDelta = new Vector2(FixedWidth, FixedHeigh);
                        break;
                    case FixedHeighAndWidth.FixedHeigh:
                        GetDisplayAreaRect().sizeDelta = new Vector2(GetDisplayAreaRect().sizeDelta.x, FixedHeigh);
                        break;
                    case FixedHeighAndWidth.FixedWidth:
                        GetDisplayAreaRect().sizeDelta = new Vector2(FixedWidth, GetDisplayAreaRect().sizeDelta.y);
                        break;
                }
            }
        }

        /// <summary>
        /// This reads the cached ScrollRect without a lookup, so it depends on Awake or another
        /// setter having cached it first.
        /// </summary>
        public float HorzontalScrollbarSpacing
        {
            get => _scrollRect.horizontalScrollbarSpacing;
            set => _scrollRect.horizontalScrollbarSpacing = value;
        }
        public float VerticalScrollbarSpacing
        {
            get => _scrollRect.verticalScrollbarSpacing;
            set => _scrollRect.verticalScrollbarSpacing = value;
        }

        [SerializeField]
        private int _fixedWidth = 200;
        public int FixedWidth
        {
            get => _fixedWidth;
            set 
            { 
                _fixedWidth = value;
                // The width is written whatever mode FixedHeighAndWidth holds, and the current
                // height is kept.
                GetDisplayAreaRect().sizeDelta = new Vector2(_fixedWidth, GetDisplayAreaRect().sizeDelta.y);
            }
        }
        [SerializeField]
        private int _fixedHeigh = 200;
        public int FixedHeigh
        {
            get => _fixedHeigh;
            set 
            { 
                _fixedHeigh = value;
                GetDisplayAreaRect().sizeDelta = new Vector2(GetDisplayAreaRect().sizeDelta.x, _fixedHeigh);
            }
        }

        [SerializeField]
        private bool _horizontalLock = true;
        /// <summary>
        /// The value goes straight to ScrollRect.horizontal, so true allows horizontal scrolling
        /// and false stops it.
        /// </summary>
        public bool HorizontalLock
        {
            get => _horizontalLock;
            set
            {
                _horizontalLock = value;
                GetScrollRect();
                _scrollRect.horizontal = _horizontalLock;
            }
        }

        [SerializeField]
        private bool _verticalLock = true;
        public bool VerticalLock
        {
            get => _verticalLock;
            set
            {
                _verticalLock = value;
                GetScrollRect();
                _scrollRect.vertical = _verticalLock;
            }
        }

        [SerializeField]
        private bool _containerMask=true;
        public bool ContainerMask
        {
            get => _containerMask;
            set
            {
                _containerMask = value;
                // GetComponentInChildren checks this object first and then its descendants, and
                // only the first Mask found is toggled.
                GetComponentInChildren<Mask>().enabled = _containerMask; 
            }
        }

        void Awake()
        {
            GetScrollRect();
            // Assigning each property to itself runs its setter once, so the serialized choice is
            // applied at startup.
            HorizontalVisibleType = HorizontalVisibleType;
            VerticalVisibleType = VerticalVisibleType;
        }

        private void GetScrollRect()
        {
            if (_scrollRect == null)
                _scrollRect = GetComponent<ScrollRect>();
        }

        private void GetScrollbar()
        {
            if (_horScrollbar == null)
                _horScrollbar = transform.Find("Scrollbar Horizontal")?.GetComponent<Scrollbar>();
            if (_verScrollbar == null)
                _verScrollbar = transform.Find("Scrollbar Vertical")?.GetComponent<Scrollbar>();
        }

        /// <summary>
        /// 获取显示区域的rect
        /// </summary>
        /// <returns></returns>
        private RectTransform GetDisplayAreaRect()
        {
            GetScrollRect();
            // The display area is this object's own RectTransform, the one that carries the
            // ScrollRect.
            return _scrollRect.transform.GetComponent<RectTransform>();
        }
    }
}
