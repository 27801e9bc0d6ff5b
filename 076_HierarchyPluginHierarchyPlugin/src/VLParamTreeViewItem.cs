/*
 * A parameter tree row. Init adds the item to its parent group and then recursively builds one
 * VLParamTreeViewItem per child node in the same group, so a parent is added ahead of its
 * descendants. RentItem takes a pooled UI object under the group's content only once the group has
 * a UI object, hooks the component's events to this item's handlers, and then raises OnRentItem. A
 * change to the group checkbox is passed to the controller's OnGroupCheckChange together with this
 * item's Id.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLParamTreeViewItem : VLTreeViewItem
    {
        public VLParamTreeViewItem(VLTreeViewController controller) : base(controller)
        {
        }

        public override void Init(VLTreeViewNodeBase node)
        {
            Id = node.Id;
            ParentGroup.AddItem(this, -1);
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                VLTreeViewNodeBase child = node.ChildNodes[i];
                VLParamTreeViewItem childItem = new VLParamTreeViewItem(TreeViewController);
                childItem.ParentGroup = ParentGroup;
                childItem.Init(child);

                // Children start shown or hidden by their parent node's expand state; the item
                // flag and its layout flag are both set so that they agree.
                childItem.IsExpandShow = node.IsExpand;
                childItem.Layout.IsExpandShow = node.IsExpand;
            }
            CalculateRealSize();
        }

        public override void RentItem()
        {
            // An item that already holds a UI object is on screen, and returning here stops a
            // second object from being rented from the pool.
            if (UiDisplay)
            {
                return;
            }

            // With no group UI object there is no content transform to parent the row under, so
            // renting is skipped.
            if(ParentGroup == null || ParentGroup.UiDisplay == null)
            {
                return;
            }

            VLTreeViewGroupComponet com = ParentGroup.UiDisplay.GetComponent<VLTreeViewGroupComponet>();
            UiDisplay = TreeViewController.treeView.ObjectPool.ItemPool.Rent(com.content);
            treeViewComponent = UiDisplay.GetComponent<VLParamTreeViewItemComponent>();
            // When the pooled object lacks VLParamTreeViewItemComponent, the error is logged and
            // the method returns before any handler is attached.
            if (!treeViewComponent)
            {
                Debug.LogError("VLParamTreeViewItem.RentItem: get tree view component failed");
                return;
            }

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
            treeViewComponent.OnPointerStay = OnPointerStay;
            (treeViewComponent as VLParamTreeViewItemComponent).OnGroupCheckChanged = OnGroupCheckStateChanged;
            treeViewComponent.OnExpandStateChanged = OnExpandStateChanged;

            UpdateDisplay();
            Layout.SetContent(UiDisplay.transform as RectTransform);

            // VLParamTreeView.InitView sets this to its own OnRentItem, so the view hears about
            // each item that gets a UI object.
            if (OnRentItem != null)
            {
                OnRentItem(this);
            }
        }

        protected void OnGroupCheckStateChanged(bool isSelected)
        {
            // An empty Id, or a controller that is not a VLParamTreeViewController, means no
            // notification is sent.
            if (Id != "")
            {
                VLParamTreeViewController plugin = TreeViewController as VLParamTreeViewController;
                if (plugin != null)
                {
                    if (plugin.OnGroupCheckChange != null)
                    {
                        plugin.OnGroupCheckChange(Id, isSelected);
                    }
                }
            }
        }
    }
}
