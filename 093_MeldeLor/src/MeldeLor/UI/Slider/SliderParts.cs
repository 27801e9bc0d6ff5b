/*
 * Holds the changeable look of a slider's parts as plain objects whose property setters store the
 * new value and then notify. SliderTextTemplate copies a Text's offset, font, style, size and
 * color once, at construction, and calls the matching Action on each later set. SliderNodeIcon
 * keeps four node sprites and raises OnSpriteChanged with the name of the property that changed.
 * SliderNodeIconSkinSuite fills those sprites from a skin set through SkinSuiteUtility.Load.
 * SliderSkinDefine lists the slider skin's sprite names. Nothing here draws; listeners apply the
 * changes.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The text look of a slider's value labels, taken from the node template's Text; each change
    /// is passed to the callback set for it.
    /// </summary>
    public class SliderTextTemplate
    {
        private Vector2 _textOffset;
        private Font _font;
        private FontStyle _fontStyle;
        private int _fontSize;
        private Color _textColor;

        public Action<Vector2> OnTextOffsetChanged { get; set; }
        public Action<Font> OnFontChanged { get; set; }
        public Action<FontStyle> OnFontStyleChanged { get; set; }
        public Action<int> OnFontSizeChanged { get; set; }
        public Action<Color> OnTextColorChanged { get; set; }

        public SliderTextTemplate(Text template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            // The text offset is the template's anchoredPosition. The values are copied here, so
            // later edits to the template Text do not reach this object.
            _textOffset = template.rectTransform.anchoredPosition;
            _font = template.font;
            _fontStyle = template.fontStyle;
            _fontSize = template.fontSize;
            _textColor = template.color;
        }

        /// <summary>
        /// Each setter stores the value and then calls its callback, even when the value did not
        /// change. A callback that is null is skipped by ?.Invoke.
        /// </summary>
        public Vector2 TextOffset { get { return _textOffset; } set { _textOffset = value; OnTextOffsetChanged?.Invoke(value); } }
        public Font Font { get { return _font; } set { _font = value; OnFontChanged?.Invoke(value); } }
        public FontStyle FontStyle { get { return _fontStyle; } set { _fontStyle = value; OnFontStyleChanged?.Invoke(value); } }
        public int FontSize { get { return _fontSize; } set { _fontSize = value; OnFontSizeChanged?.Invoke(value); } }
        public Color TextColor { get { return _textColor; } set { _textColor = value; OnTextColorChanged?.Invoke(value); } }
    }

    /// <summary>
    /// The node sprites of a node-style slider; each change is reported with the property name.
    /// </summary>
    [Serializable]
    public class SliderNodeIcon
    {
        /// <summary>
        /// SerializeField lets Unity store and edit these private fields. Values set that way
        /// bypass the setters and raise no event.
        /// </summary>
        [SerializeField] private Sprite _circleNormalSprite;
        [SerializeField] private Sprite _circleDisableSprite;
        [SerializeField] private Sprite _rectangleNormalSprite;
        [SerializeField] private Sprite _rectangleDisableSprite;

        /// <summary>
        /// The first argument is the property name from nameof, for example "CircleNormalSprite",
        /// so one listener can tell the four sprites apart.
        /// </summary>
        public SpriteChanged OnSpriteChanged { get; private set; } = new SpriteChanged();

        public Sprite CircleNormalSprite { get { return _circleNormalSprite; } set { _circleNormalSprite = value; OnSpriteChanged.Invoke(nameof(CircleNormalSprite), value); } }
        public Sprite CircleDisableSprite { get { return _circleDisableSprite; } set { _circleDisableSprite = value; OnSpriteChanged.Invoke(nameof(CircleDisableSprite), value); } }
        public Sprite RectangleNormalSprite { get { return _rectangleNormalSprite; } set { _rectangleNormalSprite = value; OnSpriteChanged.Invoke(nameof(RectangleNormalSprite), value); } }
        public Sprite RectangleDisableSprite { get { return _rectangleDisableSprite; } set { _rectangleDisableSprite = value; OnSpriteChanged.Invoke(nameof(RectangleDisableSprite), value); } }
    }

    /// <summary>
    /// Loads the four node sprites of a SliderNodeIcon from a skin set.
    /// </summary>
    public class SliderNodeIconSkinSuite
    {
        /// <summary>
        /// DefaultIdentifier is passed along with each of the four sprite names to every Load call.
        /// </summary>
        public string DefaultIdentifier { get; set; } = "Slider_@1x";
        public string CircleNormal { get; set; } = string.Empty;
        public string CircleDisable { get; set; } = string.Empty;
        public string RectangleNormal { get; set; } = string.Empty;
        public string RectangleDisable { get; set; } = string.Empty;

        public void Apply(SliderNodeIcon icon)
        {
            if (icon == null)
            {
                throw new ArgumentNullException(nameof(icon));
            }
            // Each Load gets a lambda that assigns through the property, so a loaded sprite also
            // raises OnSpriteChanged.
            SkinSuiteUtility.Load(DefaultIdentifier, CircleNormal, sp => icon.CircleNormalSprite = sp);
            SkinSuiteUtility.Load(DefaultIdentifier, CircleDisable, sp => icon.CircleDisableSprite = sp);
            SkinSuiteUtility.Load(DefaultIdentifier, RectangleNormal, sp => icon.RectangleNormalSprite = sp);
            SkinSuiteUtility.Load(DefaultIdentifier, RectangleDisable, sp => icon.RectangleDisableSprite = sp);
        }
    }

    /// <summary>
    /// Sprite names of the slider skin set.
    /// </summary>
    public class SliderSkinDefine
    {
        /// <summary>
        /// Public fields with defaults, so each instance can rename any sprite. Background, fill
        /// and handle each have names for the normal, highlighted, pressed and disabled states.
        /// </summary>
        public string BackgroundNormal = "滑块_面板_底板_normal";
        public string BackgroundHighlight = "滑块_面板_底板_highlighted";
        public string BackgroundPressed = "滑块_面板_底板_pressed";
        public string BackgroundDisable = "滑块_面板_底板_disabled";
        public string FillNormal = "滑块_面板_当前值区域_normal";
        public string FillHighlight = "滑块_面板_当前值区域_highlighted";
        public string FillPressed = "滑块_面板_当前值区域_pressed";
        public string FillDisable = "滑块_面板_当前值区域_disabled";
        public string HandleNormal = "滑块_面板_滑块_normal";
        public string HandleHighlight = "滑块_面板_滑块_highlighted";
        public string HandlePressed = "滑块_面板_滑块_pressed";
        public string HandleDisabled = "滑块_面板_滑块_disabled";
        /// <summary>
        /// Node styles have only normal and disabled names, one for each of the four SliderNodeIcon
        /// sprites.
        /// </summary>
        public string NodeStyleCircleNormal = "滑块_面板_圆形节点_normal";
        public string NodeStyleCircleDisable = "滑块_面板_圆形节点_disabled";
        public string NodeStyleRectangleNormal = "滑块_面板_方形节点_normal";
        public string NodeStyleRectangleDisable = "滑块_面板_方形节点_disabled";
    }
}
