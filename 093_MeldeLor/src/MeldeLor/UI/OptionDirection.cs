/*
 * Switches a tab control and its scrolling option list between horizontal and vertical
 * arrangement. SetDirection is the entry point. On a real change of direction it first swaps the
 * scroll view, each option and the tab control between width and height. On every call it then
 * rebuilds the layout groups, content size fitters and scroll axes for the requested direction.
 * Last, it stretches the option root over its parent. The scroll view is found from the option
 * root at construction, so the option root must already sit under a ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MeldeLor.UI
{
    [Serializable]
    public class OptionDirection
    {
        /// <summary>
        /// Parent of the option objects; each child is treated as one option and must carry a
        /// LayoutElement, RectTransform and ContentSizeFitter.
        /// </summary>
        private readonly GameObject _optionRoot;

        private readonly ScrollRect _scrollView;

        /// <summary>
        /// Supplies the tab control's RectTransform and layout components, and its Direction
        /// property decides how each option is fitted.
        /// </summary>
        private readonly TabControl _tabControl;

        public OptionDirection(TabControl tabcontrol,GameObject optionRoot)
        {
            _tabControl = tabcontrol;
            this._optionRoot = optionRoot;
            // GetComponentInParent checks the option root itself and then its ancestors, so the
            // nearest ScrollRect upward is used.
            this._scrollView = optionRoot.GetComponentInParent<ScrollRect>();
        }

        /// <summary>
        /// Size flips depend on previousDirection, but the layout rebuild does not, so calling
        /// again with equal directions only reapplies the layout settings.
        /// </summary>
        public void SetDirection(Direction direction,Direction previousDirection)
        {
            // Flipping only on a change keeps sizes from being swapped back when the same
            // direction is set twice.
            if (!direction.Equals(previousDirection))
            {
                this.FlipScrollView();
                this.FlipAllOptionSize();
                this.FlipTabControlSize();
            }

            // Any value other than the two known directions throws before the option root is
            // stretched.
            switch (direction)
            {
                case Direction.Horizontal:
                    TabControlHorizontalLayoutGroup();
                    ResetOptionRootHorizontalLayout();
                    break;
                case Direction.Vertical:
                    TabControlVerticalLayoutGroup();
                    ResetOptionRootVerticalLayout();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("direction", direction, null);
            }
            // Runs after the layout reset so the option root fills its parent whatever pivot the
            // layout step just set.
            this.ResetRecttransform();
        }

        private void FlipScrollView()
        {
            var rectTrans = this._scrollView.GetComponent<RectTransform>();
            var sizeDelta = rectTrans.sizeDelta;
            // Example: a scroll view of (400, 60) becomes (60, 400).
            rectTrans.sizeDelta = new Vector2(sizeDelta.y, sizeDelta.x);
        }

        private void FlipTabControlSize()
        {
            var trans = _tabControl.GetComponent<RectTransform>();
            trans.sizeDelta = new Vector2(trans.sizeDelta.y,trans.sizeDelta.x);
        }

        /// <summary>
        /// Sibling order decides where the scroll view appears when its parent lays out children in
        /// order: first for Top, last for Bottom.
        /// </summary>
        public void SetHorizontalPosition(HorizontalPosition position)
        {
            switch (position)
            {
                case HorizontalPosition.Top:
                    this._scrollView.transform.SetAsFirstSibling();
                    break;
                case HorizontalPosition.Bottom:
                    this._scrollView.transform.SetAsLastSibling();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("position", position, null);
            }
        }

        public void SetVerticalPosition(VerticalPosition position)
        {
            switch (position)
            {
                case VerticalPosition.Left:
                    this._scrollView.transform.SetAsFirstSibling();
                    break;
                case VerticalPosition.Right:
                    this._scrollView.transform.SetAsLastSibling();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("position", position, null);
            }
        }

        /// <summary>
        /// Public so one newly added option can be brought to the current orientation; it swaps the
        /// LayoutElement minimums and the sizeDelta, then sets which axis fits to preferred size.
        /// </summary>
        public void FlipOptionSize(GameObject option)
        {
            var layoutElement = option.GetComponent<LayoutElement>();
            var tempMinHeight = layoutElement.minHeight;
            layoutElement.minHeight = layoutElement.minWidth;
            layoutElement.minWidth = tempMinHeight;

            var rectTrans = option.GetComponent<RectTransform>();
            rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.y,rectTrans.sizeDelta.x);

            var contentSizeFitter = option.GetComponent<ContentSizeFitter>();
            // The fit axis follows the tab control's Direction at call time, not the direction
            // passed to SetDirection. For Horizontal the width fits the content and the height is
            // left to the layout.
            switch (this._tabControl.Direction)
            {
                case Direction.Horizontal:
                    contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                    contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
                    break;
                case Direction.Vertical:
                    contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                    contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void FlipAllOptionSize()
        {
            // Every direct child of the option root is flipped; deeper descendants are left alone.
            for (var i = 0; i < this._optionRoot.transform.childCount; i++)
            {
                var child = this._optionRoot.transform.GetChild(i);
                this.FlipOptionSize(child.gameObject);
            }
        }

        /// <summary>
        /// Stacks options top to bottom, scrolls vertically, and lets the root's height grow to its
        /// preferred size.
        /// </summary>
        private void ResetOptionRootVerticalLayout()
        {
            var horzontalLayout = this._optionRoot.GetComponent<HorizontalLayoutGroup>();
            if (horzontalLayout != null)
            {
                // DestroyImmediate removes the old group at once, before the other group is added
                // in this call; a deferred Destroy would leave it in place until the end of the
                // frame.
                GameObject.DestroyImmediate(horzontalLayout);
            }

            var vLayout = this._optionRoot.GetComponent<VerticalLayoutGroup>();
            if (vLayout == null)
            {
                vLayout = this._optionRoot.AddComponent<VerticalLayoutGroup>();
            }

            vLayout.childForceExpandWidth = true;
            vLayout.childForceExpandHeight = false;
            vLayout.childControlHeight = true;
            vLayout.childControlWidth = true;

            // The option root must already have a ContentSizeFitter; none is added here.
            var contentSizeFitter = this._optionRoot.GetComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            this._scrollView.horizontal = false;
            this._scrollView.vertical = true;
            var rectTransform = this._optionRoot.GetComponent<RectTransform>();
            // A pivot at the top centre makes a root that grows in height extend downward from its
            // top edge.
            rectTransform.pivot = new Vector2(.5f,1f);
        }

        /// <summary>
        /// Mirror of the vertical reset: options sit in a row, scrolling is horizontal, and the
        /// width grows to its preferred size.
        /// </summary>
        private void ResetOptionRootHorizontalLayout()
        {
            var vLayout = this._optionRoot.GetComponent<VerticalLayoutGroup>();
            if (vLayout != null)
            {
                GameObject.DestroyImmediate(vLayout);
            }

            var horzontalLayout = this._optionRoot.GetComponent<HorizontalLayoutGroup>();
            if (horzontalLayout == null)
            {
                horzontalLayout = this._optionRoot.AddComponent<HorizontalLayoutGroup>();
            }

            horzontalLayout.childForceExpandWidth = false;
            horzontalLayout.childForceExpandHeight = true;
            horzontalLayout.childControlWidth = true;
            horzontalLayout.childControlHeight = true;

            var contentSizeFitter = this._optionRoot.GetComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            this._scrollView.horizontal = true;
            this._scrollView.vertical = false;
            var rectTransform = this._optionRoot.GetComponent<RectTransform>();
            // A pivot at the left middle makes a root that grows in width extend rightward from
            // its left edge.
            rectTransform.pivot = new Vector2(0,.5f);
        }

        /// <summary>
        /// For Direction.Horizontal the tab control gets a VerticalLayoutGroup. Its children span
        /// the full width and keep their own heights, and the control's height fits its content.
        /// </summary>
        private void TabControlHorizontalLayoutGroup()
        {
            var horzontalLayout = this._tabControl.GetComponent<HorizontalLayoutGroup>();
            if (horzontalLayout != null)
            {
                GameObject.DestroyImmediate(horzontalLayout);
            }

            var vLayout = this._tabControl.GetComponent<VerticalLayoutGroup>();
            if (vLayout == null)
            {
                vLayout = this._tabControl.gameObject.AddComponent<VerticalLayoutGroup>();
            }

            vLayout.childForceExpandWidth = true;
            vLayout.childForceExpandHeight = false;
            vLayout.childControlWidth = true;
            vLayout.childControlHeight = false;

            var contentSizeFitter = this._tabControl.GetComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }

        /// <summary>
        /// For Direction.Vertical the tab control gets a HorizontalLayoutGroup. Its children span
        /// the full height and keep their own widths, and the control's width fits its content.
        /// </summary>
        private void TabControlVerticalLayoutGroup()
        {
            var vLayout = this._tabControl.GetComponent<VerticalLayoutGroup>();
            if (vLayout != null)
            {
                GameObject.DestroyImmediate(vLayout);
            }

            var horzontalLayout = this._tabControl.GetComponent<HorizontalLayoutGroup>();
            if (horzontalLayout == null)
            {
                horzontalLayout = this._tabControl.gameObject.AddComponent<HorizontalLayoutGroup>();
            }

            horzontalLayout.childForceExpandWidth = false;
            horzontalLayout.childForceExpandHeight = true;
            horzontalLayout.childControlWidth = false;
            horzontalLayout.childControlHeight = true;

            var contentSizeFitter = this._tabControl.GetComponent<ContentSizeFitter>();
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        }

        /// <summary>
        /// Anchors at (0,0) and (1,1) with zero offsets make the option root cover its parent
        /// exactly.
        /// </summary>
        private void ResetRecttransform()
        {
            var recttransform = this._optionRoot.GetComponent<RectTransform>();
            recttransform.anchorMax = Vector2.one;
            recttransform.anchorMin = Vector2.zero;
            recttransform.offsetMax=Vector2.zero;
            recttransform.offsetMin = Vector2.zero;
        }
    }
}
