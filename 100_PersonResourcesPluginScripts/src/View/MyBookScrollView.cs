using System;
using System.Collections.Generic;
using FancyScrollView;
using PersonResourcesPlugin.Scripts.Common;

namespace PersonResourcesPlugin.Scripts.View
{
    /// <summary>
    /// What the shelf's cells share: the index of the selected (centred) book and what a press on another cell does.
    /// </summary>
    public class MyBookScrollViewContext
    {
        public int SelectedIndex = -1;
        public Action<MyBookItem> OnPressedCell;
    }

    /// <summary>
    /// The book shelf: MyBookItem cells over a ScrollPositionController. The selected book is centred; selecting
    /// another (a press on it, previous/next) scrolls to it and selects it on arrival.
    /// </summary>
    public class MyBookScrollView : FancyScrollView<BookItemInfo, MyBookScrollViewContext>
    {
        public ScrollPositionController scrollPositionController;

        private const float SCROLL_DURATION = 0.35f;
        private Action<int> onSelectedIndexChanged;
        private ScrollPositionController boundController;

        private void Awake()
        {
            SetContext(new MyBookScrollViewContext { OnPressedCell = OnPressedCell });
        }

        private void Start()
        {
            BindController();
        }

        /// <summary>Shows the books; the selection stays where it is.</summary>
        public void UpdateData(List<BookItemInfo> data)
        {
            BindController();
            cellData = data ?? new List<BookItemInfo>();
            if (scrollPositionController)
            {
                scrollPositionController.SetDataCount(cellData.Count);
            }
            UpdateContents();
        }

        /// <summary>Redraws the cells with the current books.</summary>
        public void UpdateContent()
        {
            UpdateContents();
        }

        /// <summary>Selects a book: centres it and reports the index.</summary>
        public void UpdateSelection(int index)
        {
            if (index < 0 || index >= cellData.Count)
            {
                return;
            }
            BindController();
            if (scrollPositionController)
            {
                // The book is selected when the scroll arrives at it (OnItemSelected).
                scrollPositionController.ScrollTo(index, SCROLL_DURATION);
                return;
            }
            UpdatePosition(index);
            Select(index);
        }

        public void OnSelectedIndexChanged(Action<int> callback)
        {
            onSelectedIndexChanged = callback;
        }

        public void SelectPrevCell()
        {
            UpdateSelection(context.SelectedIndex - 1);
        }

        public void SelectNextCell()
        {
            UpdateSelection(context.SelectedIndex + 1);
        }

        private void OnPressedCell(MyBookItem cell)
        {
            UpdateSelection(cell.DataIndex);
        }

        private void Select(int index)
        {
            if (context.SelectedIndex == index)
            {
                return;
            }
            context.SelectedIndex = index;
            UpdateContents();
            if (onSelectedIndexChanged != null)
            {
                onSelectedIndexChanged(index);
            }
        }

        private void BindController()
        {
            if (scrollPositionController && boundController != scrollPositionController)
            {
                boundController = scrollPositionController;
                scrollPositionController.OnUpdatePosition(UpdatePosition);
                scrollPositionController.OnItemSelected(Select);
            }
        }
    }
}
