/*
 * Represents a folder row in a tree view where the rows for a whole subtree sit in one flat
 * VLTreeViewGroup. Init walks the node's children depth-first and creates a VLTreeViewItem or
 * VLTreeViewFolder for each one, and every new row joins the same group right after its parent.
 * RefreshView instead re-attaches rows that already exist. The visible GameObject is rented from
 * the tree view's folder pool only while the parent group has a display and the row is expanded,
 * and it goes back to the pool on release, so all UI callbacks are rewired on each rent. Events
 * from the rented component are forwarded to the controller's delegates, tagged with this row or
 * its Id, and drag events drive the controller's drop marker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewFolder : VLTreeViewItemBase, IVLTreeViewMultiSelectItem, IVLTreeViewDisplayItem
    {
        /// <summary>
        /// Shared pool owned by the tree view; RentItem takes GameObjects from it and ReleaseItem
        /// hands them back.
        /// </summary>
        private VLGameObjectPool folderObjectPool;
        /// <summary>
        /// The controller's treeView and ObjectPool must already be set, because the folder pool is
        /// read here. Layout is created now so ParentGroup.AddItem can register it during Init.
        /// </summary>
        public VLTreeViewFolder(VLTreeViewController controller)
        {
            TreeViewController = controller;
            Layout = new VLTreeViewLayout();
            folderObjectPool = TreeViewController.treeView.ObjectPool.FolderPool;
        }

        /// <summary>
        /// The finalizer only drops the Layout reference; returning the pooled display is done by
        /// ReleaseItem.
        /// </summary>
        ~VLTreeViewFolder()
        {
            Layout = null;
        }

        /// <summary>
        /// ParentGroup must be assigned before this call, because the folder adds itself to that
        /// group first and so comes before all of its descendants in the group's item list.
        /// </summary>
        public override void Init(VLTreeViewNodeBase node)
        {
            Id = node.Id;
            ParentGroup.AddItem(this);
            // Each child row goes into the same group, and its Init recurses into its own
            // children, which gives a pre-order list: for folder F with children A (child A1) and
            // B, the group gains F, A, A1, B. Child nodes of any other node type get no row.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                VLTreeViewNodeBase tempNode = node.ChildNodes[i];
                if (tempNode is VLTreeViewDataNode)
                {
                    VLTreeViewItem item = new VLTreeViewItem(TreeViewController);
                    item.ParentGroup = ParentGroup;
                    item.Init(tempNode);
                    // This is set after the child's Init, so grandchildren take their flag from
                    // the child node and not from this one. Both the row and its Layout get the
                    // flag, so display and layout agree.
                    item.IsExpandShow = node.IsExpand;
                    item.Layout.IsExpandShow = node.IsExpand;
                }
                if (tempNode is VLTreeViewFolderNode)
                {
                    VLTreeViewFolder item = new VLTreeViewFolder(TreeViewController);
                    item.ParentGroup = ParentGroup;
                    item.Init(tempNode);
                    item.IsExpandShow = node.IsExpand;
                    item.Layout.IsExpandShow = node.IsExpand;
                }
            }
            CalculateRealSize();
        }

        /// <summary>
        /// Width is the configured folder width plus the indent from GetIdentOffset, and height is
        /// the folder height: FolderSize (200, 24) with an offset of 32 gives (232, 24).
        /// </summary>
        public override void CalculateRealSize()
        {
            Layout.RealSize = new Vector2(TreeViewController.treeView.FolderSize.x + GetIdentOffset(), TreeViewController.treeView.FolderSize.y);
        }

        /// <summary>
        /// Rebuilds group membership from the current data instead of creating rows. The display is
        /// released first, then the folder is added to ParentGroup, which only refits if it is
        /// already there. Each child's existing row is found by id in the tree view, moved into the
        /// same group and refreshed recursively, so every child id must already have a row.
        /// </summary>
        public override void RefreshView()
        {
            ReleaseItem();
            VLTreeViewNodeBase nodeData = TreeViewController.treeViewDataMgr.GetDataById(Id);
            ParentGroup.AddItem(this);
            for (int i = 0; i < nodeData.ChildNodes.Count; i++)
            {
                VLTreeViewNodeBase tempNode = nodeData.ChildNodes[i];
                VLTreeViewItemBase tempItem = TreeViewController.treeView.GetItemById(tempNode.Id);
                tempItem.ParentGroup = ParentGroup;
                tempItem.RefreshView();
            }
        }


        public override void ReleaseItem()
        {
            // Does nothing when no display is rented.
            if (UiDisplay)
            {
                if (treeViewComponent)
                {
                    // The component's data is cleared and the reference dropped before the object
                    // goes back to the pool, so the pooled object no longer holds this row's data
                    // when it is reused.
                    treeViewComponent.ClearData();
                    treeViewComponent = null;
                }
                folderObjectPool.Return(UiDisplay);
                UiDisplay = null;
                Layout.ReleaseContent();
            }
        }

        /// <summary>
        /// Returns early when a display is already rented or the parent group has none, because the
        /// row's object is parented under the group's content transform.
        /// </summary>
        public override void RentItem()
        {
            if (UiDisplay)
            {
                return;
            }
            if (ParentGroup == null || ParentGroup.UiDisplay == false)
            {
                return;
            }
            VLTreeViewGroupComponet parentComponent = ParentGroup.UiDisplay.GetComponent<VLTreeViewGroupComponet>();
            UiDisplay = folderObjectPool.Rent(parentComponent.content);

            treeViewComponent = UiDisplay.GetComponent<VLTreeViewFolderComponet>();
            // If the rented prefab has no folder component, the error is logged and the method
            // stops before wiring callbacks, calling UpdateDisplay or binding the layout.
            if (!treeViewComponent)
            {
                Debug.LogError(string.Format("VLTreeViewFolder.RentItem: get tree view component failed"));
                return;
            }
            // Callbacks are reassigned on every rent, since the pooled object may have been bound
            // to another row.
            treeViewComponent.OnTargetItem = OnHandlerTargetItem;
            treeViewComponent.OnDragOnItem = OnHandlerDragOnItem;

            treeViewComponent.OnMultiSelect = OnHanlderMultiSelect;
            treeViewComponent.OnSingleSelect = OnHandlerSelect;
            treeViewComponent.OnUnSelect = OnHanlderUnSelect;

            treeViewComponent.OnDoubleClick = OnDoubleClick;
            treeViewComponent.OnRightButtonClick = OnRightButtonClick;
            treeViewComponent.OnRightButtonUpClick = OnRightButtonUpClick;
            treeViewComponent.OnLeftButtonClick = OnLeftButtonClick;
            treeViewComponent.OnPointerDragExit = OnPointerDragExit;
            treeViewComponent.OnPointerEnter = OnPointerEnter;

            treeViewComponent.OnBeginDragging = OnBeginDragging;
            treeViewComponent.OnStopDragging = OnStopDragging;
            treeViewComponent.OnBeginDrag = OnBeginDrag;

            treeViewComponent.OnExpandStateChanged = OnExpandStateChanged;

            TreeViewComponent.OnRenameClick = OnRenameClick;
            treeViewComponent.OnNameChanged = OnNameChanged;

            treeViewComponent.OnShowHideStateChanged = OnShowHideStateChanged;
            treeViewComponent.OnLockStateChanged = OnLockStateChanged;

            // The display is refreshed before Layout binds the RectTransform, and OnRentItem
            // listeners run last, so they see a fully wired row.
            UpdateDisplay();

            Layout.SetContent(UiDisplay.transform as RectTransform);
            if (OnRentItem != null)
            {
                OnRentItem(this);
            }
        }

        /// <summary>
        /// Selection handlers pass this row itself, so the controller can track it as an
        /// IVLTreeViewMultiSelectItem; they do nothing without a controller or a subscriber.
        /// </summary>
        protected void OnHandlerSelect()
        {
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnSingleSelectItem != null)
            {
                TreeViewController.OnSingleSelectItem.Invoke(this);
            }
        }

        protected void OnHanlderMultiSelect(bool isDrag)
        {
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnMultiSelectItem != null)
            {
                TreeViewController.OnMultiSelectItem(this, isDrag);
            }
        }

        protected void OnHanlderUnSelect()
        {
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnUnSelectItem != null)
            {
                TreeViewController.OnUnSelectItem.Invoke(this);
            }
        }

        protected void OnHandlerTargetItem(VLTreeViewUIHandlerEventData data)
        {
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnTargetItem != null)
            {
                TreeViewController.OnTargetItem.Invoke(this, data);
            }
        }

        protected void OnHandlerDragOnItem(VLTreeViewUIHandlerEventData data)
        {
            // The drop marker is placed against this row's RectTransform, with an offset that
            // GetDropMarkerOffset derives from the event data.
            TreeViewController.ShowDropMarker(UiDisplay.GetComponent<RectTransform>(), data, GetDropMarkerOffset(data));
        }

        /// <summary>
        /// Id-based handlers ignore a row whose Id is empty, then forward only the Id, plus any
        /// flag or name, to the matching controller delegate when one is subscribed.
        /// </summary>
        protected void OnDoubleClick()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnDoubleClickItem != null)
            {
                TreeViewController.OnDoubleClickItem(Id);
            }
        }

        protected void OnRightButtonUpClick()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnRightUpClickItem != null)
            {
                TreeViewController.OnRightUpClickItem(Id);
            }
        }

        protected void OnRightButtonClick()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnRightClickItem != null)
            {
                TreeViewController.OnRightClickItem(Id);
            }
        }

        protected void OnLeftButtonClick()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnLeftClickItem != null)
            {
                TreeViewController.OnLeftClickItem(Id);
            }
        }

        protected void OnPointerEnter()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnPointerEnterItem != null)
            {
                TreeViewController.OnPointerEnterItem(Id);
            }
        }

        /// <summary>
        /// Leaving the row during a drag hides the marker without deactivating it; OnStopDragging
        /// does both.
        /// </summary>
        protected void OnPointerDragExit()
        {
            TreeViewController.HideDropMarker();
        }

        /// <summary>
        /// The marker is activated for the length of the drag and only deactivated again in
        /// OnStopDragging.
        /// </summary>
        protected void OnBeginDragging()
        {
            TreeViewController.ActiveDropMarker(true);
        }
        protected void OnStopDragging()
        {
            TreeViewController.ActiveDropMarker(false);
            TreeViewController.HideDropMarker();
        }
        protected void OnBeginDrag(VLTreeViewDragDataContainer item)
        {
            TreeViewController.OnItemBeginDrag(item);
        }

        protected void OnExpandStateChanged(bool isExpand)
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnExpandChange != null)
            {
                TreeViewController.OnExpandChange(Id, isExpand);
            }
        }

        protected void OnRenameClick()
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnRenameClick != null)
            {
                TreeViewController.OnRenameClick(Id);
            }
        }

        /// <summary>
        /// The new name is passed to OnRenameFinish; this row does not store it.
        /// </summary>
        protected void OnNameChanged(string name)
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnRenameFinish != null)
            {
                TreeViewController.OnRenameFinish(Id, name);
            }
        }

        /// <summary>
        /// isHide is passed unchanged to OnClickShowState.
        /// </summary>
        protected void OnShowHideStateChanged(bool isHide)
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnClickShowState != null)
            {
                TreeViewController.OnClickShowState(Id, isHide);
            }
        }

        protected void OnLockStateChanged(bool isLock)
        {
            if (Id == "")
            {
                return;
            }
            if (TreeViewController == null)
            {
                return;
            }
            if (TreeViewController.OnClickLockState != null)
            {
                TreeViewController.OnClickLockState(Id, isLock);
            }
        }

        /// <summary>
        /// The state is stored even when no display is rented, so GetState still reports it; the
        /// component only receives it while rented.
        /// </summary>
        public void SetState(VLTreeViewSelectState state)
        {
            selectState = state;
            if (treeViewComponent)
            {
                treeViewComponent.SetSelectState(selectState);
            }
        }

        public VLTreeViewSelectState GetState()
        {
            return selectState;
        }

        /// <summary>
        /// Selection code identifies the row by its Id string.
        /// </summary>
        public object GetItemInfo()
        {
            return this.Id;
        }

        /// <summary>
        /// Like SetState, this keeps showState on the row and pushes it to the component only while
        /// one is rented.
        /// </summary>
        public override void SwitchDisplayState(VLTreeViewItemShowState state)
        {
            showState = state;
            if (treeViewComponent != null)
            {
               treeViewComponent.SwitchDisplayState(showState);
            }
        }

        /// <summary>
        /// Rows report level TWO and groups report ONE, which places rows one level below their
        /// group.
        /// </summary>
        public VLTreeViewDisplayLevel GetDisplayLevel()
        {
            return VLTreeViewDisplayLevel.TWO;
        }


        /// <summary>
        /// Hiding returns the display to the pool.
        /// </summary>
        public void HideDisplay()
        {
            ReleaseItem();
        }

        /// <summary>
        /// Showing rents only when IsExpandShow is true, so collapsed rows hold no GameObject.
        /// </summary>
        public void ShowDisplay()
        {
            if (IsExpandShow)
            {
                RentItem();
            }
        }


        /// <summary>
        /// Layout.Position is relative to the group, so the group's position is added: a group at
        /// (0, -100) and a row at (10, -30) give (10, -130). Returns null until both a Layout and a
        /// ParentGroup exist.
        /// </summary>
        public VLTreeViewDisplayData GetDisplayData()
        {
            if (Layout == null || ParentGroup == null)
            {
                return null;
            }
            return new VLTreeViewDisplayData(ParentGroup.Layout.Position + Layout.Position, Layout.RectSize);
        }


        public bool IsShowDisplay()
        {
            if (UiDisplay)
            {
                return true;
            }
            return false;
        }

    }
}
