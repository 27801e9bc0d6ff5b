/*
 * Represents a plain tree row in a VLTreeViewGroup, built and refreshed the same way as folder
 * rows. Init adds the row and then, recursively, a VLTreeViewItem for every child node, so the
 * group's list is in pre-order, and RefreshView re-attaches rows that already exist. Its
 * GameObject comes from the tree view's item pool while the parent group is displayed and the row
 * is expanded, and every UI callback is rewired on each rent. Unlike folder rows, it keeps a
 * sprite cache taken from the node's icon and applies it to the display, and it reports pointer
 * enter, pointer exit and release to the controller's focus panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewItem : VLTreeViewItemBase, IVLTreeViewMultiSelectItem, IVLTreeViewDisplayItem
    {
        /// <summary>
        /// Item pool from the tree view, used by RentItem and ReleaseItem.
        /// </summary>
        private VLGameObjectPool itemObjectPool;


        /// <summary>
        /// Needs controller.treeView.ObjectPool to be set. Layout is created before Init so AddItem
        /// can register it.
        /// </summary>
        public VLTreeViewItem(VLTreeViewController controller)
        {
            TreeViewController = controller;
            Layout = new VLTreeViewLayout();
            itemObjectPool = TreeViewController.treeView.ObjectPool.ItemPool;
        }

        ~VLTreeViewItem()
        {
            Layout = null;
        }

        /// <summary>
        /// ParentGroup must be set first, because the row joins the group before its descendants.
        /// Every child node becomes a VLTreeViewItem whatever its node type.
        /// </summary>
        public override void Init(VLTreeViewNodeBase node)
        {
            Id = node.Id;
            ParentGroup.AddItem(this);
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                VLTreeViewNodeBase tempNode = node.ChildNodes[i];
                VLTreeViewItem item = new VLTreeViewItem(TreeViewController);
                item.ParentGroup = ParentGroup;
                item.Init(tempNode);
                // This is set after the child's Init, so grandchildren take their flag from the
                // child node rather than this one. Row and Layout both get it.
                item.IsExpandShow = node.IsExpand;
                item.Layout.IsExpandShow = node.IsExpand;
            }
            CalculateRealSize();
        }


        /// <summary>
        /// Width is the item width plus the indent: ItemSize (180, 20) with an indent offset of 16
        /// gives (196, 20).
        /// </summary>
        public override void CalculateRealSize()
        {
            Layout.RealSize = new Vector2(TreeViewController.treeView.ItemSize.x + GetIdentOffset(), TreeViewController.treeView.ItemSize.y);
        }


        /// <summary>
        /// Releases the display and adds this row to ParentGroup, which only refits if it is
        /// already there. Then each child's existing row is fetched from the tree view, cast to
        /// VLTreeViewItem, moved into the same group and refreshed recursively.
        /// </summary>
        public override void RefreshView()
        {
            ReleaseItem();
            VLTreeViewNodeBase nodeData = TreeViewController.treeViewDataMgr.GetDataById(Id);
            ParentGroup.AddItem(this);
            for (int i = 0; i < nodeData.ChildNodes.Count; i++)
            {
                VLTreeViewNodeBase tempNode = nodeData.ChildNodes[i];
                VLTreeViewItem tempItem = TreeViewController.treeView.GetItemById(tempNode.Id) as VLTreeViewItem;
                tempItem.ParentGroup = ParentGroup;
                tempItem.RefreshView();
            }
        }

        public override void RentItem()
        {
            if (UiDisplay)
            {
                return;
            }
            // A row can only be shown inside a displayed group, because its object is parented
            // under the group's content.
            if (ParentGroup == null || ParentGroup.UiDisplay == false)
            {
                return;
            }
            VLTreeViewGroupComponet parentComponent = ParentGroup.UiDisplay.GetComponent<VLTreeViewGroupComponet>();
            UiDisplay = itemObjectPool.Rent(parentComponent.content);

            treeViewComponent = UiDisplay.GetComponent<VLTreeViewItemComponet>();
            // If the prefab has no item component, the error is logged and wiring, UpdateDisplay
            // and layout binding are skipped.
            if (!treeViewComponent)
            {
                Debug.LogError(string.Format("VLTreeViewItem.RentItem: get tree view component failed"));
                return;
            }
            // Reassigned on every rent, since the pooled object may still be bound to another row.
            treeViewComponent.OnTargetItem = OnHandlerTargetItem;
            treeViewComponent.OnDragOnItem = OnHandlerDragOnItem;

            treeViewComponent.OnMultiSelect = OnHanlderMultiSelect;
            treeViewComponent.OnSingleSelect = OnHandlerSelect;
            treeViewComponent.OnUnSelect = OnHanlderUnSelect;

            treeViewComponent.OnDoubleClick = OnDoubleClick;
            treeViewComponent.OnRightButtonClick = OnRightButtonClick;
            treeViewComponent.OnRightButtonUpClick = OnRightButtonUpClick;
            treeViewComponent.OnLeftButtonClick = OnLeftButtonClick;
            treeViewComponent.OnPointerEnter = OnPointerEnter;
            treeViewComponent.OnPointerExit = OnPointerExit;
            treeViewComponent.OnPointerDragExit = OnPointerDargExit;

            treeViewComponent.OnBeginDragging = OnBeginDragging;
            treeViewComponent.OnStopDragging = OnStopDragging;
            treeViewComponent.OnPointerStay = OnPointerStay;
            treeViewComponent.OnBeginDrag = OnBeginDrag;

            treeViewComponent.OnExpandStateChanged = OnExpandStateChanged;

            TreeViewComponent.OnRenameClick = OnRenameClick;
            treeViewComponent.OnNameChanged = OnNameChanged;

            treeViewComponent.OnShowHideStateChanged = OnShowHideStateChanged;
            treeViewComponent.OnLockStateChanged = OnLockStateChanged;
            
            // UpdateDisplay runs before layout binding so the rented object shows the cached icon;
            // OnRentItem listeners run last.
            UpdateDisplay();

            Layout.SetContent(UiDisplay.transform as RectTransform);
            if (OnRentItem != null)
            {
                OnRentItem(this);
            }
        }

        /// <summary>
        /// The node's current sprite is recorded as the cache, and any cached icon is applied to
        /// the display, so a freshly rented display always shows it.
        /// </summary>
        public override void UpdateDisplay()
        {
            base.UpdateDisplay();
            // Called for its side effect of recording the node's sprite; a true result always
            // leaves spriteCache non-null, so the check below covers it.
            HasSpriteCache();
            if (spriteCache != null)
            {
                ApplySpriteCache2View();
            }
        }

        /// <summary>
        /// Returns true only when the node exists, has an icon, and that icon differs from the
        /// cache; in that case the cache is updated. An icon equal to the cache returns false and
        /// changes nothing.
        /// </summary>
        public override bool HasSpriteCache()
        {
            VLTreeViewNodeBase node = TreeViewController.treeViewDataMgr.GetDataById(Id);
            if(node == null)
            {
                return false;
            }
            if(node.SpriteIcon == null)
            {
                return false;
            }
            if(spriteCache == node.SpriteIcon)
            {
                return false;
            }
            spriteCache = node.SpriteIcon;
            return true;
        }

        /// <summary>
        /// The base stores the sprite, and it is then pushed straight to the display if one is
        /// rented.
        /// </summary>
        public override void SetSpriteCache(Sprite sprite)
        {
            base.SetSpriteCache(sprite);
            ApplySpriteCache2View();
        }

        /// <summary>
        /// The component is cleared before its object returns to the pool.
        /// </summary>
        public override void ReleaseItem()
        {
            if (UiDisplay)
            {
                if(treeViewComponent)
                {
                    treeViewComponent.ClearData();
                    treeViewComponent = null;
                }
                itemObjectPool.Return(UiDisplay);
                UiDisplay = null;
                Layout.ReleaseContent();
            }
            // The focus panel is released for this Id even when no display was rented.
            TreeViewController.FocusPanelRelease(Id);
        }

        /// <summary>
        /// Nothing happens without a component; a null cache puts back the default icon.
        /// </summary>
        private void ApplySpriteCache2View()
        {
            if(treeViewComponent == null)
            {
                return;
            }
            if(spriteCache != null)
            {
                treeViewComponent.SetIcon(spriteCache);
            }
            else
            {
                treeViewComponent.SetDefaultIcon();
            }
        }

        /// <summary>
        /// Stored even while not rented; the component only receives it while rented, and GetState
        /// reads the stored value.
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
        /// Level TWO places rows below their level ONE group.
        /// </summary>
        public VLTreeViewDisplayLevel GetDisplayLevel()
        {
            return VLTreeViewDisplayLevel.TWO;
        }

        /// <summary>
        /// Rows with IsExpandShow false never rent a display.
        /// </summary>
        public void ShowDisplay()
        {
            if (IsExpandShow)
            {
                RentItem();
            }
        }

        public void HideDisplay()
        {
            ReleaseItem();
        }


        /// <summary>
        /// The row's layout position is relative to its group, so the two are added: a group at (0,
        /// -200) and a row at (8, -40) give (8, -240). Returns null until both a Layout and a
        /// ParentGroup exist.
        /// </summary>
        public VLTreeViewDisplayData GetDisplayData()
        {
            if(Layout == null || ParentGroup == null)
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


        #region handler one methods

        /// <summary>
        /// Selection handlers pass the row itself to the controller and do nothing without a
        /// controller or a subscriber.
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
            if ( TreeViewController == null)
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
                TreeViewController.OnUnSelectItem(this);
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
                TreeViewController.OnTargetItem(this, data);
            }
        }

        protected void OnHandlerDragOnItem(VLTreeViewUIHandlerEventData data)
        {
            // The drop marker is placed against this row's RectTransform, with an offset from
            // GetDropMarkerOffset.
            TreeViewController.ShowDropMarker(UiDisplay.GetComponent<RectTransform>(), data, GetDropMarkerOffset(data));
        }

        /// <summary>
        /// Id-based handlers ignore an empty Id, then forward the Id, plus any flag or name, to the
        /// matching controller delegate when one is subscribed.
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
            // The focus panel is told about the hover, with this row's RectTransform, before the
            // Id and controller checks, so it is notified even for an empty Id.
            if (UiDisplay)
            {
                TreeViewController.FocusPanelEnter(Id, UiDisplay.GetComponent<RectTransform>());
            }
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
        /// Pairs with FocusPanelEnter; ReleaseItem also releases the panel for this Id.
        /// </summary>
        protected void OnPointerExit()
        {
            TreeViewController.FocusPanelExit(Id);
        }

        /// <summary>
        /// Leaving the row during a drag only hides the marker; it stays active until
        /// OnStopDragging.
        /// </summary>
        protected void OnPointerDargExit()
        {
            TreeViewController.HideDropMarker();
        }

        protected void OnBeginDragging()
        {
            TreeViewController.ActiveDropMarker(true);
        }
        /// <summary>
        /// Ending a drag both deactivates and hides the marker.
        /// </summary>
        protected void OnStopDragging()
        {
            TreeViewController.ActiveDropMarker(false);
            TreeViewController.HideDropMarker();
        }
        protected void OnPointerStay()
        {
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

        /// <summary>
        /// isLock is passed unchanged to OnClickLockState.
        /// </summary>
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
        #endregion
    }
}
