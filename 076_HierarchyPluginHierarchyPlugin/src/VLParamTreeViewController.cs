/*
 * Extends the tree view controller with group checking for a parameter tree. SetGroupSelect marks
 * a node and all of its descendants as selected or unselected, records the check on the data
 * manager and then redraws the view. With MultiSelect off, the previous selection is cleared
 * first; with it on, the group is added to what is already selected. ClearSelected removes the
 * highlight from each selected item and resets its data node's group-checked flag before emptying
 * the shared multiSelectHandler. The code casts the data manager, items and data nodes to their
 * param variants without checking, so the tree must be built from those types.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HierarchyPlugin.HierarchyPlugin
{
	public class VLParamTreeViewController : VLTreeViewController
	{
		/// <summary>
		/// Decides in SetGroupSelect whether a group is added to the current selection (MultiGroup)
		/// or replaces it (SingleGroup).
		/// </summary>
		public bool MultiSelect;
		public System.Action<string,bool> OnGroupCheckChange;

		public void ClearAllSelectAndSelectItem(string idStr)
		{
			
		}

		/// <summary>
		/// The redraw comes last, after the item states and the data manager's group check have
		/// both been updated.
		/// </summary>
		public void SetGroupSelect(string id, bool isSelected)
		{
			if(MultiSelect)
            {
                MultiGroup(id, isSelected);
            }
            else
            {
                SingleGroup(id, isSelected);
            }

            (this.treeViewDataMgr as VLParamTreeViewDataMgrBase).SetGroupSelect(id, isSelected);
			this.treeView.UpdateView();
		}

        /// <summary>
        /// Clears the current selection, then walks the group node and every descendant, parent
        /// first, setting each to MULTISELECT or NOSELECT. Each visited item is added to CurSelect
        /// whatever the value of Selectd, so unchecked items stay in the list until the next
        /// ClearSelected.
        /// </summary>
        public void SingleGroup(string id, bool Selectd)
        {
            ClearSelected(); 

            VLTreeViewNodeBase parentNode = this.treeViewDataMgr.GetDataById(id);
            List<VLTreeViewNodeBase> childList = parentNode.GetAllChilds();
            // Puts the group node at index 0 so it gets the same state as its descendants.
            childList.Insert(0, parentNode);
            for (int i = 0; i < childList.Count; i++)
            {
                VLTreeViewItemBase item = this.treeView.GetItemById(childList[i].Id); 
                if (Selectd)
                {
                    (item as VLParamTreeViewItem).SetState(VLTreeViewSelectState.MULTISELECT);
                }
                else
                {
                    (item as VLParamTreeViewItem).SetState(VLTreeViewSelectState.NOSELECT);
                }
                this.multiSelectHandler.CurSelect.Add(item as VLParamTreeViewItem);
            }

        }

        /// <summary>
        /// The state comes from the isSelected argument passed to SetGroupSelect.
        /// Nodes that are already selected are not added again.
        /// </summary>
        public void MultiGroup(string id, bool Selectd)
        {
            VLTreeViewNodeBase parentNode = this.treeViewDataMgr.GetDataById(id);

            VLTreeViewSelectState state = VLTreeViewSelectState.NOSELECT;

            if (Selectd)
            {
                state = VLTreeViewSelectState.MULTISELECT;
            }

            List<VLTreeViewNodeBase> childList = parentNode.GetAllChilds();
            childList.Insert(0, parentNode);
            for (int i = 0; i < childList.Count; i++)
            {
                VLTreeViewItemBase item = this.treeView.GetItemById(childList[i].Id);

                (item as VLParamTreeViewItem).SetState(state);

                if (!multiSelectHandler.CurSelect.Contains(item as VLParamTreeViewItem))
                {
                    this.multiSelectHandler.CurSelect.Add(item as VLParamTreeViewItem);
                }
            }
        }

		/// <summary>
		/// Each item is reset and its data node's IsGroupCkeckd flag is set to false before the
		/// handler is cleared, because Clear empties the list this loop reads.
		/// </summary>
		public void ClearSelected()
		{
			for(int i = 0; i < this.multiSelectHandler.CurSelect.Count;i++)
			{
                VLParamTreeViewItem item = (VLParamTreeViewItem)this.multiSelectHandler.CurSelect[i];
				item.SetState(VLTreeViewSelectState.NOSELECT);

                ((VLParamTreeViewDataNode)this.treeViewDataMgr.GetDataById(item.Id)).IsGroupCkeckd = false;
                item.UpdateDisplay();
            }

            this.multiSelectHandler.Clear();
		}

		/// <summary>
		/// Also resets group check flags, unlike the base version. It is declared without override,
		/// so it only applies when called through a VLParamTreeViewController reference.
		/// </summary>
		public void SelectSingleItem(IVLTreeViewMultiSelectItem item)
		{
            ClearSelected();
            this.multiSelectHandler.AddSingle(item);
		}

        public void SelectMultiItem(IVLTreeViewMultiSelectItem item, bool isDrag)
        {
            
            this.multiSelectHandler.AddMulti(item, isDrag);
            
        }
    }
}
