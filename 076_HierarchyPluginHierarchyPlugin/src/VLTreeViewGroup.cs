/*
 * Holds the flat list of rows for one root node and its descendants, a layout group that arranges
 * their layouts, and a pooled GameObject that hosts their displays. Rows join through AddItem,
 * which renumbers every row's Layout.Index and refits the layout. Expand, filter and remove calls
 * change row visibility or membership and refit the layout after most changes. The group's display
 * is rented from the tree view's group pool and rows rent their displays under it, so the group
 * must be shown before its rows can be.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewGroup : IVLTreeViewDisplayItem
    {
        protected VLTreeViewController TreeViewController { get; set; }
        public string RootId { get; set; }
        public GameObject UiDisplay;
        public VLTreeViewLayoutGroup LayoutGroup;
        public VLTreeViewLayout Layout;
        /// <summary>
        /// Rows in display order. After Init on an empty group, items[0] is the root row, which
        /// SetAllExpand relies on.
        /// </summary>
        private List<VLTreeViewItemBase> items = new List<VLTreeViewItemBase>();
        private VLGameObjectPool groupObjectPool;
        /// <summary>
        /// LayoutGroup and Layout exist from construction, so rows can be added before any display
        /// is rented.
        /// </summary>
        public VLTreeViewGroup(VLTreeViewController controller)
        {
            TreeViewController = controller;
            LayoutGroup = new VLTreeViewLayoutGroup();
            Layout = new VLTreeViewLayout();
            groupObjectPool = TreeViewController.treeView.ObjectPool.GroupPool;
        }

        public List<VLTreeViewItemBase> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Adopts an existing row tree: RefreshView re-adds the root and, recursively, the rows of
        /// all its child nodes to this group.
        /// </summary>
        public void Init(VLTreeViewItemBase rootItem)
        {
            rootItem.ParentGroup = this;
            RootId = rootItem.Id;

            rootItem.RefreshView();
        }

        /// <summary>
        /// Creates the root row from node.Data, a folder row for a folder node and a plain row
        /// otherwise; its Init adds the root and all its descendants here.
        /// </summary>
        public virtual void Init(VLTreeViewGroupNode node)
        {
            VLTreeViewItemBase item = null;
            if (node.Data is VLTreeViewFolderNode)
            {
                item = new VLTreeViewFolder(TreeViewController);
            }
            else
            {
                item = new VLTreeViewItem(TreeViewController);
            }
            item.ParentGroup = this;
            item.Init(node.Data);

            // The root row's layout index is forced to 0, while the group's own index comes from
            // the node's position.
            item.Layout.Index = 0;
            this.Layout.Index = node.Index;
            RootId = item.Id;
        }

        /// <summary>
        /// Child views are cleared before the group's own display is released. Afterwards Layout
        /// and LayoutGroup are null, so GetDisplayData returns null.
        /// </summary>
        public void ClearView()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ClearView();
            }
            Items.Clear();
            ReleaseItem();
            LayoutGroup.Clear();
            LayoutGroup.ReleaseContent();
            LayoutGroup = null;
            Layout.ReleaseContent();
            Layout = null;
        }

        /// <summary>
        /// Rents without a parent transform. The same RectTransform backs both the group's Layout
        /// and the LayoutGroup, which takes row spacing and border from the tree view.
        /// </summary>
        public void RentItem()
        {
            if (UiDisplay)
            {
                return;
            }
            UiDisplay =  groupObjectPool.Rent();
            VLTreeViewGroupComponet component = UiDisplay.GetComponent<VLTreeViewGroupComponet>();
            if (component)
            {
                // A LayoutGroup that ClearView set to null is recreated here.
                if (LayoutGroup == null)
                {
                    LayoutGroup = new VLTreeViewLayoutGroup();
                }
                Layout.SetContent(component.transform as RectTransform);
                LayoutGroup.SetContent(component.transform as RectTransform);
                LayoutGroup.ItemOffset = TreeViewController.treeView.itemSpacing;
                LayoutGroup.LeftTopOffset = TreeViewController.treeView.itemBorder;
            }
        }

        /// <summary>
        /// Both layouts drop their content once the GameObject goes back to the pool; the rows' own
        /// displays are not released here.
        /// </summary>
        public void ReleaseItem()
        {
            if (UiDisplay)
            {
                VLTreeViewGroupComponet component = UiDisplay.GetComponent<VLTreeViewGroupComponet>();
                if (component)
                {
                    component.ClearData();
                }
                groupObjectPool.Return(UiDisplay);
                UiDisplay = null;
                Layout.ReleaseContent();
                LayoutGroup.ReleaseContent();
            }
        }

        /// <summary>
        /// A row that is already present is ignored, but the layout is still refitted. An index of
        /// -1 or one greater than the count appends the row; otherwise it is inserted: with [A, B],
        /// AddItem(C, 1) gives [A, C, B], and the loop renumbers Layout.Index to 0, 1, 2.
        /// </summary>
        public void AddItem(VLTreeViewItemBase item, int index = -1)
        {
            if (!items.Contains(item))
            {
                item.ParentGroup = this;
                if (index != -1 && index <= items.Count)
                {
                    items.Insert(index, item);
                }
                else
                {
                    items.Add(item);
                }
                LayoutGroup.Add(item.Layout);
                // A row that already has a display is moved under the group's "Content" child with
                // unit scale and zero local position, so the layout can place it.
                if (item.UiDisplay && UiDisplay)
                {
                    Transform content = UiDisplay.transform.Find("Content");
                    item.UiDisplay.transform.SetParent(content);
                    item.UiDisplay.transform.localScale = Vector3.one;
                    item.UiDisplay.transform.localPosition = Vector3.zero;
                }
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].Layout.Index = i;
                }
            }
            LayoutGroup.Fit();
        }

        /// <summary>
        /// Detaches the row, releases the group's display once no rows remain, and updates the
        /// rest; Layout.Index values are not renumbered here.
        /// </summary>
        public void RemoveItem(VLTreeViewItemBase item)
        {
            if (items.Contains(item))
            {
                items.Remove(item);
                LayoutGroup.Remove(item.Layout);
                item.ParentGroup = null;
            }
            if (items.Count == 0)
            {
                ReleaseItem();
            }
            UpdateDisplay();
            LayoutGroup.Fit();
        }

        public void UpdateDisplay()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].UpdateDisplay();
            }
        }

        public void SwitchDisplayState(VLTreeViewItemShowState state)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    items[i].SwitchDisplayState(state);
                }
            }
        }

        /// <summary>
        /// Shows or hides every row in this group whose id is among the nodes GetAllChilds returns
        /// for id, comparing each node with each row, then refits.
        /// </summary>
        public void SetExpand(string id, bool isExpand)
        {
            List<VLTreeViewNodeBase> datas = TreeViewController.treeViewDataMgr.GetDataById(id).GetAllChilds();
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < items.Count; j++)
                {
                    if (datas[i].Id == items[j].Id)
                    {
                        items[j].SetShow(isExpand);
                    }
                }
            }
            LayoutGroup.Fit();
        }

        /// <summary>
        /// Starts at 1 so the root row keeps its visibility; unlike the other visibility calls,
        /// this one does not refit the layout.
        /// </summary>
        public void SetAllExpand(bool isExpand)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if(i == 0)
                {
                    continue;
                }
                items[i].SetShow(isExpand);
            }
        }

        /// <summary>
        /// Changes only the first row with a matching id.
        /// </summary>
        public void FilterView(string id, bool isShow)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if(items[i].Id == id)
                {
                    items[i].SetShow(isShow);
                    break;
                }
            }
            LayoutGroup.Fit();
        }

        /// <summary>
        /// 是否显示全部
        /// </summary>
        /// <param name="isShowAll"></param>
        public void FilterView(bool isShowAll)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetShow(isShowAll);
            }
            LayoutGroup.Fit();
        }

        public VLTreeViewDisplayLevel GetDisplayLevel()
        {
            return VLTreeViewDisplayLevel.ONE;
        }

        public void HideDisplay()
        {
            ReleaseItem();
        }

        public void ShowDisplay()
        {
            RentItem();
        }


        public VLTreeViewDisplayData GetDisplayData()
        {
            if (Layout == null)
            {
                return null;
            }
            return new VLTreeViewDisplayData(Layout.Position, Layout.RectSize);
        }


        public bool IsShowDisplay()
        {
            if (UiDisplay)
            {
                return true;
            }
            return false;
        }


        public void CalculateLayoutRealsizes()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].CalculateRealSize();
            }
        }

        /// <summary>
        /// Numbers rows in pre-order of the data tree, starting at 0: root R with children A (child
        /// A1) and B gives R 0, A 1, A1 2, B 3. The group's own index takes the root node's Index,
        /// and nothing happens when there are no rows.
        /// </summary>
        public void SortLayoutIndex()
        {
            if (Items.Count == 0)
            {
                return;
            }
            VLTreeViewNodeBase rootNode = TreeViewController.treeViewDataMgr.GetDataById(RootId);
            this.Layout.Index = rootNode.Index;
            int tempIndex = -1;
            SortChildItem(rootNode, ref tempIndex);
        }

        /// <summary>
        /// A node with no row in this group is skipped together with its whole subtree, without
        /// using up a number.
        /// </summary>
        private void SortChildItem(VLTreeViewNodeBase parent, ref int index)
        {
            VLTreeViewItemBase tempItem = GetItemById(parent.Id);
            if (tempItem == null)
            {
                return;
            }
            index = index + 1;
            tempItem.Layout.Index = index;

            for (int i = 0; i < parent.ChildNodes.Count; i++)
            {
                SortChildItem(parent.ChildNodes[i], ref index);
            }
        }

        /// <summary>
        /// Linear search that returns the first match, or null if there is none.
        /// </summary>
        private VLTreeViewItemBase GetItemById(string id)
        {
            VLTreeViewItemBase itemBase = null;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Id == id)
                {
                    itemBase = Items[i];
                    break;
                }
            }
            return itemBase;
        }
    }


}
