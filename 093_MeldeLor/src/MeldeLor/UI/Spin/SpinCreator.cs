using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Spin
{
    /// <summary>
    /// The look of a loading indicator: the spinning image with a caption, or the image alone.
    /// </summary>
    public enum SpinStyle
    {
        MixText = 0,
        PureImage = 1,
    }

    /// <summary>
    /// Builds a loading indicator: an animated "Image" (its frames come from SpinLocalSkinSuite)
    /// over a "Text" caption, driven by Spin.
    /// </summary>
    public class SpinCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Spin", new Vector2(100, 100));

            var image = UICreator.CreateUIObject("Image", root);
            new ImageCreator().Create(image);
            var imageRect = image.GetComponent<RectTransform>();
            imageRect.anchorMin = imageRect.anchorMax = new Vector2(0.5f, 1f);
            imageRect.pivot = new Vector2(0.5f, 1f);
            imageRect.sizeDelta = new Vector2(40, 40);
            imageRect.anchoredPosition = new Vector2(0, -20);
            var imageExtend = image.GetComponent<ImageExtend>();
            imageExtend.AnimPlayType = FrameAnimPlayType.Loop;
            imageExtend.ImageType = ImageType.Animation;

            var text = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", root)).GetComponent<Text>();
            text.text = "加载中...";
            text.alignment = TextAnchor.MiddleCenter;
            var textRect = text.rectTransform;
            textRect.anchorMin = new Vector2(0f, 0f);
            textRect.anchorMax = new Vector2(1f, 0f);
            textRect.pivot = new Vector2(0.5f, 0f);
            textRect.sizeDelta = new Vector2(0, 30);
            textRect.anchoredPosition = new Vector2(0, 5);

            root.AddComponent<Spin>();
            return root;
        }
    }
}
