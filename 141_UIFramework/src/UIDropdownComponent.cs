/*
 * Connects a Unity Dropdown to a UIDropdown control in both directions, on top of
 * UISelectableComponent. Apply sets the value once the base selectable settings finish and hands
 * the template, caption and item lookups to DelayApply. RefreshData copies the value and those
 * references back, passing rootCompl's transform with each one.
 */
using Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(Dropdown))]
    public class UIDropdownComponent : UISelectableComponent
    {
        Dropdown _dropdownCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            // The dropdown work runs inside the base callback, so it comes after
            // UISelectableComponent is done, which with sprite-swap data means after all three
            // sprite loads.
            base.Apply(ctrl, () =>
            {
                if (_dropdownCompl != null && ctrl is UIDropdown)
                {
                    UIDropdown dropdownCtrl = ctrl as UIDropdown;

                    _dropdownCompl.value = dropdownCtrl.Value;

                    DelayApply(() =>
                    {
                        _dropdownCompl.template = dropdownCtrl.GetTemplate(rootCompl.transform);
                        _dropdownCompl.captionText = dropdownCtrl.GetCaptionText(rootCompl.transform);
                        _dropdownCompl.captionImage = dropdownCtrl.GetCaptionImage(rootCompl.transform);
                        _dropdownCompl.itemText = dropdownCtrl.GetItemText(rootCompl.transform);
                        _dropdownCompl.itemImage = dropdownCtrl.GetItemImage(rootCompl.transform);
                    });
                }

                // The callback is called right after DelayApply is handed its lambda, whether or
                // not the control is a UIDropdown.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_dropdownCompl != null && UIControl is UIDropdown)
            {
                UIDropdown dropdownCtrl = UIControl as UIDropdown;

                dropdownCtrl.Value = _dropdownCompl.value;

                dropdownCtrl.SetTemplate(_dropdownCompl.template, rootCompl.transform);
                dropdownCtrl.SetCaptionText(_dropdownCompl.captionText, rootCompl.transform);
                dropdownCtrl.SetCaptionImage(_dropdownCompl.captionImage, rootCompl.transform);
                dropdownCtrl.SetItemText(_dropdownCompl.itemText, rootCompl.transform);
                dropdownCtrl.SetItemImage(_dropdownCompl.itemImage, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();
            // The Dropdown is looked up once and cached; RequireComponent makes Unity add one when
            // this component is added.
            if (_dropdownCompl == null)
            {
                _dropdownCompl = gameObject.GetComponent<Dropdown>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            // The new control is given this GameObject's instance ID.
            return new UIDropdown(gameObject.GetInstanceID());
        }
    }
}
