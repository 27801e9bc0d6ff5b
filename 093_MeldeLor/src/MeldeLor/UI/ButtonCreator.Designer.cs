using MeldeLor.UI.TextCtrl;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The button a designer factory makes (with the host's ICreator): its label is a "TextControl" child, a clear
    /// image holding a "Text" and a UIText, where a TextControl mounts; the button's own text stays empty.
    /// </summary>
    public partial class ButtonCreator
    {
        private readonly ICreator _creator;

        public ButtonCreator()
        {
        }

        public ButtonCreator(ICreator creator, IResources resources, IConfig config)
        {
            _creator = creator;
        }

        partial void CreateDesignerParts(GameObject buttonRoot)
        {
            if (_creator == null) return;
            buttonRoot.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            var label = _creator.CreateUIObject("TextControl", buttonRoot);
            var image = label.AddComponent<Image>();
            image.color = Color.clear;
            image.raycastTarget = false;
            var rect = label.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            var text = new UguiTextCreator().Create(_creator.CreateUIObject("Text", label)).GetComponent<Text>();
            text.text = "按钮";
            text.alignment = TextAnchor.MiddleCenter;
            text.raycastTarget = false;
            text.rectTransform.anchorMin = Vector2.zero;
            text.rectTransform.anchorMax = Vector2.one;
            text.rectTransform.sizeDelta = Vector2.zero;
            label.AddComponent<UIText>();
        }
    }
}
