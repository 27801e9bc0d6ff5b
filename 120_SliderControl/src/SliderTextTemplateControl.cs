/*
 * Exposes a slider's text template settings as properties. Every read and write goes straight
 * through to the wrapped template. The font is stored by name. Reading it returns the font's name,
 * or an empty string when there is none. Writing it looks the name up through the font manager,
 * which is resolved from the container when the object is built.
 */
using Autofac;
using Newtonsoft.Json;
using MeldeLor.UI;
using UICommon.Fonts;
using UnityEngine;

namespace SliderControl
{
    [System.Serializable]
    public class SliderTextTemplateControl
    {
        private SliderTextTemplate _textTemplate = null;
        private IFontManager _fontManager = null;

        [JsonProperty]
        public Vector2 TextOffset
        {
            get => _textTemplate.TextOffset;
            set => _textTemplate.TextOffset = value;
        }
        public string Font
        {
            get => _textTemplate.Font == null ? string.Empty : _textTemplate.Font.name;
            set
            {
                // An unknown name yields no font, and the template keeps its current font instead
                // of being cleared.
                var font = _fontManager.GetFont(value);
                if (font) _textTemplate.Font = font;
            }
        }
        [JsonProperty]
        public FontStyle FontStyle
        {
            get => _textTemplate.FontStyle;
            set => _textTemplate.FontStyle = value;
        }
        [JsonProperty]
        public int FontSize
        {
            get => _textTemplate.FontSize;
            set => _textTemplate.FontSize = value;
        }
        [JsonProperty]
        public Color TextColor
        {
            get => _textTemplate.TextColor;
            set => _textTemplate.TextColor = value;
        }

        /// <summary>
        /// The template must be non-null, because every property dereferences it without a check.
        /// </summary>
        public SliderTextTemplateControl(SliderTextTemplate template)
        {
            _textTemplate = template;
            _fontManager = DependencyInjection.Container.Resolve<IFontManager>();
        }
    }
}
