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
        public const int DefaultPageCount = 3;
    }

    /// <summary>
    /// Tabs over pages: an "OptionContainer" scroll view whose "Viewport/Content" holds one toggle
    /// per tab, and a "PageContainer" holding one page per tab. The selected tab's page shows.
    /// </summary>
    public class TabControl : MonoBehaviour
    {
        private readonly List<Toggle> _options = new List<Toggle>();
        private readonly List<GameObject> _pages = new List<GameObject>();
        private OptionDirection _optionDirection;
        private Direction _direction = Direction.Horizontal;
        private HorizontalPosition _horizontalPosition = HorizontalPosition.Top;
        private int _currentSelectedIndex = -1;

        /// <summary>
        /// How far the navigation buttons scroll the tab strip per tab.
        /// </summary>
        public float Step { get; set; } = 0.1f;

        public int TabPageCount { get { return _options.Count; } }

        public int CurrentSelectedIndex
        {
            get { return _currentSelectedIndex; }
            set
            {
                if (value < 0 || value >= _options.Count) return;
                _currentSelectedIndex = value;
                _options[value].isOn = true;
                for (var i = 0; i < _pages.Count; i++) _pages[i].SetActive(i == value);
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

        /// <summary>
        /// Builds the tab strip and the pages, with the default number of tabs.
        /// </summary>
        public void Initialize()
        {
            var optionContainer = new ScrollviewCreator().Create();
            optionContainer.name = "OptionContainer";
            Utility.SetParentAndAlign(optionContainer, gameObject);
            optionContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(TabControlDefine.TabControlSize.x, TabControlDefine.OptionSize.y);
            var element = optionContainer.AddComponent<LayoutElement>();
            element.minHeight = TabControlDefine.OptionSize.y;
            var scrollExtend = optionContainer.GetComponent<ScrollViewExtend>();
            scrollExtend.HorizontalVisibleType = HorizontalVisibleType.Hide;
            scrollExtend.VerticalVisibleType = VerticalVisibleType.Hide;

            var content = optionContainer.transform.Find("Viewport/Content").gameObject;
            content.AddComponent<ContentSizeFitter>();
            var group = content.AddComponent<ToggleGroup>();

            var pageContainer = UICreator.CreateUIObject("PageContainer", gameObject);
            pageContainer.AddComponent<Image>();
            pageContainer.AddComponent<LayoutElement>().minHeight = TabControlDefine.TabControlSize.y - TabControlDefine.OptionSize.y;

            for (var i = 0; i < TabControlDefine.DefaultPageCount; i++)
            {
                var option = new UguiToggleCreator().Create();
                option.name = "Option" + (i + 1);
                Utility.SetParentAndAlign(option, content);
                option.GetComponent<RectTransform>().sizeDelta = TabControlDefine.OptionSize;
                var optionElement = option.AddComponent<LayoutElement>();
                optionElement.minWidth = TabControlDefine.OptionSize.x;
                optionElement.minHeight = TabControlDefine.OptionSize.y;
                option.AddComponent<ContentSizeFitter>();
                option.GetComponentInChildren<Text>().text = "标签" + (i + 1);
                var toggle = option.GetComponent<Toggle>();
                toggle.isOn = false;
                toggle.group = group;
                var index = i;
                toggle.onValueChanged.AddListener(on => { if (on && _currentSelectedIndex != index) CurrentSelectedIndex = index; });
                _options.Add(toggle);

                var page = UICreator.CreateUIObject("Page" + (i + 1), pageContainer);
                UICreator.Stretch(page.GetComponent<RectTransform>());
                page.SetActive(false);
                _pages.Add(page);
            }
            _optionDirection = new OptionDirection(this, content);
        }
    }
}
