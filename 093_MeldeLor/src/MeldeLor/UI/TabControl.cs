using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Default sizes of a tab control.
    /// </summary>
    public static class TabControlDefine
    {
        public static readonly Vector2 TabControlSize = new Vector2(300, 200);
        public static readonly Vector2 OptionSize = new Vector2(80, 30);
    }

    /// <summary>
    /// Tabs over pages: an "OptionContainer" scroll view whose "Viewport/Option" (an image, the strip's background)
    /// holds one toggle per page, and "Containers" holding one container (093's ContainerCreator) per page. The selected
    /// option's container shows. It starts with no page (index 0 selected); AddTabPage adds one at the end (the first
    /// shows at once), RemoveTabPage removes the selected one; OnTabPageAdded, OnTabPageWillRemove and OnValueChanged
    /// tell of it.
    /// </summary>
    public class TabControl : MonoBehaviour
    {
        private readonly List<Toggle> _options = new List<Toggle>();
        private readonly List<GameObject> _pages = new List<GameObject>();
        private OptionDirection _optionDirection;
        private GameObject _optionRoot;
        private GameObject _containers;
        private ToggleGroup _group;
        private ContentSizeFitter _fitter;
        private Direction _direction = Direction.Horizontal;
        private HorizontalPosition _horizontalPosition = HorizontalPosition.Top;
        private VerticalPosition _verticalPosition = VerticalPosition.Left;
        private OptionSizeType _optionSizeType = OptionSizeType.Auto;
        private Vector2 _optionSize = TabControlDefine.OptionSize;
        private float _optionSpacing;
        private int _currentSelectedIndex;
        private int _created;

        public TabPageEvent OnTabPageAdded = new TabPageEvent();
        public TabPageControlEvent OnTabPageWillRemove = new TabPageControlEvent();
        public TabPageControlEvent OnValueChanged = new TabPageControlEvent();

        /// <summary>
        /// How far the navigation buttons scroll the tab strip per tab.
        /// </summary>
        public float Step { get; set; } = 0.1f;

        public int TabPageCount { get { return _options.Count; } }

        /// <summary>Selects the page (its option turns on, its container alone shows); OnValueChanged tells of a change.</summary>
        public int CurrentSelectedIndex
        {
            get { return _currentSelectedIndex; }
            set
            {
                if (value < 0 || value >= _options.Count) return;
                var changed = value != _currentSelectedIndex;
                _currentSelectedIndex = value;
                _options[value].isOn = true;
                for (var i = 0; i < _pages.Count; i++) _pages[i].SetActive(i == value);
                if (changed) OnValueChanged.Invoke(value);
            }
        }

        public Direction Direction
        {
            get { return _direction; }
            set
            {
                var previous = _direction;
                _direction = value;
                _optionDirection.SetDirection(value, previous);
                OptionSpacing = _optionSpacing;
            }
        }

        public HorizontalPosition HorizontalPosition
        {
            get { return _horizontalPosition; }
            set
            {
                _horizontalPosition = value;
                _optionDirection.SetHorizontalPosition(value);
            }
        }

        public VerticalPosition VerticalPosition
        {
            get { return _verticalPosition; }
            set
            {
                _verticalPosition = value;
                _optionDirection.SetVerticalPosition(value);
            }
        }

        public OptionSizeType OptionSizeType
        {
            get { return _optionSizeType; }
            set
            {
                _optionSizeType = value;
                foreach (var option in _options) ApplyOptionSize(option.gameObject);
            }
        }

        /// <summary>The size of every option along a horizontal strip (width and height swap in a vertical one).</summary>
        public Vector2 OptionSize
        {
            get { return _optionSize; }
            set
            {
                _optionSize = value;
                foreach (var option in _options) ApplyOptionSize(option.gameObject);
            }
        }

        /// <summary>The gap between options in the strip.</summary>
        public float OptionSpacing
        {
            get { return _optionSpacing; }
            set
            {
                _optionSpacing = value;
                var layout = _optionRoot.GetComponent<HorizontalOrVerticalLayoutGroup>();
                if (layout != null) layout.spacing = value;
            }
        }

        /// <summary>Whether the control's size follows its strip and pages (its ContentSizeFitter works).</summary>
        public bool AutoExpandTabcontrolSize
        {
            get { return _fitter.enabled; }
            set { _fitter.enabled = value; }
        }

        /// <summary>
        /// Builds the tab strip and the page holder, with no page yet.
        /// </summary>
        public void Initialize()
        {
            _fitter = GetComponent<ContentSizeFitter>();
            var optionContainer = new ScrollviewCreator().Create();
            optionContainer.name = "OptionContainer";
            Utility.SetParentAndAlign(optionContainer, gameObject);
            optionContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(TabControlDefine.TabControlSize.x, TabControlDefine.OptionSize.y);
            var element = optionContainer.AddComponent<LayoutElement>();
            element.minHeight = TabControlDefine.OptionSize.y;
            // The horizontal bar stays (hidden while not needed): the navigation buttons scroll through it.
            optionContainer.GetComponent<ScrollViewExtend>().VerticalVisibleType = VerticalVisibleType.Hide;

            _optionRoot = optionContainer.transform.Find("Viewport/Content").gameObject;
            _optionRoot.name = "Option";
            _optionRoot.AddComponent<Image>().type = Image.Type.Sliced;
            _optionRoot.AddComponent<ContentSizeFitter>();
            _group = _optionRoot.AddComponent<ToggleGroup>();

            _containers = UICreator.CreateUIObject("Containers", gameObject);
            _containers.AddComponent<LayoutElement>().minHeight = TabControlDefine.TabControlSize.y - TabControlDefine.OptionSize.y;
            _optionDirection = new OptionDirection(this, _optionRoot);
        }

        /// <summary>Adds a page at the end: an option in the strip and a hidden container.</summary>
        public void AddTabPage()
        {
            _created++;
            var option = new UguiToggleCreator().Create();
            option.name = "Option" + _created;
            Utility.SetParentAndAlign(option, _optionRoot);
            option.AddComponent<LayoutElement>();
            option.AddComponent<ContentSizeFitter>();
            ApplyOptionSize(option);
            option.GetComponentInChildren<Text>().text = "标签" + _created;
            var toggle = option.GetComponent<Toggle>();
            toggle.isOn = false;
            toggle.group = _group;
            toggle.onValueChanged.AddListener(on => { if (on) CurrentSelectedIndex = _options.IndexOf(toggle); });
            _options.Add(toggle);

            var container = new ContainerCreator().Create();
            container.name = "Container" + _created;
            Utility.SetParentAndAlign(container, _containers);
            UICreator.Stretch(container.GetComponent<RectTransform>());
            container.SetActive(false);
            _pages.Add(container);

            OnTabPageAdded.Invoke(new TabPage(toggle, container));
            if (_options.Count == 1) CurrentSelectedIndex = 0;
        }

        /// <summary>Removes the selected page; the page after it (else the one before; a shown one) is selected.</summary>
        public void RemoveTabPage()
        {
            var index = _currentSelectedIndex;
            if (index >= _options.Count) return;
            OnTabPageWillRemove.Invoke(index);
            var option = _options[index];
            option.group = null;
            Destroy(option.gameObject);
            Destroy(_pages[index]);
            _options.RemoveAt(index);
            _pages.RemoveAt(index);
            _currentSelectedIndex = -1;
            SelectShown(Mathf.Min(index, _options.Count - 1));
        }

        /// <summary>Hides the page's option; a selected page gives the selection to the first page still shown.</summary>
        public void HideTabPage(int index)
        {
            if (index < 0 || index >= _options.Count) return;
            _options[index].gameObject.SetActive(false);
            if (index == _currentSelectedIndex) SelectShown(index);
        }

        /// <summary>Shows the page's option again.</summary>
        public void ShowTabPage(int index)
        {
            if (index < 0 || index >= _options.Count) return;
            _options[index].gameObject.SetActive(true);
        }

        /// <summary>Selects the page if its option shows, else the first page whose option shows (if any).</summary>
        private void SelectShown(int index)
        {
            var shown = index >= 0 && _options[index].gameObject.activeSelf ? index : _options.FindIndex(o => o.gameObject.activeSelf);
            CurrentSelectedIndex = shown >= 0 ? shown : index;
        }

        /// <summary>Sizes an option for the strip's direction: to OptionSize when Custom, else growing with its text.</summary>
        private void ApplyOptionSize(GameObject option)
        {
            var size = _direction == Direction.Horizontal ? _optionSize : new Vector2(_optionSize.y, _optionSize.x);
            option.GetComponent<RectTransform>().sizeDelta = size;
            var element = option.GetComponent<LayoutElement>();
            element.minWidth = size.x;
            element.minHeight = size.y;
            var fitter = option.GetComponent<ContentSizeFitter>();
            var auto = _optionSizeType == OptionSizeType.Auto;
            fitter.horizontalFit = auto && _direction == Direction.Horizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
            fitter.verticalFit = auto && _direction == Direction.Vertical ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
        }
    }
}
