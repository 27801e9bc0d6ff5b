/*
 * Mirrors the hrefColor of an HrefText between the component and a UIHrefText control, on top of
 * UITextComponent. Apply sets the color inside the base callback and then calls the caller's
 * callback, and RefreshData copies the color back after the base text data.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(HrefText))]
    public class UIHrefTextComponent : UITextComponent
    {
        HrefText _hrefTextCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                // A control of another type skips the color but still reaches the callback.
                if (_hrefTextCompl != null && ctrl is UIHrefText)
                {
                    UIHrefText hrefTextCtrl = ctrl as UIHrefText;

                    _hrefTextCompl.hrefColor = hrefTextCtrl.HrefColor;
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_hrefTextCompl == null)
            {
                // Looked up once and cached for later Apply and RefreshData calls.
                _hrefTextCompl = gameObject.GetComponent<HrefText>();
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_hrefTextCompl != null && UIControl is UIHrefText)
            {
                UIHrefText hrefTextCtrl = UIControl as UIHrefText;

                hrefTextCtrl.HrefColor = _hrefTextCompl.hrefColor;
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UIHrefText(gameObject.GetInstanceID());
        }
    }
}
