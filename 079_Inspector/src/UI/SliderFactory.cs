/*
 * Builds a horizontal slider from three parts: a background band, a fill area holding the fill
 * image, and a handle area holding a round knob. A Slider component then moves the fill and handle
 * rects and tints the knob. The background and the fill area both occupy the middle half of the
 * slider's height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class SliderFactory
    {
        public static GameObject Create()
        {
            // Create GOs Hierarchy
            GameObject sliderRoot = Factory.CreateUIRoot("Slider");

            GameObject background = Factory.CreateUIObject("Background", sliderRoot);

            GameObject fillArea = Factory.CreateUIObject("Fill Area", sliderRoot);
            GameObject fill = Factory.CreateUIObject("Fill", fillArea);

            GameObject handleArea = Factory.CreateUIObject("Handle Slide Area", sliderRoot);
            GameObject handle = Factory.CreateUIObject("Handle", handleArea);

            // Background Image
            Image bgImage = background.AddComponent<Image>();
            bgImage.sprite = Factory.resources.background;
            bgImage.type = Image.Type.Sliced;
            bgImage.color = Factory.s_DefaultSelectableColor;
            RectTransform bgRect = background.GetComponent<RectTransform>();
            // Vertical anchors at 0.25 and 0.75 make the band half the slider's height, centred.
            bgRect.anchorMin = new Vector2(0, 0.25f);
            bgRect.anchorMax = new Vector2(1, 0.75f);
            bgRect.sizeDelta = new Vector2(0, 0);

            // Fill Area
            RectTransform fillAreaRect = fillArea.GetComponent<RectTransform>();
            fillAreaRect.anchorMin = new Vector2(0, 0.25f);
            fillAreaRect.anchorMax = new Vector2(1, 0.75f);
            fillAreaRect.anchoredPosition = new Vector2(-5, 0);
            // With a centred pivot, a delta of -20 and a position of -5 give offsets of 5 on the
            // left and 15 on the right. The left offset is -5 - (-20 × 0.5) = 5 and the right is
            // -5 + (-20 × 0.5) = -15.
            fillAreaRect.sizeDelta = new Vector2(-20, 0);

            // Fill
            Image fillImage = fill.AddComponent<Image>();
            fillImage.sprite = Factory.resources.standard;
            fillImage.type = Image.Type.Sliced;
            fillImage.color = Factory.s_DefaultSelectableColor;
            RectTransform fillRect = fill.GetComponent<RectTransform>();
            // The fill is 10 units wider than the anchor span the Slider gives it, which is 5
            // extra units on each side.
            fillRect.sizeDelta = new Vector2(10, 0);

            // Handle Area
            RectTransform handleAreaRect = handleArea.GetComponent<RectTransform>();
            // The handle area is inset 10 units on each side, so the 20-wide knob, centred on its
            // anchor, stays within the slider at both ends.
            handleAreaRect.sizeDelta = new Vector2(-20, 0);
            handleAreaRect.anchorMin = new Vector2(0, 0);
            handleAreaRect.anchorMax = new Vector2(1, 1);

            // Handle
            Image handleImage = handle.AddComponent<Image>();
            handleImage.sprite = Factory.resources.knob;
            handleImage.color = Factory.s_DefaultSelectableColor;
            RectTransform handleRect = handle.GetComponent<RectTransform>();
            // A height delta of 0 makes the knob exactly as tall as the anchor span the Slider
            // assigns.
            handleRect.sizeDelta = new Vector2(20, 0);

            // Setup slider component
            Slider slider = sliderRoot.AddComponent<Slider>();
            slider.fillRect = fill.GetComponent<RectTransform>();
            slider.handleRect = handle.GetComponent<RectTransform>();
            slider.targetGraphic = handleImage;
            slider.direction = Slider.Direction.LeftToRight;

            Factory.SetDefaultColorTransitionValues(slider);

            return sliderRoot;
        }
    }
}
