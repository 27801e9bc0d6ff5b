/*
 * A MonoBehaviour that drives a tab control's previous and next buttons and lays them out. In
 * Awake it finds its parent ScrollRect and TabControl and two child buttons. Each click changes
 * TabControl.CurrentSelectedIndex by one, scrolls the ScrollRect by TabControl.Step, and toggles
 * the buttons' interactable state. UpdateLayout must be called after Direction changes. It swaps
 * the object's size and replaces its layout group and anchoring to match the new direction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// the control of navigate previous and next, but also mean layout reset
    /// </summary>
    class NavigationBehavior : MonoBehaviour
    {
        /// <summary>
        /// UpdateLayout compares Direction against this field, so width and height are swapped only
        /// when the direction actually changes. It starts as Horizontal.
        /// </summary>
        private Direction _previousDirection = Direction.Horizontal;

        /// <summary>
        /// Awake looks this up among the parents, and TabControlCreator also assigns it directly.
        /// </summary>
        public TabControl TabControl;

        Button _previousBtn;
        Button _nextBtn;
        ScrollRect _scrollRect;

        private void Awake()
        {
            // Requires a ScrollRect and a TabControl among the ancestors, and children named
            // PreviousBtn and NextBtn.
            _scrollRect = gameObject.GetComponentInParent<ScrollRect>();
            TabControl = gameObject.GetComponentInParent<TabControl>();
            _previousBtn = transform.Find("PreviousBtn").GetComponent<Button>();
            // At index 0 a click disables this button instead of moving. For example, from index 1
            // one click moves to 0 and the button stays enabled, and a second click disables it.
            _previousBtn.onClick.AddListener(() =>
            {

                if (TabControl.CurrentSelectedIndex > 0)
                {
                    _nextBtn.interactable = true;

                    TabControl.CurrentSelectedIndex--;
                    // Moves the scroll view back by one tab's Step along the current direction.
                    ScrollBy(-TabControl.Step);
                }
                else
                {
                    _previousBtn.interactable = false;

                }
            });
            _nextBtn = transform.Find("NextBtn").GetComponent<Button>();
            // Mirrors the previous button. With TabPageCount 3, clicks move from 0 to 1 to 2, and
            // a further click at 2 disables the next button.
            _nextBtn.onClick.AddListener(() =>
            {

                if (TabControl.CurrentSelectedIndex < TabControl.TabPageCount - 1)
                {
                    _previousBtn.interactable = true;

                    TabControl.CurrentSelectedIndex++;
                    ScrollBy(TabControl.Step);
                }
                else
                {
                    _nextBtn.interactable = false;
                }
            });
         
            // Sets the initial button state. At index 0 previous is disabled; at the last index
            // next is disabled. With TabPageCount 1, the first branch wins and next stays enabled.
            if (TabControl.CurrentSelectedIndex == 0)
            {
                _previousBtn.interactable = false;
                _nextBtn.interactable = true;
            }
            else if(TabControl.CurrentSelectedIndex == TabControl.TabPageCount-1)
            {
                _previousBtn.interactable = true;
                _nextBtn.interactable = false;
            }
        }

        /// <summary>
        /// A positive delta moves forward. verticalNormalizedPosition runs from 1 at the top down
        /// to 0, so vertical scrolling subtracts delta. Horizontal scrolling adds delta to the
        /// scrollbar, which must be assigned on the ScrollRect.
        /// </summary>
        private void ScrollBy(float delta)
        {
            if (TabControl.Direction == Direction.Vertical)
            {
                _scrollRect.verticalNormalizedPosition -= delta;
            }
            else
            {
                _scrollRect.horizontalScrollbar.value += delta;
            }
        }

        /// <summary>
        /// Changing direction swaps width and height, for example 200×30 becomes 30×200. The layout
        /// group and anchors are then rebuilt for the current direction.
        /// </summary>
        public void UpdateLayout()
        {

            if (!_previousDirection.Equals(TabControl.Direction))
            {
                _previousDirection = TabControl.Direction;
                var rect = gameObject.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(rect.sizeDelta.y, rect.sizeDelta.x);
            }


            switch (TabControl.Direction)
            {
                case Direction.Horizontal:
                    HorizontalLayout();
                    break;
                case Direction.Vertical:
                    VerticalLayout();
                    break;
                default:
                    // Reached only for a Direction value other than the two handled.
                    throw new ArgumentOutOfRangeException();
            }


        }

        /// <summary>
        /// DestroyImmediate removes the old group now. Destroy would defer removal to the end of
        /// the frame, leaving both groups present while the new one is configured.
        /// </summary>
        private void HorizontalLayout()
        {
            var verticalLayoutGroup = gameObject.GetComponent<VerticalLayoutGroup>();
            if (verticalLayoutGroup != null)
            {
                DestroyImmediate(verticalLayoutGroup);
            }
            var horizontalLayoutGroup = gameObject.GetComponent<HorizontalLayoutGroup>();

            if (horizontalLayoutGroup == null)
            {
                horizontalLayoutGroup = gameObject.AddComponent<HorizontalLayoutGroup>();

            }

            horizontalLayoutGroup.childControlHeight = true;
            horizontalLayoutGroup.childControlWidth = true;
            horizontalLayoutGroup.childForceExpandHeight = true;
            horizontalLayoutGroup.childForceExpandWidth = true;
            // Children fill the row evenly, with 3 units between buttons.
            horizontalLayoutGroup.spacing = 3f;


            var rect = gameObject.GetComponent<RectTransform>();
            // Anchor and pivot sit at the parent's right edge, vertically centred, with zero
            // offset, so the buttons hug the right side.
            rect.anchorMax = new Vector2(1f, 0.5f);
            rect.anchorMin = new Vector2(1f, 0.5f);
            rect.pivot = new Vector2(1f, 0.5f);
            rect.anchoredPosition3D = Vector3.zero;
        }

        /// <summary>
        /// The vertical counterpart of HorizontalLayout.
        /// </summary>
        private void VerticalLayout()
        {
            var horizontalLayoutGroup = gameObject.GetComponent<HorizontalLayoutGroup>();
            if (horizontalLayoutGroup != null)
            {
                DestroyImmediate(horizontalLayoutGroup);
            }
            var verticalLayoutGroup = gameObject.GetComponent<VerticalLayoutGroup>();

            if (verticalLayoutGroup == null)
            {
                verticalLayoutGroup = gameObject.AddComponent<VerticalLayoutGroup>();

            }

            verticalLayoutGroup.childControlHeight = true;
            verticalLayoutGroup.childControlWidth = true;
            verticalLayoutGroup.childForceExpandHeight = true;
            verticalLayoutGroup.childForceExpandWidth = true;
            verticalLayoutGroup.spacing = 3f;

            var rect = gameObject.GetComponent<RectTransform>();
            // Anchors at the bottom centre of the parent, so the buttons stack upward from the
            // bottom edge.
            rect.anchorMax = new Vector2(0.5f, 0f);
            rect.anchorMin = new Vector2(0.5f, 0f);
            rect.pivot = new Vector2(0.5f, 0f);
            rect.anchoredPosition3D = Vector3.zero;
        }



    }
}
