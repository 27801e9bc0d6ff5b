/*
 * Base for a tree view row bound to a data node by Id. It looks the node up through the
 * controller's data manager and pushes indent, data, selection and display state to its component.
 * When shown it attaches its UI object to a layout slot, and when hidden it detaches it.
 * Subclasses supply Init and RefreshView and may override RentItem and ReleaseItem, which SetShow
 * and ClearView call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
    public abstract class VLTreeViewItemBase
    {
        public Action<VLTreeViewItemBase> OnRentItem;
        protected Sprite spriteCache;

        public VLTreeViewLayout Layout;

        protected VLTreeViewBaseComponet treeViewComponent;

        public GameObject UiDisplay;

        protected VLTreeViewController TreeViewController { get; set; }

        public string Id { get; set; }

        public VLTreeViewGroup ParentGroup { get; set; }

        public VLTreeViewBaseComponet TreeViewComponent { get { return treeViewComponent; } }

        /// <summary>
        /// Does nothing until a component and an Id are set and the Id resolves to a node. The
        /// controller's CurrentShowState is applied after the item's own showState, so the
        /// component ends with the controller's value.
        /// </summary>
        public virtual void UpdateDisplay()
        {
            if (treeViewComponent == null) return;
            if (string.IsNullOrEmpty(Id)) return;

            VLTreeViewNodeBase node = TreeViewController.treeViewDataMgr.GetDataById(Id);
            if (node == null) return;

            treeViewComponent.SetIndentOffset(GetIdentOffset());
            treeViewComponent.UpdateData(node);
            treeViewComponent.SwitchDisplayState(showState);
            treeViewComponent.SetSelectState(selectState);
            treeViewComponent.SwitchDisplayState(TreeViewController.treeView.CurrentShowState);
            ParentGroup.SetExpand(Id, node.IsExpand);
            TreeViewController.treeView.ResizeGroups();
        }

        protected virtual float GetIdentOffset()
        {

            VLTreeViewNodeBase node = TreeViewController.treeViewDataMgr.GetDataById(Id);
            // Indent is IndentOffset times depth; for example, an offset of 20 at depth 2 gives
            // 40.
            return TreeViewController.treeView.IndentOffset * GetNodeDepth(node);
        }

        protected virtual float GetDropMarkerOffset(VLTreeViewUIHandlerEventData data)
        {

            VLTreeViewNodeBase node = TreeViewController.treeViewDataMgr.GetDataById(Id);
            int depth = GetNodeDepth(node);

            // Over the top part of a parent's first child, the marker is drawn one level
            // shallower; for example, depth 2 with offset 20 gives 20 instead of 40.
            if (node.ParentNode != null && node.Index == 0 && data.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Top)
            {
                depth--;
            }

            return TreeViewController.treeView.IndentOffset * depth;
        }

        public virtual void CalculateRealSize()
        {
        }

        public bool IsRoot()
        {
            if (ParentGroup.RootId == Id) return true;
            return false;
        }

        /// <summary>
        /// Counts ancestors by walking ParentNode, so a root node and a null node both give 0.
        /// </summary>
        protected virtual int GetNodeDepth(VLTreeViewNodeBase node)
        {
            if (node == null)
            {
                return 0;
            }

            int depth = 0;
            VLTreeViewNodeBase pNode = node.ParentNode;

            while (pNode != null)
            {
                pNode = pNode.ParentNode;
                depth += 1;
            }


            return depth;
        }

        public virtual void ClearView()
        {
            // ReleaseItem runs first, while the controller, layout and group are still set.
            ReleaseItem();

            TreeViewController = null;

            if (Layout != null)
                Layout.ReleaseContent();
            Layout = null;

            ParentGroup = null;
            Id = "";

            treeViewComponent = null;
        }

        public virtual void RentItem() { }

        public virtual void ReleaseItem() { }

        public virtual void SwitchDisplayState(VLTreeViewItemShowState state)
        {
            showState = state;
            if (treeViewComponent != null)
            {
                treeViewComponent.SwitchDisplayState(showState);
            }
        }

        public virtual VLTreeViewNodeBase GetNodeBase()
        {
            return TreeViewController.treeViewDataMgr.GetDataById(Id);
        }

        /// <summary>
        /// Expects Layout to be set. Showing rents the item and puts UiDisplay into the layout only
        /// if the slot is empty; hiding releases the item and empties the slot.
        /// </summary>
        public virtual void SetShow(bool isShow)
        {
            IsExpandShow = isShow;
            Layout.IsExpandShow = IsExpandShow;

            if (IsExpandShow)
            {
                RentItem();
                if (UiDisplay && !Layout.IsHasContent())
                {
                    Layout.SetContent(UiDisplay.transform as RectTransform);
                }
            }
            else
            {
                ReleaseItem();

                if (Layout.IsHasContent())
                {
                    Layout.ReleaseContent();
                }
            }
        }

        public bool IsExpandShow = true;

        public virtual void StartNodeRename()
        {
            treeViewComponent.ShowRenameInput();
        }

        public abstract void Init(VLTreeViewNodeBase node);

        /// <summary>
        /// Items start unselected and in the MULTI display state.
        /// </summary>
        protected VLTreeViewSelectState selectState = VLTreeViewSelectState.NOSELECT;

        protected VLTreeViewItemShowState showState = VLTreeViewItemShowState.MULTI;

        public virtual bool HasSpriteCache()
        {
            return true;
        }

        public virtual void SetSpriteCache(Sprite sprite)
        {
            this.spriteCache = sprite;
        }

        public abstract void RefreshView();

    }
}
