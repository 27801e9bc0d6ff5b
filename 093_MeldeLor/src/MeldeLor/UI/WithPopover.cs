/*
 * Drives the value bubble on the slider handle. It finds the Popover object under the handle and
 * shows the current value in its Text. It then follows SliderExtension's value, min, max and
 * direction notifications. SliderExtension calls Initialize before it sets IsOn.
 */
using System;
using System.Globalization;
using UnityEngine;
using Ui = UnityEngine.UI;

namespace MeldeLor.UI
{
    public class WithPopover : SliderConfigure, ISliderEvent
    {
        private Ui.Text _valueLabel;

        public override bool IsOn
        {
            get => base.IsOn;
            set
            {
                base.IsOn = value;
                // The text is refreshed before the bubble is shown, so it never appears with a
                // stale value.
                _valueLabel.text = NumberFormat.Format(SliderExtension.Value);
                ConfigureRoot.SetActive(value);
            }
        }

        public override void Initialize(SliderExtension sliderExtension)
        {
            base.Initialize(sliderExtension);
            ConfigureRoot = Parent.Find("Handle Slide Area/Handle/Popover").gameObject;
            if (!ConfigureRoot)
                throw new NullReferenceException(nameof(WithPopover));
            // The root is activated here, and final visibility is settled by IsOn, which
            // SliderExtension sets right after Initialize.
            ConfigureRoot.gameObject.SetActive(true);
            _valueLabel = ConfigureRoot.transform.Find("Text").GetComponent<Ui.Text>();
            // The first text uses invariant ToString; every later update goes through
            // NumberFormat.Format.
            _valueLabel.text = SliderExtension.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The popover does nothing when the whole-number flag changes.
        /// </summary>
        public void OnWholeNumbersChanged(bool isWholeNumbers)
        {
        }

        public void OnValueChanged(float value)
        {
            _valueLabel.text = NumberFormat.Format(value);
        }
        public void OnDirectionChanged(Ui.Slider.Direction direction)
        {
            // The -90° turn cancels the +90° z rotation SliderExtension gives the whole control in
            // vertical layouts, keeping the text upright. Direction changes arrive only when the
            // direction really changes between LeftToRight and BottomToTop, so the ±5 vertical
            // shifts alternate and cancel out.
            var rt = ConfigureRoot.transform as RectTransform;
            var anchoredPosition = rt.anchoredPosition;
            if (direction == Ui.Slider.Direction.LeftToRight ||
                direction == Ui.Slider.Direction.RightToLeft)
            {
                rt.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                rt.anchoredPosition = new Vector2(anchoredPosition.x, anchoredPosition.y - 5);
            }
            else
            {
                rt.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                rt.anchoredPosition = new Vector2(anchoredPosition.x, anchoredPosition.y + 5);
            }
        }
        public void OnMinChanged(float min)
        {
            // The text re-reads SliderExtension.Value rather than using the new bound.
            _valueLabel.text = NumberFormat.Format(SliderExtension.Value);
        }
        public void OnMaxChanged(float max)
        {
            _valueLabel.text = NumberFormat.Format(SliderExtension.Value);
        }
    }
}
