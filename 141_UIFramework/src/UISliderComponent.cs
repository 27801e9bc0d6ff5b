/*
 * Syncs a Unity Slider with a UISlider control, on top of UISelectableComponent. After the base
 * settings, Apply copies direction, range, whole-number mode and value and passes the fill and
 * handle lookups to DelayApply, and RefreshData copies all of those back. This class carries no
 * RequireComponent, so without a Slider on the object _sliderCompl stays null and the slider
 * branches are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    public class UISliderComponent : UISelectableComponent
    {
        Slider _sliderCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_sliderCompl != null && ctrl is UISlider)
                {
                    UISlider sliderCtrl = ctrl as UISlider;
                    _sliderCompl.direction = sliderCtrl.Direction;
                    _sliderCompl.minValue = sliderCtrl.MinValue;
                    _sliderCompl.maxValue = sliderCtrl.MaxValue;
                    _sliderCompl.wholeNumbers = sliderCtrl.WholeNumbers;
                    // Value is set last because Unity's Slider clamps value to minValue and
                    // maxValue, and rounds it in whole-number mode, when it is assigned. Set
                    // first, it could be clamped to the old range.
                    _sliderCompl.value = sliderCtrl.Value;

                    // The fill and handle RectTransforms are looked up from rootCompl's transform
                    // inside DelayApply.
                    DelayApply(() =>
                    {
                        _sliderCompl.fillRect = sliderCtrl.GetFillRect(rootCompl.transform);
                        _sliderCompl.handleRect = sliderCtrl.GetHandleRect(rootCompl.transform);
                    });
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_sliderCompl != null && UIControl is UISlider)
            {
                UISlider sliderCtrl = UIControl as UISlider;
                sliderCtrl.Direction = _sliderCompl.direction;
                sliderCtrl.MinValue = _sliderCompl.minValue;
                sliderCtrl.MaxValue = _sliderCompl.maxValue;
                sliderCtrl.WholeNumbers = _sliderCompl.wholeNumbers;
                // The control receives the value as the component holds it, already clamped to its
                // range.
                sliderCtrl.Value = _sliderCompl.value;

                sliderCtrl.SetFillRect(_sliderCompl.fillRect, rootCompl.transform);
                sliderCtrl.SetHandleRect(_sliderCompl.handleRect, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_sliderCompl == null)
            {
                // Looked up once and cached for later calls.
                _sliderCompl = gameObject.GetComponent<Slider>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UISlider(gameObject.GetInstanceID());
        }
    }
}
