/*
 * Connects a data manager that holds the tree's nodes to the VLTreeView that draws them. Most
 * edits (move, set as root, expand, rename, show or hide, lock, add) go to the data manager first
 * and are then applied to the view, often only when the data call reports success. Init must run
 * first, because it creates the selection handler, links both collaborators back to this
 * controller and builds the view. A VLTreeViewMultiSelectHandler holds the current selection,
 * which drag and drop treats as the set of nodes to move. Where a drop lands on its target (top,
 * middle or bottom) decides whether the selection goes in as a sibling or a child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace HierarchyPlugin.HierarchyPlugin
{
	public class VLTreeViewController
	{
		/// <summary>
		/// Optional marker looked up under the tree view in Init; ShowDropMarker and HideDropMarker
		/// check it for null.
		/// </summary>
		private VLTreeViewDropMarker dropMarker;

		/// <summary>
		/// Looked up including inactive children. The FocusPanel* methods call it directly, so they
		/// need the panel to exist.
		/// </summary>
		private VLTreeViewFocusPanel focusPanel;

		/// <summary>
		/// Callbacks for outside listeners. Of these fields, only OnFocus is used in this class,
		/// where it is wired to the focus panel.
		/// </summary>
		public System.Action<VLTreeViewUIHandlerEventData> OnRootSelectItems;
		public System.Action<IVLTreeViewMultiSelectItem> OnSingleSelectItem;
		public System.Action<IVLTreeViewMultiSelectItem,bool> OnMultiSelectItem;
		public System.Action<IVLTreeViewMultiSelectItem> OnUnSelectItem;
		public System.Action<IVLTreeViewMultiSelectItem,VLTreeViewUIHandlerEventData> OnTargetItem;

		public System.Action<string> OnDoubleClickItem;
		public System.Action<string> OnRightClickItem;
		public System.Action<string> OnRightUpClickItem;
		public System.Action<string> OnPointerEnterItem;
		public System.Action<string> OnLeftClickItem;
		public System.Action<string,bool> OnExpandChange;
		public System.Action<string> OnRenameClick;
		public System.Action<string,string> OnRenameFinish;
		public System.Action<string,bool> OnClickShowState;
		public System.Action<string,bool> OnClickLockState;
		public System.Action<string> OnFocus;
        


        public VLTreeView treeView { get; set; }
		public VLTreeViewDataMgrBase treeViewDataMgr { get; set; }
		public VLTreeViewMultiSelectHandler multiSelectHandler;

		/// <summary>
		/// When it is 0, AddFolder and AddObject focus and select the new node; other values leave
		/// focus and selection as they were.
		/// </summary>
		private int mSelectType;

		/// <summary>
		/// Set by ActiveDropMarker. ShowDropMarker does nothing while this is false, which is its
		/// default.
		/// </summary>
		private bool dropMarkerActive;


        public void SetDefaultSelectType(int value)
        {
            mSelectType = value;
        }

        /// <summary>
        /// Order matters: the handler is created first, the view is linked back before its children
        /// are searched, and InitView runs last, after the data manager is linked, because it reads
        /// the data manager's groups.
        /// </summary>
        public void Init(VLTreeView pTreeView, VLTreeViewDataMgrBase pDataMgr)
		{
			multiSelectHandler = new VLTreeViewMultiSelectHandler();

			treeView = pTreeView;
			treeView.TreeViewController = this;

			dropMarker = treeView.gameObject.GetComponentInChildren<VLTreeViewDropMarker>();
			focusPanel = treeView.gameObject.GetComponentInChildren<VLTreeViewFocusPanel>(true);
			if(dropMarker != null)
			{
				// The marker offset is half the item spacing; for example, an itemSpacing of 10
				// gives 5.
				dropMarker.SetOffset(treeView.itemSpacing / 2);
			}

			treeViewDataMgr = pDataMgr;
			treeViewDataMgr.TreeViewController = this;

			InitView();
		}

		public void AddFocusListen()
		{
			if(this.focusPanel == null)
				return;

			// Subscribes whatever delegate OnFocus holds at this moment; a delegate assigned to
			// OnFocus later is not picked up, and a null OnFocus subscribes nothing.
			this.focusPanel.OnFocusAction += this.OnFocus;
		}

		public void RemoveFocusListen()
		{
			if(this.focusPanel == null)
				return;

			// Delegates are removed by value, so this only undoes AddFocusListen if OnFocus still
			// holds the same delegate.
			this.focusPanel.OnFocusAction -= this.OnFocus;
		}
		
		private void InitView()
		{
			List<VLTreeViewGroupNode> groups = this.treeViewDataMgr.GetDatas();
			treeView.InitView(groups);
		}

		/// <summary>
		/// Full rebuild: the data is cleared and InitData runs again, the view is emptied and then
		/// drawn again from the new groups.
		/// </summary>
		public void UpdateView()
		{
			treeViewDataMgr.ClearData();
			treeViewDataMgr.InitData();
			treeView.ClearView();
			InitView();
        }

        /// <summary>
        /// Unlike ClearData, this also drops both references. Afterwards GetGroupNodeBases returns
        /// null and Contains returns false until Init runs again.
        /// </summary>
        public void Clear()
		{	
			if(this.treeViewDataMgr != null)
			{
				this.treeViewDataMgr.ClearData();
				this.treeViewDataMgr = null;
			}

			if(this.treeView != null)
			{
				this.treeView.ClearView();
				this.treeView = null;
			}
		}

		public void ClearData()
		{
			if(this.treeViewDataMgr != null)
			{
				this.treeViewDataMgr.ClearData();
			}

			if(this.treeView != null)
			{
				this.treeView.ClearView();
			}
		}

		public void FilterView(List<VLTreeViewGroupNode> datas)
		{
			treeView.FilterView(datas);
		}

		public void ResetView()
		{
			treeView.ResetView();
		}

		public List<VLTreeViewGroupNode> GetGroupNodeBases()
		{
			if(treeViewDataMgr == null)
				return null;

			return treeViewDataMgr.GetDatas();
		}

		public VLTreeViewNodeBase GetGroupNodeById(string id)
		{
			if(treeViewDataMgr == null)
				return null;

			return treeViewDataMgr.GetDataById(id);
		}

		/// <summary>
		/// Returns early when the target is already the only selected item, so clicking it again
		/// leaves its state alone. Otherwise the selection is replaced, and a target that is
		/// neither an item nor a folder leaves it empty.
		/// </summary>
		public void ClearAllSelectAndSelectItem(string idStr)
		{
			VLTreeViewItemBase targetItem = treeView.GetItemById(idStr);

			if(this.multiSelectHandler.CurSelect != null && this.multiSelectHandler.CurSelect.Count == 1 && this.multiSelectHandler.CurSelect[0] == targetItem)
				return;

			this.multiSelectHandler.Clear();

			if(targetItem is VLTreeViewItem)
			{
				this.multiSelectHandler.AddSingle(targetItem as VLTreeViewItem);
			}
			else if(targetItem is VLTreeViewFolder)
			{
				this.multiSelectHandler.AddSingle(targetItem as VLTreeViewFolder);
			}
		}

		public void SelectSingleItem(IVLTreeViewMultiSelectItem item)
		{
			this.multiSelectHandler.AddSingle(item);
		}

		public void SelectMultiItem(IVLTreeViewMultiSelectItem item,bool isDrag)
		{
			this.multiSelectHandler.AddMulti(item,isDrag);
		}

		public void SelectRemoveItem(IVLTreeViewMultiSelectItem item)
		{
			this.multiSelectHandler.RemoveMulti(item);
		}

		/// <summary>
		/// Chooses the drop by the part of the target row under the pointer: Top and Bottom insert
		/// next to the target in its parent, Middle moves the selection into the target itself with
		/// the default index -1.
		/// </summary>
		public void SelectTargetItem(IVLTreeViewMultiSelectItem targetItem,VLTreeViewUIHandlerEventData eventData)
		{
			if(eventData.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Top)
			{
				this.SelectTargetItemTop(targetItem);
			}

			if(eventData.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Middle)
			{
				this.SelectTargetItemMid(targetItem);
			}

			if(eventData.partType == VLTreeViewUIHandlerEventData.VLTreeViewHandlerPosType.Bottom)
			{
				this.SelectTargetItemBottom(targetItem);
			}
		}

		/// <summary>
		/// Inserts the selection into the target's parent at the target's own index. For example, a
		/// target at index 2 under parent P sends the selection into P at index 2.
		/// </summary>
		private void SelectTargetItemTop(IVLTreeViewMultiSelectItem targetItem)
		{
			List<IVLTreeViewMultiSelectItem> srcs = this.multiSelectHandler.CurSelect;
			
			string rootId = targetItem.GetItemInfo() as string;
			VLTreeViewNodeBase rootNode = treeViewDataMgr.GetDataById(rootId);
			VLTreeViewNodeBase parentNode = rootNode.ParentNode;
			int index = rootNode.Index;

			// A node with no parent sits at the top level, so its position comes from its group's
			// Index and the selection becomes roots instead.
			if(parentNode == null)
			{
				VLTreeViewGroupNode group = treeViewDataMgr.GetGroupNodeById(rootId);
				if(group != null)
				{
					index = group.Index;
					this.SelectTargetRoot(true,index);
					return;
				}
			}

			// Only a folder or an object parent receives the items; any other type moves nothing,
			// but the selection is still cleared below.
			VLTreeViewItemBase target = treeView.GetItemById(parentNode.Id);

			if(target is VLTreeViewFolder)
			{
				this.AddToFolder(target as IVLTreeViewMultiSelectItem,srcs,index);		
			}
			if(target is VLTreeViewItem)
			{
				this.AddToObject(target as IVLTreeViewMultiSelectItem, srcs,index);
			}

			// Cleared after the drop so the moved items lose their highlight.
			multiSelectHandler.Clear();
		}

		private void SelectTargetItemMid(IVLTreeViewMultiSelectItem targetItem)
		{
			List<IVLTreeViewMultiSelectItem> srcs = this.multiSelectHandler.CurSelect;

			if(targetItem is VLTreeViewFolder)
			{
				this.AddToFolder(targetItem,srcs,-1);
			}
			if(targetItem is VLTreeViewItem)
			{
				this.AddToObject(targetItem, srcs,-1);
			}

			multiSelectHandler.Clear();
		}

		private void SelectTargetItemBottom(IVLTreeViewMultiSelectItem targetItem)
		{
			List<IVLTreeViewMultiSelectItem> srcs = this.multiSelectHandler.CurSelect;

			string rootId = targetItem.GetItemInfo() as string;
			VLTreeViewNodeBase rootNode = treeViewDataMgr.GetDataById(rootId);

			// If the target is expanded and has children, dropping below it places the selection
			// inside it as its first children instead of after it as a sibling.
			if(rootNode.IsExpand && rootNode.ChildNodes != null && rootNode.ChildNodes.Count > 0)
			{
				if(targetItem is VLTreeViewFolder)
				{
					this.AddToFolder(targetItem,srcs,0);
				}
				if(targetItem is VLTreeViewItem)
				{
					this.AddToObject(targetItem, srcs,0);
				}
				multiSelectHandler.Clear();
				return;
			}

			VLTreeViewNodeBase parentNode = rootNode.ParentNode;
			// One past the target. For example, a target at index 3 sends the selection to index 4
			// in the same parent.
			int index = rootNode.Index + 1;

			if(parentNode == null)
			{
				// A top-level target places the new roots after its group; for example, group
				// index 1 gives index 2.
				index = treeViewDataMgr.GetGroupNodeById(targetItem.GetItemInfo() as string).Index + 1;
				this.SelectTargetRoot(true,index);
				return;
			}

			VLTreeViewItemBase target = treeView.GetItemById(parentNode.Id);

			if(target is VLTreeViewFolder)
			{
				this.AddToFolder(target as IVLTreeViewMultiSelectItem,srcs,index);		
			}
			if(target is VLTreeViewItem)
			{
				this.AddToObject(target as IVLTreeViewMultiSelectItem, srcs,index);
			}

			multiSelectHandler.Clear();
		}

		/// <summary>
		/// Sends each selected folder or object to the top level through the data manager, and
		/// changes the view only when the data manager accepts it. The types are compared exactly,
		/// so subclasses are skipped. Every item gets the same index, and the selection is cleared
		/// at the end.
		/// </summary>
		public void SelectTargetRoot(bool flag,int index = -1)
		{
			List<IVLTreeViewMultiSelectItem> items = this.multiSelectHandler.CurSelect;
			for(int i = 0; i < items.Count; i++)
			{
				if(items[i].GetType() == typeof(VLTreeViewFolder))
				{
					string folderId = items[i].GetItemInfo() as string;
					if(treeViewDataMgr.SetFolderRoot(folderId,flag,index))
					{
						treeView.SetFolderRoot(folderId,index);
					}
				}
				if(items[i].GetType() == typeof(VLTreeViewItem))
				{
					string objectId = items[i].GetItemInfo() as string;
					if(treeViewDataMgr.SetObjectRoot(objectId,flag,index))
					{
						treeView.SetObjectRoot(objectId,index);
					}
				}
			}
			multiSelectHandler.Clear();
		}

		/// <summary>
		/// Single-node version that takes an id and leaves the selection untouched.
		/// </summary>
		public void SelectTargetRoot(string nodeId,bool flag,int index = -1)
		{
			VLTreeViewItemBase item = treeView.GetItemById(nodeId);
			if(item.GetType() == typeof(VLTreeViewFolder))
			{
				string folderId = nodeId;
				if(treeViewDataMgr.SetFolderRoot(folderId,flag,index))
				{
					treeView.SetFolderRoot(folderId,index);
				}
			}
			if(item.GetType() == typeof(VLTreeViewItem))
			{
				string objectId = nodeId;
				if(treeViewDataMgr.SetObjectRoot(objectId,flag,index))
				{
					treeView.SetObjectRoot(objectId,index);
				}
			}
		}

		private bool IsSetRoot(List<IVLTreeViewMultiSelectItem> items, int index = -1)
		{
			bool isCan = true;
			for(int i = 0; i < items.Count; i++)
			{
				string id = items[i].GetItemInfo() as string;
				if(treeViewDataMgr.GetDataById(	id	).ParentId == "")
				{
					isCan = false;
				}
			}

			return isCan;
		}

        /// <summary>
        /// Turns the selected items into a list of ids and moves them into the folder. The data
        /// manager is passed true here, while the string overload passes false; the view follows
        /// only when the data manager reports success.
        /// </summary>
        public void AddToFolder(IVLTreeViewMultiSelectItem target, List<IVLTreeViewMultiSelectItem> items, int index = -1)
        {
            if(!IsCanAddToFolder(target, items))
                return;
            
            string folderTag = target.GetItemInfo() as string;
            List<string> childList = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                string child = items[i].GetItemInfo() as string;
                childList.Add(child);
            }
            if (treeViewDataMgr.MoveToFolder(folderTag, childList, true, index))
            {
                treeView.MoveToFolder(folderTag, childList, index);
            }
		}

		public void AddToFolder(string target, List<string> childList, int index = -1)
		{
			if(!IsCanAddToFolder(target, childList))
				return;
			
			string folderTag = target;
			if (treeViewDataMgr.MoveToFolder(folderTag, childList, false, index))
			{
				treeView.MoveToFolder(folderTag, childList, index);
			}
		}
		
		/// <summary>
		/// Same flow as AddToFolder, but with the object rules of IsCanAddToObject.
		/// </summary>
		public void AddToObject(IVLTreeViewMultiSelectItem target,List<IVLTreeViewMultiSelectItem> items, int index = -1)
		{
            if(!IsCanAddToObject(target, items))
                return;
                
            List<string> childList = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                string child = items[i].GetItemInfo() as string;
                childList.Add(child);
            }
            string objTag = target.GetItemInfo() as string;
            if(treeViewDataMgr.MoveToObject(objTag, childList, true, index))
            {
                treeView.MoveToObject(objTag, childList, index);
            }
        }

		public void AddToObject(string target,List<string> childList, int index = -1)
		{
            if(!IsCanAddToObject(target, childList))
                return;
                
            string objTag = target;
            if(treeViewDataMgr.MoveToObject(objTag, childList, false, index))
            {
                treeView.MoveToObject(objTag, childList, index);
            }
        }

		/// <summary>
		/// Rejects the move when the target is one of the moved nodes or lies anywhere below one of
		/// them, either of which would put a node inside itself. For example, moving A into its
		/// grandchild C fails because C is among A's descendants.
		/// </summary>
		private bool IsCanAddToFolder(string id, List<string> items)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] == id)
				{
					return false;
				}
			}

			for (int i = 0; i < items.Count; i++)
			{
				List<VLTreeViewNodeBase> childList = treeViewDataMgr.GetDataById(items[i]).GetAllChilds();
				for (int j = 0; j < childList.Count; j++)
				{
					if (id == childList[j].Id)
					{
						return false;
					}
				}
			}	

			return true;
		}
		
		/// <summary>
		/// Same rule as the string overload, using each item's GetItemInfo as its id.
		/// </summary>
		private bool IsCanAddToFolder(IVLTreeViewMultiSelectItem target, List<IVLTreeViewMultiSelectItem> items)
		{
			string id = target.GetItemInfo() as string;
			for(int i = 0; i < items.Count; i++)
			{
				if(items[i].GetItemInfo().ToString() == id)
					return false;
			}

			treeViewDataMgr.GetDataById(id);
	
			for(int i = 0; i < items.Count; i++)
			{
				string itemTag = items[i].GetItemInfo() as string;
				List<VLTreeViewNodeBase> childList = treeViewDataMgr.GetDataById(itemTag).GetAllChilds();
				for(int j = 0; j < childList.Count; j++)
				{
					if(id == childList[j].Id)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Besides the self and descendant checks, requires every moved item to be exactly a
		/// VLTreeViewItem, so a folder cannot be placed under an object. An empty list passes every
		/// check.
		/// </summary>
		private bool IsCanAddToObject(string id, List<string> items)
		{
			bool isCan = true;
			for(int i = 0; i < items.Count; i++)
			{
				if(treeView.GetItemById(items[i]).GetType() != typeof(VLTreeViewItem))
				{
					isCan = false;
					break;
				}
			}

			for(int i = 0; i < items.Count; i++)
			{
				if(items[i] == id)
					return false;
			}

			treeViewDataMgr.GetDataById(id);

			for(int i = 0; i < items.Count; i++)
			{
				string itemTag = items[i];
				List<VLTreeViewNodeBase> childList = treeViewDataMgr.GetDataById(itemTag).GetAllChilds();
				for (int j = 0; j < childList.Count; j++)
				{
					if (id == childList[j].Id)
					{
						isCan = false;
						break;
					}
				}

				if(!isCan)
					break;
			}

			return isCan;
		}
		
		private bool IsCanAddToObject(IVLTreeViewMultiSelectItem target, List<IVLTreeViewMultiSelectItem> items)
		{
			string id = target.GetItemInfo() as string;
			
			List<string> srcs = new List<string>();
			for(int i = 0; i < items.Count; i++)
			{
				srcs.Add(items[i].GetItemInfo() as string);
			}
			return IsCanAddToObject(id, srcs);
		}

        /// <summary>
        /// Turning the marker off also hides it at once; turning it on shows nothing until the next
        /// ShowDropMarker call.
        /// </summary>
        public void ActiveDropMarker(bool active)
        {
            this.dropMarkerActive = active;

            if(!active)
                this.HideDropMarker();
        }

        public void ShowDropMarker(RectTransform targetRect, VLTreeViewUIHandlerEventData data, float identOffset)
		{
			if(this.dropMarkerActive && dropMarker != null)
				dropMarker.ShowMark(targetRect, data, identOffset);
		}

		public void HideDropMarker()
		{
			if(dropMarker != null)
				dropMarker.Hide();
		}

		public void FocusPanelEnter(string id, RectTransform itemRectTrans)
		{
			this.focusPanel.OnItemEnter(id, itemRectTrans);
		}

		public void FocusPanelExit(string id)
		{
			this.focusPanel.OnItemExit(id);
		}

		public void FocusPanelRelease(string id)
		{
			this.focusPanel.OnItemRelease(id);
		}

		/// <summary>
		/// Reads the current expand flag from the data manager, not the view, and inverts it.
		/// </summary>
		public void ToggleExpandState(string id)
		{
			bool val = !treeViewDataMgr.GetDataById(id).IsExpand;
			SetExpand(id, val);
		}

		public void SetExpand(string id, bool isExpand)
		{
			treeViewDataMgr.SetExpand(id, isExpand);
			treeView.SetExpand(id, isExpand);
		}

		public void ShowRenameInput(string id)
		{
			VLTreeViewItemBase treeItem = treeView.GetItemById(id);
			if(treeItem != null)
			{
				if(treeItem.TreeViewComponent)
				{
					treeItem.TreeViewComponent.ShowRenameInput();
				}
			}
		}

		/// <summary>
		/// Anything that is not a VLTreeViewItem is renamed as a folder.
		/// </summary>
		public void RenameNode(string id, string name)
		{
			VLTreeViewItemBase treeItem = treeView.GetItemById(id);
			if(treeItem is VLTreeViewItem)
			{
				treeViewDataMgr.RenameObject(id, name);
			}
			else
			{
				treeViewDataMgr.RenameFolder(id, name);
			}
			treeItem.UpdateDisplay();
		}

		/// <summary>
		/// Returns false without changing data for an empty id, a null sprite or an id the view
		/// does not know. Otherwise it redraws the item and returns the data manager's result.
		/// </summary>
		public bool SetNodeIcon(string id, Sprite sprite)
		{
			if(string.IsNullOrEmpty(id))
				return false;

			if(null == sprite)
				return false;

			var treeItem = treeView.GetItemById(id);
			if(null == treeItem)
				return false;

			var isUdpated = this.treeViewDataMgr.SetNodeIcon(id, sprite);

			treeItem.UpdateDisplay();

			return isUdpated;
		}

		/// <summary>
		/// As with renaming, any item that is not a VLTreeViewItem goes through the folder branch.
		/// </summary>
		public void ShowHideNode(string id, bool isHide)
		{
			VLTreeViewItemBase treeItem = treeView.GetItemById(id);
			if(treeItem is VLTreeViewItem)
			{
				treeViewDataMgr.ShowHideObject(id, isHide);
			}
			else
			{
				treeViewDataMgr.ShowHideFolder(id, isHide);
			}
			treeItem.UpdateDisplay();
		}

		/// <summary>
		/// Applies the lock to the node and then recursively to every descendant, depth first, so
		/// locking a folder locks its whole subtree. Null child entries are skipped.
		/// </summary>
		public void LockUnlockNode(string id, bool isLock)
		{
			VLTreeViewItemBase treeItem = treeView.GetItemById(id);
			if (treeItem is VLTreeViewItem)
			{
				treeViewDataMgr.LockUnlockObject(id, isLock);
			}
			else
			{
				treeViewDataMgr.LockUnlockFolder(id, isLock);
			}

			treeItem.UpdateDisplay();

			VLTreeViewNodeBase treeNodeBase = treeItem.GetNodeBase();
			if (treeNodeBase != null && treeNodeBase.ChildNodes != null)
			{
				for (int i = 0; i < treeNodeBase.ChildNodes.Count; i++)
				{
					if(treeNodeBase.ChildNodes[i] != null)
						LockUnlockNode(treeNodeBase.ChildNodes[i].Id, isLock);
				}
			}
		}

		public void StartNodeRename(string id)
		{
			VLTreeViewItemBase treeItem = treeView.GetItemById(id);
			if(treeItem != null)
			{
				treeItem.StartNodeRename();
			}
		}

		/// <summary>
		/// When the select type is 0, the new folder is focused and its rename input opens when the
		/// view's FocusOn calls back.
		/// </summary>
		public void AddFolder()
		{
			VLTreeViewGroupNode folderGroupNode = treeViewDataMgr.AddFolder();
			treeView.AddFolder(folderGroupNode);

			if(this.mSelectType == 0)
				this.FocusOn(folderGroupNode.Data.Id, () => this.ShowRenameInput(folderGroupNode.Data.Id));
		}

		public void AddFolder(VLTreeViewFolderNode folderNode)
		{
			VLTreeViewGroupNode folderGroupnode = treeViewDataMgr.AddFolder(folderNode);
			treeView.AddFolder(folderGroupnode);
		}

		/// <summary>
		/// The view is updated before the data manager, the reverse of most methods here. Then
		/// unused groups are cleared, the view is redrawn and resized, and the scroll handler runs
		/// with a zero delta.
		/// </summary>
		public void RemoveFolder(string id, bool isDeleteChilds = false)
		{
			treeView.RemoveFolder(id, isDeleteChilds);
			treeViewDataMgr.RemoveFolder(id, isDeleteChilds);
			treeView.ClearNoUsedGroup();
			treeView.UpdateView();
			treeView.ResizeGroups();
			treeView.OnScrowTreeView(Vector2.zero );
		}

		/// <summary>
		/// Fills the drag container from the current selection. Folders only set HasFolder and
		/// objects add their ids to GuidList, so a drag of only folders ends with an empty list.
		/// </summary>
		public void OnItemBeginDrag(VLTreeViewDragDataContainer item)
		{
			VLTreeViewDragDataContainer container = item;

			List<string> guidList = new List<string>();
			if(multiSelectHandler.CurSelect != null)
			{
				for(int i = 0; i < multiSelectHandler.CurSelect.Count;i++)
				{
					var tvItem = multiSelectHandler.CurSelect[i];

					if(tvItem is VLTreeViewFolder)
					{
						container.HasFolder = true;
					}
					else if(tvItem is VLTreeViewItem)
					{
						guidList.Add(tvItem.GetItemInfo()	as string);
					}
				}
			}

			container.GuidList = guidList;
		}

		/// <summary>
		/// Removes every selected node. When isDeleteAll is true, folders are removed together with
		/// their children.
		/// </summary>
		public void RemoveCurSelect(bool isDeleteAll = false)
		{
			List<IVLTreeViewMultiSelectItem> items = multiSelectHandler.CurSelect;
			for(int i = 0; i < items.Count; i++)
			{
				string tag = items[i].GetItemInfo() as string;
				if(items[i] is VLTreeViewFolder)
				{
					RemoveFolder(tag, isDeleteAll);
				}
				else if(items[i] is VLTreeViewItem)
				{
					RemoveObject(tag);
				}
			}
		}

		public bool CurSelectHasFolder() 
		{
			List<IVLTreeViewMultiSelectItem> items = multiSelectHandler.CurSelect;
			bool hasFolder = false;

			for(int i = 0; i < items.Count; i++)
			{
				if(items[i] is VLTreeViewFolder)
				{
					hasFolder = true;
					break;
				}
			}

			return hasFolder;
		}

		/// <summary>
		/// True only when a data manager exists and knows the id.
		/// </summary>
		public bool Contains(string id)
		{
			if(treeViewDataMgr == null)
				return false;
			
			if(treeViewDataMgr.GetDataById(id) == null)
				return false;

			return true;
		}

		public void RemoveObject(string id)
		{
			// Unknown ids are ignored.
			VLTreeViewNodeBase node = treeViewDataMgr.GetDataById(id);
			if(node == null)
				return;

			VLTreeViewNodeBase parentNode = null;
			// The parent is looked up before removal so it can be redrawn afterwards.
			parentNode = node.ParentNode;

			treeView.RemoveObject(id);
			treeViewDataMgr.RemoveObejct(id);
			treeView.ClearNoUsedGroup();
			if(parentNode != null)
			{
				VLTreeViewItemBase item = treeView.GetItemById(parentNode.Id);
				if(item != null)
				{
					item.UpdateDisplay();
				}
			}
			treeView.ResizeGroups();
		}

		/// <summary>
		/// Coroutine that waits one frame and then raises the scroll bar value by 0.01; for
		/// example, 0.5 becomes 0.51.
		/// </summary>
		public IEnumerator SetScrollBarValue()
		{
			yield return null;
			this.treeView.SetScrollBarValue(this.treeView.GetScrollBarValue() + 0.01f);
		}

		/// <summary>
		/// Logs an error and stops if either collaborator is missing. The view gets the node only
		/// when the data manager accepts it, and with select type 0 the node is then focused.
		/// </summary>
		public void AddObject(VLTreeViewDataNode dataNode)
		{
			if(treeViewDataMgr == null)
			{
				Debug.LogError("dataMgr is null.");
				return;
			}
			if(treeViewDataMgr.AddObject(dataNode))
			{
				if(treeView == null)
				{
					Debug.LogError("treeView is null.");
					return;
				}
				treeView.AddObject(dataNode.Id);
				if(this.mSelectType == 0)
					this.FocusOn(dataNode.Id);
			}

		}

		/// <summary>
		/// Expands the groups above a nested node, scrolls the view to it and replaces the
		/// selection with this item alone. Nodes with an empty ParentId skip the expand step, and
		/// unknown ids are ignored.
		/// </summary>
		public void FocusOn(string id, System.Action OnFinish = null)
		{
			VLTreeViewNodeBase treeNodebase = treeViewDataMgr.GetDataById(id);

			if(treeNodebase == null)
				return;

			if(treeNodebase.ParentId != "")
			{
				treeViewDataMgr.SetItemGroupExpand(id, true);
			}

			treeView.FocusOn(id, OnFinish);

			this.multiSelectHandler.Clear();

			VLTreeViewItemBase item = treeView.GetItemById(id);

			multiSelectHandler.AddSingle(item as IVLTreeViewMultiSelectItem);
		}

		public void SelectRemoveItem(string id)
		{
			if(this.treeViewDataMgr.GetDataById(id) == null)
				return;

			VLTreeViewItemBase item = this.treeView.GetItemById(id);
			this.multiSelectHandler.RemoveMulti(item as IVLTreeViewMultiSelectItem);
		}

		/// <summary>
		/// Only adds to the selection. Unlike calling AddMulti directly, an id that is already
		/// selected is never toggled off.
		/// </summary>
		public void SelectMultiItem(string id)
		{
			if(this.treeViewDataMgr.GetDataById(id) == null)
				return;

			VLTreeViewItemBase item = this.treeView.GetItemById(id);
			if(!this.multiSelectHandler.IsContainInSelList(item as IVLTreeViewMultiSelectItem))
				this.multiSelectHandler.AddMulti(item as IVLTreeViewMultiSelectItem, false);
		}
	}
}
