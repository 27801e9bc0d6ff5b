/*
 * Wraps a uGUI Text component as an editable control. Each property reads and writes the Text
 * found on the same GameObject, and some setters clamp values first. OnAwake must run before any
 * property is used, because it fetches that Text and the font manager. The font size and line
 * spacing setters both recompute the Text's line-spacing multiplier from the stored spacing.
 */
using Autofac;
using Common.Look;
using UICommon.Inspector;
using UnityEngine;
using UnityEngine.UI;
using Common._3dpControl;
using UICommon.Fonts;

namespace UnityText
{
    public class UnityText : Control
    {
        #region Contant
        public static readonly int[] FontSizes = {8, 10, 12, 14, 16, 18, 20, 22, 36, 48, 64, 72, };

        public static readonly int[] LineSpacings = { 4, 8, 12, 16, 20, 32 };
        #endregion

        #region Field

        private Text _text;
        private IFontManager _fontManager;
        /// <summary>
        /// Absolute extra spacing between lines, kept here because Text stores only a multiplier.
        /// The default of 4 equals the first LineSpacings entry.
        /// </summary>
        private int _lineSpacing = 4;
        #endregion

        [InspectorLabel("文本")]
        public string text
        {
            get { return _text.text; }
            set { _text.text = value; }
        }

        [InspectorLabel("字体")]
        public string font
        {
            // Returns "Arial" when the Text has no font assigned.
            get { return _text.font ? _text.font.name : "Arial"; }
            // The name is resolved through the font manager obtained in OnAwake.
            set { _text.font = _fontManager.GetFont(value); }
        }

        [InspectorLabel("字体样式")]
        public FontStyle fontStyle
        {
            get { return _text.fontStyle; }
            set { _text.fontStyle = value; }
        }

        
        public int fontSize
        {
            get { return _text.fontSize; }
            set
            {
                // Sizes below 8 are raised to 8, so the spacing recomputation that follows divides
                // by at least 8.
                value = Mathf.Max(8, value);
                _text.fontSize = value;
                UpdateUguiTextLineSpacing();
            }
        }

        public int lineSpacing
        {
            get { return _lineSpacing; }
            set
            {
                _lineSpacing = value;
                UpdateUguiTextLineSpacing();
            }
        }

        [InspectorLabel("文本对齐")]
        public TextAnchor alignment
        {
            get { return _text.alignment; }
            set { _text.alignment = value; }
        }


        [InspectorLabel("字体颜色")]
        public Color color
        {
            get { return _text.color; }
            set { _text.color = value; }
        }

        [InspectorLabel("水平布局模式")]
        public HorizontalWrapMode horizontalOverflow
        {
            get { return _text.horizontalOverflow; }
            set { _text.horizontalOverflow = value; }
        }

        [InspectorLabel("垂直布局模式")]
        public VerticalWrapMode verticalOverflow
        {
            get { return _text.verticalOverflow; }
            set { _text.verticalOverflow = value; }
        }

        [InspectorLabel("自适应")]
        public bool resizeTextForBestFit
        {
            get { return _text.resizeTextForBestFit; }
            set { _text.resizeTextForBestFit = value; }
        }

        [InspectorLabel("最大字号")]
        public int resizeTextMaxSize
        {
            get { return _text.resizeTextMaxSize; }
            // The max is never below 14 or below the current min. For example, 10 with min 12
            // gives 14, and 10 with min 20 gives 20.
            set { _text.resizeTextMaxSize = Mathf.Max(value, 14, resizeTextMinSize); }
        }

        [InspectorLabel("最小字号")]
        public int resizeTextMinSize
        {
            get { return _text.resizeTextMinSize; }
            // Negative input becomes 0, and the result is capped at the current max. For example,
            // -3 gives 0, and 50 with max 40 gives 40, so the min never exceeds the max.
            set { _text.resizeTextMinSize = Mathf.Min(Mathf.Max(0, value), resizeTextMaxSize); }
        }

        [InspectorLabel("富文本")]
        public bool supportRichText
        {
            get { return _text.supportRichText; }
            set { _text.supportRichText = value; }
        }


        public bool alignByGeometry { get; set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            _text = GetComponent<Text>();
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();

        }

        private void UpdateUguiTextLineSpacing()
        {
            // Converts the absolute spacing into Text's multiplier: spacing 4 at size 16 gives
            // 4/16 + 1 = 1.25. The float cast keeps the fraction, which integer division would
            // drop to 0.
            _text.lineSpacing = (float)lineSpacing/fontSize + 1;
        }

    }
}
