/*
 * A Unity component that keeps a ScrollRect and a UIScrollRect control in step. Apply copies the
 * control's plain settings onto the ScrollRect straight away: scroll axes, movement type,
 * elasticity, inertia, deceleration, sensitivity, and scrollbar visibility and spacing. It then
 * hands the object references (content, viewport and both scrollbars) to DelayApply, which
 * resolves them from stored paths under rootCompl's transform. RefreshData runs the other way,
 * reading each of these values from the ScrollRect into the control and turning references into
 * paths against the same root. RefreshComponent fills the ScrollRect cache that both directions
 * test first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFramework
{
    /// <summary>
    /// UI滚动条组件
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class UIScrollRectComponent : UIControlBaseComponent
    {
        /// <summary>
        /// Cached from the same GameObject and null until RefreshComponent has run.
        /// </summary>
        ScrollRect _scrollRectCompl;

        protected override void Apply(UIControlBase ctrl, System.Action callback = null)
        {
            base.Apply(ctrl, delegate ()
            {
                if (_scrollRectCompl != null && ctrl is UIScrollRect)
                {
                    UIScrollRect scrollRectCtrl = ctrl as UIScrollRect;

                    _scrollRectCompl.horizontal = scrollRectCtrl.Horizontal;
                    _scrollRectCompl.vertical = scrollRectCtrl.Vertical;
                    _scrollRectCompl.movementType = scrollRectCtrl.MovementType;
                    _scrollRectCompl.elasticity = scrollRectCtrl.Elasticity;
                    _scrollRectCompl.inertia = scrollRectCtrl.Inertia;
                    _scrollRectCompl.decelerationRate = scrollRectCtrl.DecelerationRate;
                    _scrollRectCompl.scrollSensitivity = scrollRectCtrl.ScrollSensitivity;
                    _scrollRectCompl.horizontalScrollbarVisibility = scrollRectCtrl.HorizontalVisibility;
                    _scrollRectCompl.horizontalScrollbarSpacing = scrollRectCtrl.HorizontalSpacing;
                    _scrollRectCompl.verticalScrollbarVisibility = scrollRectCtrl.VerticalVisibility;
                    _scrollRectCompl.verticalScrollbarSpacing = scrollRectCtrl.VerticalSpacing;

                    // The four references are looked up inside this delegate rather than inline
                    // with the plain settings above.
                    DelayApply(delegate ()
                    {
                        _scrollRectCompl.content = scrollRectCtrl.GetContent(rootCompl.transform);
                        _scrollRectCompl.viewport = scrollRectCtrl.GetViewport(rootCompl.transform);
                        _scrollRectCompl.horizontalScrollbar = scrollRectCtrl.GetHorizontalScrollbar(rootCompl.transform);
                        _scrollRectCompl.verticalScrollbar = scrollRectCtrl.GetVerticalScrollbar(rootCompl.transform);
                    });
                }

                // Reached whether or not the cast and cache checks passed. It is called right
                // after DelayApply returns, not from inside its delegate.
                if (callback != null)
                {
                    callback();
                }
            });
        }

        protected override void RefreshComponent()
        {
            base.RefreshComponent();

            if (_scrollRectCompl == null)
            {
                _scrollRectCompl = gameObject.GetComponent<ScrollRect>();
            }
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            if (_scrollRectCompl != null && UIControl is UIScrollRect)
            {
                UIScrollRect scrollRectCtrl = UIControl as UIScrollRect;

                scrollRectCtrl.Horizontal = _scrollRectCompl.horizontal;
                scrollRectCtrl.Vertical = _scrollRectCompl.vertical;
                scrollRectCtrl.MovementType = _scrollRectCompl.movementType;
                scrollRectCtrl.Elasticity = _scrollRectCompl.elasticity;
                scrollRectCtrl.Inertia = _scrollRectCompl.inertia;
                scrollRectCtrl.DecelerationRate = _scrollRectCompl.decelerationRate;
                scrollRectCtrl.ScrollSensitivity = _scrollRectCompl.scrollSensitivity;
                scrollRectCtrl.HorizontalVisibility = _scrollRectCompl.horizontalScrollbarVisibility;
                scrollRectCtrl.HorizontalSpacing = _scrollRectCompl.horizontalScrollbarSpacing;
                scrollRectCtrl.VerticalVisibility = _scrollRectCompl.verticalScrollbarVisibility;
                scrollRectCtrl.VerticalSpacing = _scrollRectCompl.verticalScrollbarSpacing;
                // Paths are built relative to rootCompl.transform, the same root Apply uses to
                // resolve them.
                scrollRectCtrl.SetContent(_scrollRectCompl.content, rootCompl.transform);
                scrollRectCtrl.SetViewport(_scrollRectCompl.viewport, rootCompl.transform);
                scrollRectCtrl.SetHorizontalScrollbar(_scrollRectCompl.horizontalScrollbar, rootCompl.transform);
                scrollRectCtrl.SetVerticalScrollbar(_scrollRectCompl.verticalScrollbar, rootCompl.transform);
            }
        }

        protected override UIControlBase CreateControl()
        {
            // The GameObject's instance ID becomes the control id.
            return new UIScrollRect(this.gameObject.GetInstanceID());
        }
    }
}
