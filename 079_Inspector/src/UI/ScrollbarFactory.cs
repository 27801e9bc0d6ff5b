/*
 * Builds a scrollbar: a background Image on the root and a handle inside a sliding area. A
 * Scrollbar component drives the handle's rect and tints the handle image as its state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class ScrollbarFactory
    {
        public static GameObject Create()
        {
            // Create GOs Hierarchy
            GameObject scrollbarRoot = Factory.CreateUIRoot("Scrollbar");

            GameObject sliderArea = Factory.CreateUIObject("Sliding Area", scrollbarRoot);

            GameObject handle = Factory.CreateUIObject("Handle", sliderArea);

            // Background Image
            Image bgImage = scrollbarRoot.AddComponent<Image>();
            bgImage.sprite = Factory.resources.background;
            bgImage.type = Image.Type.Sliced;
            bgImage.color = Factory.s_DefaultSelectableColor;

            // Handle Image
            Image handleImage = handle.AddComponent<Image>();
            handleImage.sprite = Factory.resources.standard;
            handleImage.type = Image.Type.Sliced;
            handleImage.color = Factory.s_DefaultSelectableColor;

            // Setup RectTransform
            RectTransform sliderAreaRect = sliderArea.GetComponent<RectTransform>();
            // Stretched anchors with a delta of -20 inset the sliding area by 10 units on every
            // side of the background.
            sliderAreaRect.sizeDelta = new Vector2(-20, -20);
            sliderAreaRect.anchorMin = Vector2.zero;
            sliderAreaRect.anchorMax = Vector2.one;

            RectTransform handleRect = handle.GetComponent<RectTransform>();
            // The handle reaches 10 units past its anchor span on each side. This offsets the
            // sliding area's inset, so at either end the handle meets the background's edge.
            handleRect.sizeDelta = new Vector2(20, 20);

            // Setup Scrollbar
            Scrollbar scrollbar = scrollbarRoot.AddComponent<Scrollbar>();
            scrollbar.handleRect = handleRect;
            scrollbar.targetGraphic = handleImage;

            Factory.SetDefaultColorTransitionValues(scrollbar);

            return scrollbarRoot;
        }
    }
}
