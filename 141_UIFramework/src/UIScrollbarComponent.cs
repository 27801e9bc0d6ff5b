/*
 * Syncs a Unity Scrollbar with a UIScrollbar control, on top of UISelectableComponent. Once the
 * base selectable settings finish, Apply sets direction, value, size and step count and passes the
 * handle lookup to DelayApply. RefreshData copies the same four values and the handle reference
 * back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIFramework
{
    [RequireComponent(typeof(Scrollbar))]
    public class UIScrollbarComponent : UISelectableComponent
    {
        Scrollbar _scrollbarCompl = null;

        protected override void Apply(UIControlBase ctrl, Action callback = null)
        {
            base.Apply(ctrl, () =>
            {
                if (_scrollbarCompl != null && ctrl is UIScrollbar)
                {
                    UIScrollbar scrollbarCtrl = ctrl as UIScrollbar;
                    _scrollbarCompl.direction = scrollbarCtrl.Direction;
                    _scrollbarCompl.value = scrollbarCtrl.Value;
                    _scrollbarCompl.size = scrollbarCtrl.Size;
                    // A numberOfSteps of 0 leaves the value continuous in Unity's Scrollbar.
                    _scrollbarCompl.numberOfSteps = scrollbarCtrl.NumberOfSteps;

                    DelayApply(() =>
                    {
                        // The handle RectTransform is found from rootCompl's transform inside
                        // DelayApply, not at once.
                        _scrollbarCompl.handleRect = scrollbarCtrl.GetHandleRect(rootCompl.transform);
                    });
                }

                // The callback runs whether or not the control is a UIScrollbar.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_scrollbarCompl != null && UIControl is UIScrollbar)
            {
                UIScrollbar scrollbarCtrl = UIControl as UIScrollbar;
                scrollbarCtrl.Direction = _scrollbarCompl.direction;
                scrollbarCtrl.Value = _scrollbarCompl.value;
                scrollbarCtrl.Size = _scrollbarCompl.size;
                scrollbarCtrl.NumberOfSteps = _scrollbarCompl.numberOfSteps;

                scrollbarCtrl.SetHandleRect(_scrollbarCompl.handleRect, rootCompl.transform);
            }
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_scrollbarCompl == null)
            {
                // Looked up once and cached; RequireComponent makes Unity add a Scrollbar when
                // this component is added.
                _scrollbarCompl = gameObject.GetComponent<Scrollbar>();
            }
        }

        protected override UIControlBase CreateControl()
        {
            return new UIScrollbar(gameObject.GetInstanceID());
        }
    }
}
