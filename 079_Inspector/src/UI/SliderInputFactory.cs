/*
 * Builds a slider paired with a numeric box. The slider fills the row's left part, and an 82-by-25
 * "Value" input field sits against the right edge, starting at "0". SlidingInput is added to the
 * root only after both children exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>
    /// A concrete non-generic subclass is what lets Unity serialize an event carrying a float.
    /// </summary>
    [System.Serializable]
    public class SlidingInputEvent : UnityEngine.Events.UnityEvent<float>
    {

    }

    internal static class SliderInputFactory
    {
        public static GameObject Create()
        {
            Vector2 valueSize = new Vector2(82, 25);
            GameObject root = Factory.CreateUIRoot("SlidingInput");

            RectTransform inputRoot = root.transform.GetComponent<RectTransform>();
            inputRoot.anchoredPosition = Vector2.zero;

            // The zero alpha keeps this background Image invisible.
            root.AddComponent<Image>().color = new Color(0.21960784f, 0.21960784f, 0.21960784f, 0f);

            GameObject slider = Factory.CreateSlider();
            slider.transform.SetParent(root.transform);

            var sliderRect = slider.GetComponent<RectTransform>();
            sliderRect.anchorMax = new Vector2(1, 0.5f);
            sliderRect.anchorMin = new Vector2(0, 0.5f);
            sliderRect.sizeDelta = new Vector2(112, 20);
            // These offsets override the 112 width from sizeDelta: the slider now runs from the
            // left edge to 82 units short of the right, which leaves room for the value field.
            sliderRect.offsetMax = new Vector2(-valueSize.x, sliderRect.offsetMax.y);
            sliderRect.offsetMin = new Vector2(0, sliderRect.offsetMin.y);

            GameObject valueInput = Factory.CreateInputField();
            valueInput.name = "Value";
            valueInput.transform.SetParent(root.transform);

            RectTransform valueRect = valueInput.GetComponent<RectTransform>();
            valueRect.anchorMax = new Vector2(1, 0.5f);
            valueRect.anchorMin = new Vector2(1, 0.5f);
            valueRect.sizeDelta = valueSize;
            // The field is anchored to the right-middle point. Moving it left by half of 82 places
            // a centred field's right edge on the root's right edge.
            valueRect.anchoredPosition3D = new Vector3(-valueSize.x / 2f, 0, 0);

            var text = valueInput.transform.Find("Text").GetComponent<Text>();
            var textRect = text.gameObject.GetComponent<RectTransform>();
            textRect.anchorMax = Vector2.one;
            textRect.anchorMin = Vector2.zero;
            textRect.offsetMax = Vector2.zero;
            // The text fills the field with 4 units of left padding.
            textRect.offsetMin = new Vector2(4, 0);
            text.alignment = TextAnchor.MiddleLeft;
            text.text = "0";

            var input = root.AddComponent<SlidingInput>();

            return root;
        }
    }
}
