/*
 * Keeps the hierarchy tree's data: GroupDatas holds the root entries in display order, while
 * ItemDatas and FolderDatas are flat registries of object and folder nodes at any depth, searched
 * by GetDataById. Subclasses supply InitData, AddObject and RefreshObject. SortFloder rebuilds the
 * tree from a saved VLEditorConfig, matching config entries to object nodes by guid and appending
 * unmatched objects as extra roots. Move, root, remove and folder operations then edit
 * ParentNode/ChildNodes links and the root list, renumbering Index values with SortIndex or
 * SortGroupIndex so they track list positions.
 */
using System;
using System.Collections.Generic;
using EditorHelper = HierarchyPlugin.HierarchyPlugin;
using UnityEngine;
using Localization.Loc;

namespace HierarchyPlugin.HierarchyPlugin
{
    public abstract class VLTreeViewDataMgrBase
    {
        public VLTreeViewController TreeViewController { get; set; }
        /// <summary>
        /// Root entries in display order; SortGroupIndex sets each entry's Index, and its node's
        /// Index, to the entry's position in this list.
        /// </summary>
        protected List<VLTreeViewGroupNode> GroupDatas = new List<VLTreeViewGroupNode>();
        /// <summary>
        /// Object nodes at any depth, searched by GetDataById before FolderDatas; a node not
        /// registered here or in FolderDatas cannot be found by id.
        /// </summary>
        protected List<VLTreeViewDataNode> ItemDatas = new List<VLTreeViewDataNode>();
        protected List<VLTreeViewFolderNode> FolderDatas = new List<VLTreeViewFolderNode>();

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that modifies it changes the
        /// manager's state.
        /// </summary>
        public List<VLTreeViewGroupNode> GetDatas()
        {
            return GroupDatas;
        }
        public List<VLTreeViewDataNode> GetItemDatas()
        {
            return ItemDatas;
        }
        public List<VLTreeViewFolderNode> GetFolderDatas()
        {
            return FolderDatas; 
        }

        public abstract void InitData();
        
        public abstract void UpdateEditorConfig(VLEditorConfig config);

        /// <summary>
        /// Empties only the three lists; the nodes keep their parent and child links.
        /// </summary>
        public virtual void ClearData()
        {
            GroupDatas.Clear();
            ItemDatas.Clear();
            FolderDatas.Clear();
        }

        #region private method
        /// <summary>
        /// 初始化两个容器的数据
        /// </summary>
        protected List<VLTreeViewGroupNode> SortFloder(List<VLTreeViewDataNode> datas, VLEditorConfig config)
        {
            //--获取根节点所有数据
            List<VLTreeViewGroupNode> groupNodes = new List<VLTreeViewGroupNode>();
            // datas is consumed: every config entry matched by guid is removed from it, so what
            // remains afterwards are objects the config does not mention.
            VLTreeViewGroupNode groupNode = null;
            if (config != null && config.treeviewRootList != null)
            {
                VLEditorTreeviewNode node = null;
                for (int i = 0; i < config.treeviewRootList.Count; i++)
                {
                    node = config.treeviewRootList[i];
                    if (node != null)
                    {
                        // Root folders are always created from config, even when no objects end up
                        // inside them; type 1 entries become roots only when datas holds a node
                        // with that guid.
                        if (node.type == VLEditorTreeViewDefine.TYPE_FOLDER)
                        {
                            // The VLTreeViewFolderNode constructor sets Id from the saved guid, so
                            // later id lookups for this folder use that guid.
                            VLTreeViewFolderNode folderNode = new VLTreeViewFolderNode(node);
                            groupNode = new VLTreeViewGroupNode();
                            groupNode.Data = folderNode;
                            groupNode.Index = node.index;
                            folderNode.Index = node.index;
                            folderNode.CanHide = true;
                            FillViewTree(folderNode, node, ref datas);
                            groupNodes.Add(groupNode);
                            if (!FolderDatas.Contains(folderNode))
                            {
                                FolderDatas.Add(folderNode);
                            }
                        }
                        else if (1 == node.type)
                        {
                            VLTreeViewDataNode dataNode = PickDataNodeByGuid(node.guid, ref datas);
                            if (dataNode != null)
                            {
                                groupNode = new VLTreeViewGroupNode();
                                // The saved expand state and index are copied onto the existing
                                // object node; its other state is kept.
                                dataNode.IsExpand = node.isExpand;
                                dataNode.Index = node.index; 
                                groupNode.Data = dataNode; 
                                groupNode.Index = node.index;
                                // Children of a root object are matched against that object's
                                // existing ChildNodes (see FillViewTree), not taken from datas.
                                FillViewTree(dataNode, node, ref datas); 
                                groupNodes.Add(groupNode);

                                if (!ItemDatas.Contains(dataNode))
                                {
                                    ItemDatas.Add(dataNode);
                                }
                            }
                        }
                    }
                }
            }

            //--如果有多余node，加入进去
            if (datas.Count > 0)
            {
                Debug.Log("VLTreeViewDataMgrBase.SortFloder: config does not match object data");
                for (int j = 0; j < datas.Count; j++)
                {
                    // Leftovers are indexed after the roots gathered so far, e.g. with one
                    // configured root, unmatched A and C get Index 1 and 2; they are not added to
                    // ItemDatas here.
                    groupNode = new VLTreeViewGroupNode();
                    groupNode.Data = datas[j];
                    groupNode.Index = groupNodes.Count;
                    groupNodes.Add(groupNode);
                }
            }

            // Sorts roots by their saved Index without renumbering them, so gaps from the config
            // remain until SortGroupIndex runs; List.Sort is not stable, so equal indices may come
            // out in either order.
            SortGroupNodes(groupNodes);

            return groupNodes;
        }
        private void SortGroupNodes(List<VLTreeViewGroupNode> groupNodes)
        {
            groupNodes.Sort((lhs, rhs) => { return lhs.Index.CompareTo(rhs.Index); });
            VLTreeViewGroupNode groupNode = null;
            for (int i = 0; i < groupNodes.Count; i++)
            {
                groupNode = groupNodes[i];
                SortNode(groupNode.Data);
            }
        }
        /// <summary>
        /// Orders every descendant list by Index recursively; like SortGroupNodes it keeps the
        /// saved values instead of renumbering them.
        /// </summary>
        private void SortNode(VLTreeViewNodeBase node)
        {
            if (node != null && node.ChildNodes != null)
            {
                node.ChildNodes.Sort((lhs, rhs) => { return lhs.Index.CompareTo(rhs.Index); });
            }

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SortNode(node.ChildNodes[i]);
            }
        }
        /// <summary>
        /// 初始化一个节点的树的数据
        /// </summary>
        private void FillViewTree(VLTreeViewNodeBase viewNode, VLEditorTreeviewNode editorNode, ref List<VLTreeViewDataNode> datas)
        {
            // Mirrors editorNode's children onto viewNode: folders are created fresh, objects
            // under a folder are taken from datas by guid, and objects under an object must
            // already be in that object's ChildNodes, which only receive the saved index and
            // expand state.
            VLEditorTreeviewNode childEditorNode = null;
            
            if (editorNode.childrenList != null && editorNode.childrenList.Count > 0)
            {
                
                for (int i = 0; i < editorNode.childrenList.Count; i++)
                {
                    childEditorNode = editorNode.childrenList[i];
                    if (childEditorNode.type == VLEditorTreeViewDefine.TYPE_FOLDER)
                    {
                        VLTreeViewFolderNode folderNode = new VLTreeViewFolderNode(childEditorNode);
                        FillViewTree(folderNode, childEditorNode, ref datas);
                        viewNode.ChildNodes.Add(folderNode);
                        // Setting ParentNode after filling also records ParentId; root folders
                        // never get a ParentNode here.
                        folderNode.ParentNode = viewNode;
                        folderNode.CanHide = true;
                        if (!FolderDatas.Contains(folderNode))
                        {
                            FolderDatas.Add(folderNode);
                        }
                    }
                    else if (childEditorNode.type == VLEditorTreeViewDefine.TYPE_OBJECT)
                    {
                        if (viewNode is VLTreeViewFolderNode)
                        {
                            VLTreeViewDataNode dataNode = PickDataNodeByGuid(childEditorNode.guid, ref datas);
                            if (dataNode != null)
                            {
                                // The saved index is stored now and applied later by SortNode;
                                // until then the child sits in config order.
                                dataNode.Index = childEditorNode.index;
                                dataNode.IsExpand = childEditorNode.isExpand;
                                FillViewTree(dataNode, childEditorNode, ref datas);
                                viewNode.ChildNodes.Add(dataNode);
                                dataNode.ParentNode = viewNode;
                                if (!ItemDatas.Contains(dataNode))
                                {

                                    ItemDatas.Add(dataNode);
                                }
                            }
                            else
                            {
                                Debug.LogWarning("VLTreeViewDataMgrBase.FillViewTree: pick data node failed, guid: " + childEditorNode.guid);
                            }
                        }
                        else
                        {
                            // A found child keeps its place in the list; SortNode later moves it
                            // by the index set here.
                            VLTreeViewDataNode dataNode = FindDataNodeByGuid(childEditorNode.guid, viewNode.ChildNodes);
                            if (dataNode != null)
                            {
                                dataNode.Index = childEditorNode.index;
                                dataNode.IsExpand = childEditorNode.isExpand;
                                FillViewTree(dataNode, childEditorNode, ref datas);
                            }
                            else
                            {
                                Debug.LogWarning("VLTreeViewDataMgrBase.FillViewTree: find data node in child list failed, guid: " + childEditorNode.guid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes and returns the first node with the guid, so an object is placed at most once
        /// even if the config lists its guid twice; null when no node matches.
        /// </summary>
        private VLTreeViewDataNode PickDataNodeByGuid(string guid, ref List<VLTreeViewDataNode> datas)
        {
            VLTreeViewDataNode dataNode = null;
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].Guid == guid)
                {
                    dataNode = datas[i];
                    datas.RemoveAt(i);
                    break;
                }
            }
            return dataNode;
        }

        /// <summary>
        /// Searches only direct children and skips folder nodes; null when none matches.
        /// </summary>
        private VLTreeViewDataNode FindDataNodeByGuid(string guid, List<VLTreeViewNodeBase> datas)
        {
            VLTreeViewDataNode dataNode = null;
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i] is VLTreeViewDataNode)
                {
                    if (datas[i].Guid == guid)
                    {
                        dataNode = datas[i] as VLTreeViewDataNode;
                        break;
                    }
                }
            }
            return dataNode;
        }
        #endregion

        #region Object method
        public abstract bool AddObject(VLTreeViewDataNode soNode);

        /// <summary>
        /// Detaches the node from its parent or from the root list, renumbers what is left, removes
        /// its descendants recursively and then drops it from ItemDatas; returns false only for an
        /// unknown id.
        /// </summary>
        public virtual bool RemoveObejct(string id)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node == null) return false;

            if (node.ParentNode != null)
            {
                node.ParentNode.ChildNodes.Remove(node);
                node.ParentNode.SortIndex();
            }
            else
            {
                VLTreeViewGroupNode groupNode = GetGroupNodeById(node.Id);
                if (groupNode != null)
                {
                    // Data is cleared before the entry leaves GroupDatas, so the discarded wrapper
                    // no longer holds the node.
                    groupNode.Data = null;
                    GroupDatas.Remove(groupNode);
                    // Renumbers the remaining roots, e.g. removing the root at position 1 of 0, 1,
                    // 2 leaves indices 0 and 1.
                    SortGroupIndex();
                }
            }

            // Each child still points to this node as parent, so the recursive call removes it
            // from this list; the loop walks backward so every child is visited.
            for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
            {
                RemoveObejct(node.ChildNodes[i].Id);
            }

            ItemDatas.Remove(node as VLTreeViewDataNode);

            return true;
        }

        /// <summary>
        /// Reparents each listed node under an object node, inserting the i-th at index + i; nodes
        /// already under the target are reordered instead.
        /// </summary>
        public virtual bool MoveToObject(string targetId, List<string> childNodes, bool flag, int index)
        {
            VLTreeViewNodeBase targetNode = GetDataById(targetId);

            if (targetNode is VLTreeViewFolderNode)
            {
                Debug.LogError("VLTreeViewNodeBase Type Error !!!");
                return false;
            }

            if (targetNode == null)
            {
                Debug.LogWarning("targetId is error please check");
                return false;
            }


            for (int i = 0; i < childNodes.Count; i++)
            {
                VLTreeViewNodeBase child = GetDataById(childNodes[i]);

                //--如果目标的子节点中没有child这个对象
                if (!targetNode.ChildNodes.Contains(child))
                {
                    //--如果child有父节点
                    if (child.ParentNode != null)
                    {
                        child.ParentNode.ChildNodes.Remove(child);
                        child.ParentNode.SortIndex();
                    }
                    else
                    {
                        // A parentless child is treated as a root: its root entry is removed and
                        // the remaining roots are renumbered before the child is inserted under
                        // the target.
                        VLTreeViewGroupNode groupNode = GetGroupNodeById(child.Id);
                        if (groupNode != null)
                        {
                            groupNode.Data = null;
                            GroupDatas.Remove(groupNode);
                            SortGroupIndex();
                        }
                    }
                    // Offsetting by i keeps the moved nodes in list order, e.g. index 2 puts three
                    // nodes at 2, 3 and 4; AddChildAt clamps positions past the end.
                    targetNode.AddChildAt(child, index + i);
                    // Set after AddChildAt because AddChildAt does not link the parent; this also
                    // refreshes ParentId.
                    child.ParentNode = targetNode;
                }
                else
                {
                    // Reorder case: child.Index still holds its position before removal, so a
                    // downward move shifts the target back by one, e.g. Index 1 moved to index 4
                    // is reinserted at 3.
                    child.ParentNode.ChildNodes.Remove(child);
                    int changeIndex = 0;
                    if (child.Index < index)
                    {
                        changeIndex = index - 1;
                    }
                    else
                    {
                        changeIndex = index;
                    }

                    // Clamped to 0..Count of the shortened list so the Insert below stays in
                    // range.
                    if (changeIndex < 0)
                        changeIndex = 0;

                    if (changeIndex > child.ParentNode.ChildNodes.Count)
                        changeIndex = child.ParentNode.ChildNodes.Count;

                    child.ParentNode.ChildNodes.Insert(changeIndex, child);
                }

            }

            // Renumbers the target's children; the reorder branch leaves Index values stale until
            // this runs.
            targetNode.SortIndex();
            return true;
        }

        /// <summary>
        /// Applies the same state to the node and its whole subtree; an unknown id leaves node null
        /// and the first assignment throws.
        /// </summary>
        public virtual void SetExpand(string id, bool isExpand)
        {
            VLTreeViewNodeBase node = GetDataById(id);

            node.IsExpand = isExpand;

            List<VLTreeViewNodeBase> childrens = node.GetAllChilds();
            for (int i = 0; i < childrens.Count; i++)
            {
                childrens[i].IsExpand = isExpand;
            }
        }


        public abstract bool RefreshObject(string id);

        #endregion

        #region ItemGroup Method
        /// <summary>
        /// Finds the root entry containing itemId anywhere in its subtree and expands or collapses
        /// that whole root, not only the item.
        /// </summary>
        public virtual void SetItemGroupExpand(string itemId,bool isExpand) {
            VLTreeViewGroupNode node= GetGroupNodeById(itemId);
            node.Data.IsExpand = isExpand;
            List<VLTreeViewNodeBase> childrens = node.Data.GetAllChilds();
            for (int i = 0; i < childrens.Count; i++)
            {
                childrens[i].IsExpand = isExpand;
            }
        }
        #endregion

        #region Folder
        /// <summary>
        /// 跟层级切换，默认插到
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="flag"></param>
        /// <param name="index">层级里的坐标</param>
        /// <returns></returns>
        public virtual bool SetFolderRoot(string folderId, bool flag, int index = -1)
        {
            // GetGroupNodeById returns the root that contains folderId; the first branch handles a
            // folder that is itself that root (a reorder), the second detaches a nested folder and
            // wraps it in a new root entry.
            VLTreeViewGroupNode groupNode = GetGroupNodeById(folderId);
            if (groupNode == null)
                return false;
           
            if (groupNode.Data.Id == folderId)
            {
                if (index == -1)
                {
                    GroupDatas.Remove(groupNode);
                    GroupDatas.Add(groupNode);
                }
                else {
                    GroupDatas.Remove(groupNode);
                    // groupNode.Index is the old position, so after removal a move from 0 to 3
                    // inserts at 2, the slot before the root that was at 3.
                    if (groupNode.Index < index)
                    {
                        GroupDatas.Insert(index - 1, groupNode);
                    }
                    else
                    {
                        GroupDatas.Insert(index, groupNode);
                    }
                }
                
                if (groupNode.Data.ParentNode != null)
                {
                    VLTreeViewNodeBase node = GetDataById(folderId);
                    groupNode.Data.ParentNode.ChildNodes.Remove(node);
                }

                groupNode.Data.ParentNode = null;
            }
            else
            {
                VLTreeViewNodeBase node = GetDataById(folderId);

                if (node.ParentNode != null)
                {
                    node.ParentNode.ChildNodes.Remove(node);
                    node.ParentNode = null;

                    groupNode = new VLTreeViewGroupNode();
                    groupNode.Data = node;
                    if (index == -1)
                    {
                        GroupDatas.Remove(groupNode);
                        GroupDatas.Add(groupNode);
                    }
                    else
                    {
                        GroupDatas.Remove(groupNode);
                        GroupDatas.Insert(index, groupNode);
                    }
                }
            }

            // Renumbers every root, including the new or moved one, so its Index and its node's
            // Index match its position.
            SortGroupIndex();

            return true;
        }

        /// <summary>
        /// 跟层级切换，默认插到
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="flag"></param>
        /// <param name="index">层级里的坐标</param>
        /// <returns></returns>
        public virtual bool SetObjectRoot(string objectId, bool flag, int index = -1)
        {
            // Same steps as SetFolderRoot for object nodes, except that a root object being
            // reordered is also forced expanded.
            VLTreeViewGroupNode groupNode = GetGroupNodeById(objectId);
            if (groupNode == null)
                return false;

            if (groupNode.Data.Id == objectId)
            {
                if (index == -1)
                {
                    GroupDatas.Remove(groupNode);
                    GroupDatas.Add(groupNode);
                }
                else
                {
                    GroupDatas.Remove(groupNode);
                    if (groupNode.Index < index)
                    {
                        GroupDatas.Insert(index - 1, groupNode);
                    }
                    else
                    {
                        GroupDatas.Insert(index, groupNode);
                    }
                }

                if (groupNode.Data.ParentNode != null)
                {
                    VLTreeViewNodeBase node = GetDataById(objectId);
                    groupNode.Data.ParentNode.ChildNodes.Remove(node);
                }
                groupNode.Data.IsExpand = true;
                groupNode.Data.ParentNode = null;
            }
            else
            {
                VLTreeViewNodeBase node = GetDataById(objectId);

                if (node.ParentNode != null)
                {
                    node.ParentNode.ChildNodes.Remove(node);
                    node.ParentNode = null;

                    groupNode = new VLTreeViewGroupNode();
                    groupNode.Data = node;
                    if (index == -1)
                    {
                        GroupDatas.Remove(groupNode);
                        GroupDatas.Add(groupNode);
                    }
                    else
                    {
                        GroupDatas.Remove(groupNode);
                        GroupDatas.Insert(index, groupNode);
                    }
                }
            }

            SortGroupIndex();
            return true;
        }

        /// <summary>
        /// Creates an empty root folder whose Id and Guid are one fresh guid and appends it as the
        /// last root; a missing localization module returns null before anything is registered.
        /// </summary>
        public virtual VLTreeViewGroupNode AddFolder()
        {
            VLTreeViewFolderNode folderNode = new VLTreeViewFolderNode();
            string guid = System.Guid.NewGuid().ToString();
            folderNode.Id = guid;
            folderNode.Guid = guid;
            LocalizationInstance instance = LocalizationManager.GetModuleInstance("HierarchyPlugin");
            if (instance == null)
            {
                Debug.LogError("localizationInstance is null");
                return null;
            }
            // The name is the localized text for the key "Folder" plus FolderDatas.Count + 1, e.g.
            // with two folders registered at any depth the suffix is 3.
            folderNode.Name = instance.Get("Folder") + (FolderDatas.Count + 1);
            folderNode.IsExpand = true;
            folderNode.CanHide = true;
            folderNode.IsHide = false;
            if (!FolderDatas.Contains(folderNode))
            {
                FolderDatas.Add(folderNode);
            }
            VLTreeViewGroupNode node = new VLTreeViewGroupNode();
            node.Data = folderNode;
            // Index is the current root count, the last position, so the numbering stays in step
            // without calling SortGroupIndex.
            node.Index = GroupDatas.Count;
            node.Data.Index = GroupDatas.Count;
            if (!GroupDatas.Contains(node))
            {
                GroupDatas.Add(node);
            }

            return node;
        }

        /// <summary>
        /// Registers a caller-built folder as the last root and overwrites its Index with the root
        /// count; it still returns null when the localization module is missing.
        /// </summary>
        public virtual VLTreeViewGroupNode AddFolder(VLTreeViewFolderNode node)
        {
            LocalizationInstance instance = LocalizationManager.GetModuleInstance("HierarchyPlugin");
            if (instance == null)
            {
                Debug.LogError("localizationInstance is null");
                return null;
            }
            if (!FolderDatas.Contains(node))
            {
                FolderDatas.Add(node);
            }
            VLTreeViewGroupNode vlNode = new VLTreeViewGroupNode();
            vlNode.Data = node;
            vlNode.Index = GroupDatas.Count;
            vlNode.Data.Index = GroupDatas.Count;
            if (!GroupDatas.Contains(vlNode))
            {
                GroupDatas.Add(vlNode);
            }

            return vlNode;
        }

        /// <summary>
        /// With isRemoveChild every descendant is deleted recursively; otherwise each child moves
        /// up one level, into the parent folder if there is one or else to the root list, before
        /// the folder itself is detached and unregistered.
        /// </summary>
        public virtual bool RemoveFolder(string id, bool isRemoveChild = false)
        {
            VLTreeViewNodeBase folderNode = GetDataById(id);
            if (folderNode == null || !(folderNode is VLTreeViewFolderNode))
            {
                return false;
            }

            if (isRemoveChild)
            {
                // Each branch detaches ChildNodes[0] from this folder, so the loop ends once the
                // list is empty.
                while (folderNode.ChildNodes.Count > 0)
                {
                    VLTreeViewNodeBase node = folderNode.ChildNodes[0];
                    if (node is VLTreeViewDataNode)
                    {
                        RemoveObejct(node.Id);
                    }
                    else if (node is VLTreeViewFolderNode)
                    {
                        RemoveFolder(node.Id, true);
                    }
                }
            }
            else
            {
                while (folderNode.ChildNodes.Count > 0)
                {
                    VLTreeViewNodeBase node = folderNode.ChildNodes[0];
                    if (node is VLTreeViewDataNode)
                    {
                        if (folderNode.ParentNode != null && folderNode.ParentNode is VLTreeViewFolderNode)
                        {
                            List<string> chs = new List<string>();
                            chs.Add(node.Id);
                            // MoveToFolder with its default index of -1 appends the child to the
                            // parent folder and removes it from this folder's ChildNodes.
                            MoveToFolder(folderNode.ParentId, chs, true);
                        }
                        else
                        {
                            // Without a parent folder the child becomes a root: SetObjectRoot
                            // finds this folder's root entry, takes its nested branch and appends
                            // the child as a new root.
                            SetObjectRoot(node.Id, false);
                        }
                    }

                    if (node is VLTreeViewFolderNode)
                    {
                        if (folderNode.ParentNode != null && folderNode.ParentNode is VLTreeViewFolderNode)
                        {
                            List<string> chs = new List<string>();
                            chs.Add(node.Id);
                            MoveToFolder(folderNode.ParentId, chs, true);
                        }
                        else
                        {
                            SetFolderRoot(node.Id, false);
                        }
                    }
                }
            }

            // The folder is detached only after its children are relocated, because SetObjectRoot
            // and SetFolderRoot find their root entry through this folder while it is still in the
            // tree.
            if (folderNode.ParentNode != null)
            {
                folderNode.ParentNode.ChildNodes.Remove(folderNode);
                folderNode.ParentNode.SortIndex();
            }
            //--去掉根节点
            else
            {
                VLTreeViewGroupNode groupNode = GetGroupNodeById(folderNode.Id);
                groupNode.Data = null;
                GroupDatas.Remove(groupNode);
                SortGroupIndex();
            }

            //--去掉folder的容器
            if (FolderDatas.Contains(folderNode as VLTreeViewFolderNode))
            {
                FolderDatas.Remove(folderNode as VLTreeViewFolderNode);
            }
            return true;
        }

        /// <summary>
        /// Same reparent-or-reorder steps as MoveToObject, but the target's type is not checked and
        /// index defaults to -1, which appends.
        /// </summary>
        public virtual bool MoveToFolder(string targetId, List<string> childNodes, bool flag, int index = -1)
        {
            VLTreeViewNodeBase targetNode = GetDataById(targetId);

            for (int i = 0; i < childNodes.Count; i++)
            {
                VLTreeViewNodeBase child = GetDataById(childNodes[i]);

                //--如果目标的子节点中没有child这个对象
                if (!targetNode.ChildNodes.Contains(child))
                {
                    //--如果child有父节点
                    if (child.ParentNode != null)
                    {
                        child.ParentNode.ChildNodes.Remove(child);
                        child.ParentNode.SortIndex();
                    }
                    else
                    {
                        VLTreeViewGroupNode groupNode = GetGroupNodeById(child.Id);
                        if (groupNode != null)
                        {
                            groupNode.Data = null;
                            GroupDatas.Remove(groupNode);
                            SortGroupIndex();
                        }
                    }
                    targetNode.AddChildAt(child, index + i);
                    child.ParentNode = targetNode;
                }
                else
                {
                    child.ParentNode.ChildNodes.Remove(child);
                    int changeIndex = 0;
                    // As in MoveToObject, a downward move lands one slot earlier than index
                    // because the child was removed first.
                    if (child.Index < index)
                    {
                        changeIndex = index - 1;
                    }
                    else
                    {
                        changeIndex = index;
                    }

                    if (changeIndex < 0)
                        changeIndex = 0;

                    if (changeIndex > child.ParentNode.ChildNodes.Count)
                        changeIndex = child.ParentNode.ChildNodes.Count;

                    child.ParentNode.ChildNodes.Insert(changeIndex, child);
                }

            }

            targetNode.SortIndex();
            return true;
        }
        #endregion

        /// <summary>
        /// 通过ID获得文件夹节点或者数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public VLTreeViewNodeBase GetDataById(string id)
        {
            // Linear search of the two registries, objects first and then folders; null when the
            // id is in neither.
            for (int i = 0; i < ItemDatas.Count; i++)
            {
                if (ItemDatas[i].Id == id)
                {
                    return ItemDatas[i];
                }
            }

            for (int i = 0; i < FolderDatas.Count; i++)
            {
                if (FolderDatas[i].Id == id)
                {
                    return FolderDatas[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the root entry whose node has the id or holds it anywhere among its descendants,
        /// or null when no root contains it; each root that does not match directly has its whole
        /// subtree flattened, so the cost grows with the tree's size.
        /// </summary>
        public VLTreeViewGroupNode GetGroupNodeById(string id)
        {
            VLTreeViewGroupNode groupNode = null;
            for (int i = 0; i < GroupDatas.Count; i++)
            {
                if (GroupDatas[i].Data.Id == id)
                {
                    groupNode = GroupDatas[i];
                    break;
                }
                else
                {
                    List<VLTreeViewNodeBase> childs = GroupDatas[i].Data.GetAllChilds();
                    for (int j = 0; j < childs.Count; j++)
                    {
                        if (childs[j].Id == id)
                        {
                            groupNode = GroupDatas[i];
                            break;
                        }
                    }
                }
            }
            return groupNode;
        }

        /// <summary>
        /// SetNodeName changes only the display name; both rename methods accept object and folder
        /// ids alike, since GetDataById searches both registries.
        /// </summary>
        public virtual bool RenameObject(string id, string name)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null) {
                node.SetNodeName(name);
                return true;
            }
            return false;
        }
        public virtual bool RenameFolder(string id, string name)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null)
            {
                node.SetNodeName(name);
                return true;
            }
            return false;
        }

        public virtual bool SetNodeIcon(string id, Sprite sprite)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node == null)
            {
                return false;
            }
            node.SpriteIcon = sprite;

            return true;
        }

        /// <summary>
        /// Only this node's flag changes; its descendants keep their own IsHide values.
        /// </summary>
        public virtual void ShowHideObject(string id, bool isHide)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null) { 
                node.IsHide = isHide;
            }
        }
        public virtual void ShowHideFolder(string id, bool isHide)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null)
                node.IsHide = isHide;
        }

        //--object lock/unlock
        public virtual void LockUnlockObject(string id, bool isLock)
        {
            // Only this node's lock changes; its descendants keep their own IsLock values.
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null)
                node.IsLock = isLock;
        }

        //--folder lock
        public virtual void LockUnlockFolder(string id, bool isLock)
        {
            VLTreeViewNodeBase node = GetDataById(id);
            if (node != null)
                node.IsLock = isLock;
        }

        /// <summary>
        /// 排序索引
        /// </summary>
        private void SortGroupIndex()
        {
            // Sets each root entry's Index, and its node's Index, to its list position; root
            // removals and moves call it, while AddFolder sets the last index directly.
            if (GroupDatas == null)
                return;

            for (int i = 0; i < GroupDatas.Count; i++)
            {
                GroupDatas[i].Index = i;
                GroupDatas[i].Data.Index = i;
            }
        }

    }
}
