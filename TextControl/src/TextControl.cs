using Common._3dpControl;
using Inspector.UI;
using UnityEngine;

namespace TextControl
{
    /// <summary>
    /// A text on a background image: the image is the control's own object (mounted as a UnityImage, so it takes
    /// raycasts and a skin), the text its "Text" child (mounted as a UnityText). Text and Color are the text's.
    /// </summary>
    public class TextControl : Control
    {
        [HideIn_Inspector]
        public UnityImage.UnityImage Image;

        [HideIn_Inspector]
        public UnityText.UnityText TextPart;

        [InspectorLabel("文本")]
        public string Text
        {
            get { return TextPart.text; }
            set { TextPart.text = value; }
        }

        [InspectorLabel("字体颜色")]
        public Color Color
        {
            get { return TextPart.color; }
            set { SetTextColor(value); }
        }

        public void SetTextColor(Color color)
        {
            TextPart.color = color;
        }
    }
}
