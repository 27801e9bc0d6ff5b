/*
 * Builds a read-only progress bar from a uGUI slider: it adds a text child, makes the slider
 * left-to-right and non-interactive with its handle hidden, and adds a horizontal linear
 * ProgressBar set to 60 within 0 to 100, plus a DefaultProgressDisplay.
 */
using System;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class ProgressbarCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var uguiSliderCreator = new UguiSliderCreator();
            var go = uguiSliderCreator.Create();
            CreateText(go);

            var slider = go.GetComponent<Slider>();
            slider.direction = Slider.Direction.LeftToRight;
            slider.interactable = false;
            slider.handleRect.gameObject.SetActive(false);
            var progressBar = go.AddComponent<ProgressBar>();
            progressBar.Slider = slider;
            progressBar.StyleMode = StyleMode.Liner;
            progressBar.Direction = Direction.Horizontal;
            progressBar.Slider.maxValue = 100f;
            progressBar.Slider.minValue = 0f;
            progressBar.Slider.value = 60f;
            go.AddComponent<DefaultProgressDisplay>();
            go.name = "Progress";
            return go;
        }

        private static void CreateText(GameObject root)
        {
            var uguiTextCreator = new UguiTextCreator();
            var textTarget = uguiTextCreator.Create();
            var textComponent = textTarget.GetComponent<Text>();
            textTarget.transform.SetParent(root.transform);
            var value = .6f;
            // Worked example: 0.6 times 100 formatted with f2 gives 60.00%, matching the slider
            // value of 60.
            textComponent.text = (value * 100f).ToString("f2") + "%";
        }
    }
}
