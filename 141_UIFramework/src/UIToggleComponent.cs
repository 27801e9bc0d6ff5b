/*
 * Syncs a Unity Toggle with a UIToggle control, on top of UISelectableComponent. Once the base
 * settings finish, Apply copies isOn and the transition and hands the graphic and group lookups to
 * DelayApply, while RefreshData reads them all back.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(Toggle))]
    public class UIToggleComponent : UISelectableComponent
    {
        Toggle _toggleCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_toggleCompl != null && ctrl is UIToggle)
                {
                    UIToggle toggleCtrl = ctrl as UIToggle;

                    // Assigning isOn through the property raises the Toggle's onValueChanged
                    // listeners.
                    _toggleCompl.isOn = toggleCtrl.IsOn;
                    _toggleCompl.toggleTransition = toggleCtrl.ToggleTransition;

                    // The graphic and group are found from rootCompl's transform inside
                    // DelayApply, after isOn is already set, so the toggle's state is in place
                    // when it joins the group.
                    DelayApply(() =>
                    {
                        _toggleCompl.graphic = toggleCtrl.GetGraphic(rootCompl.transform);
                        _toggleCompl.group = toggleCtrl.GetToggleGroup(rootCompl.transform);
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

            if (_toggleCompl != null && UIControl is UIToggle)
            {
                UIToggle toggleCtrl = UIControl as UIToggle;

                toggleCtrl.IsOn = _toggleCompl.isOn;
                toggleCtrl.ToggleTransition = _toggleCompl.toggleTransition;

                toggleCtrl.SetGraphic(_toggleCompl.graphic, rootCompl.transform);
                // The graphic and group references go to the control with rootCompl's transform,
                // the same root Apply looks them up from.
                toggleCtrl.SetToggleGroup(_toggleCompl.group, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();
            if (_toggleCompl == null)
            {
                // Looked up once and cached; RequireComponent makes Unity add a Toggle when this
                // component is added.
                _toggleCompl = gameObject.GetComponent<Toggle>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UIToggle(gameObject.GetInstanceID());
        }
    }
}
