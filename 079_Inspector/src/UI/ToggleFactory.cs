/*
 * Builds a toggle that starts switched on: a square box at the left edge with a checkmark inside
 * it. The Toggle tints the box as its state changes and shows the checkmark only while on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class ToggleFactory
    {
        public static GameObject Create()
        {
            GameObject toggleRoot = Factory.CreateUIRoot("Toggle");

            GameObject background = Factory.CreateUIObject("Background", toggleRoot);

            GameObject checkmark = Factory.CreateUIObject("Checkmark", background);

            AspectRatioFitter fitter = background.AddComponent<AspectRatioFitter>();
            // The width follows the height, so the box stays square however tall the toggle is.
            fitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;

            // Setup toggle component
            Toggle toggle = toggleRoot.AddComponent<Toggle>();
            toggle.isOn = true;

            // Setup background image
            Image bgImage = background.AddComponent<Image>();
            bgImage.sprite = Factory.resources.standard;
            bgImage.type = Image.Type.Sliced;
            bgImage.color = Factory.s_DefaultSelectableColor;

            // Setup checkmark image
            Image checkmarkImage = checkmark.AddComponent<Image>();
            checkmarkImage.sprite = Factory.resources.checkmark;

            // The graphic is shown or hidden according to isOn, while the targetGraphic receives
            // the colour transitions.
            toggle.graphic = checkmarkImage;
            toggle.targetGraphic = bgImage;
            Factory.SetDefaultColorTransitionValues(toggle);

            RectTransform bgRect = background.GetComponent<RectTransform>();
            bgRect.pivot = new Vector2(0f, 0.5f);
            bgRect.anchorMin = Vector2.zero;
            // Anchored along the left edge from bottom to top with a left pivot, the box keeps
            // full height. Its fitter-driven width grows rightward from that edge.
            bgRect.anchorMax = new Vector2(0, 1f);
            bgRect.offsetMin = Vector2.zero;
            bgRect.offsetMax = Vector2.zero;

            RectTransform checkmarkRect = checkmark.GetComponent<RectTransform>();
            checkmarkRect.anchorMin = new Vector2(0f, 0f);
            checkmarkRect.anchorMax = new Vector2(1f, 1f);
            // The checkmark fills the whole box.
            checkmarkRect.sizeDelta = Vector2.zero;

            return toggleRoot;
        }
    }
}
