/*
 * Stores the horizontal and vertical scroll flags for a ScrollContainerView, so they can be set
 * before a view exists and survive its release. While a view is bound, the view's values win:
 * getters refresh the cached fields from it and setters write through to it. SetUp pushes the
 * cached values into the new view, and UnSetUp pulls the final values back.
 */
using UnityEngine;
using System;

namespace ViewComponent
{
    public class ScrollContainerModel : ModelBase
    {
        private bool _bHorizontal = true;
        private bool _bVertical = true;
        public Action<Vector2> onContentSizeChanged;

        public bool BHorizontal
        {
            get
            {
                ScrollContainerView view = GetView<ScrollContainerView>();
                if (view != null)
                {
                    _bHorizontal = view.BHorizontal;
                }
                return _bHorizontal;
            }
            set
            {
                _bHorizontal = value;
                ScrollContainerView view = GetView<ScrollContainerView>();
                if (view != null)
                {
                    view.BHorizontal = _bHorizontal;
                }
            }
        }

        public bool BVertical
        {
            get
            {
                ScrollContainerView view = GetView<ScrollContainerView>();
                if (view != null)
                {
                    _bVertical = view.BVertical;
                }
                return _bVertical;
            }
            set
            {
                _bVertical = value;
                ScrollContainerView view = GetView<ScrollContainerView>();
                if (view != null)
                {
                    view.BVertical = _bVertical;
                }
            }
        }

        public override void SetUp(string viewID)
        {
            base.SetUp(viewID);

            // Assigning through the properties rather than the fields is what forwards the cached
            // flags to the just-bound view; for example, BHorizontal = false set before SetUp
            // reaches the view here.
            BHorizontal = _bHorizontal;
            BVertical = _bVertical;
        }

        public override void UnSetUp()
        {
            // Reading through the getters captures any change made on the view itself before the
            // binding is dropped.
            _bHorizontal = BHorizontal;
            _bVertical = BVertical;

            base.UnSetUp();
        }
    }
}
