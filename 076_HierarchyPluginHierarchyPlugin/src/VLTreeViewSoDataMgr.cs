using System;
using System.Collections.Generic;
using UnityEngine;
using Microsoft.International.Converters.PinYinConverter;
using System.Linq;
using MessageHelper = Welrazo.MessageHelper;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// Tree data manager for nodes loaded from saved data. It adds its own callbacks and broadcast
    /// messages on top of the base tree operations.
    /// </summary>
    public class VLTreeViewSoDataMgr : VLTreeViewDataMgrBase
    {
        /// <summary>
        /// Arguments are the target parent id and the moved node ids. An empty target id means the
        /// nodes were made roots.
        /// </summary>
        public System.Action<string, List<string>> NodeChangeAction;
        /// <summary>
        /// Receives the id of a node just made a root. It fires whether or not flag is set.
        /// </summary>
        public System.Action<string> RootNodeAction;
        /// <summary>
        /// Receives one call per data child when a folder is removed with its children.
        /// </summary>
        public System.Action<string> DelNodeAction;

        /// <summary>
        /// A node whose Id is already known is rejected. Otherwise it is marked expanded and gets
        /// its own group, indexed by the current group count.
        /// </summary>
        public override bool AddObject(VLTreeViewDataNode dataNode)
        {
            if (dataNode != null && GetDataById(dataNode.Id) != null)
            {
                return false;
            }
            dataNode.IsExpand = true;
            if(!ItemDatas.Contains(dataNode))
            {
                ItemDatas.Add(dataNode);
                VLTreeViewGroupNode group = new VLTreeViewGroupNode();
                group.Data = dataNode;
                group.Index = GroupDatas.Count;
                GroupDatas.Add(group);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only confirms that the id belongs to a data node; nothing else changes.
        /// </summary>
        public override bool RefreshObject(string id)
        {
            VLTreeViewNodeBase cd = GetDataById(id);
            if (!(cd is VLTreeViewDataNode))
            {
                return false;
            }
            return true;
        }

        public override void InitData()
        {
        }

        /// <summary>
        /// ItemDatas receives every node, but GroupDatas is replaced by groups built only from root
        /// nodes. SortDatas must run first because it links children to parents and returns the
        /// roots.
        /// </summary>
        public void InitSortData(List<VLTreeViewDataNode> sortDataBases)
        {
            ItemDatas.AddRange(sortDataBases);
            List<VLTreeViewDataNode> removeDatas = SortDatas(sortDataBases);
            VLEditorConfig config = VLEditorConfigMgr.Instance().Config;
            List<VLTreeViewGroupNode> sortedData = SortFloder(removeDatas, config);
            GroupDatas = sortedData;
        }

        /// <summary>
        /// Nodes with an empty ParentId, or whose parent is not in this list, become roots and keep
        /// their list position as Index. Example: [A, B(parent A), C(parent X, absent)] gives roots
        /// A at 0 and C at 2, with B under A.
        /// </summary>
        List<VLTreeViewDataNode> SortDatas(List<VLTreeViewDataNode> soNodeList)
        {
            List<VLTreeViewDataNode> rootNodeList = new List<VLTreeViewDataNode>();
            for (int i = 0; i < soNodeList.Count; i++)
            {
                VLTreeViewDataNode cNode = soNodeList[i];
                if (cNode.ParentId != string.Empty)
                {
                    VLTreeViewDataNode parentNode = GetNodeRefByID(soNodeList, cNode.ParentId);
                    if (parentNode != null)
                    {
                        cNode.ParentNode = parentNode;
                        parentNode.AddChild(cNode);
                        parentNode.SortIndex();
                        continue;
                    }
                }
                soNodeList[i].Index = i;
                rootNodeList.Add(soNodeList[i]);
            }
            return rootNodeList;
        }

        /// <summary>
        /// Linear scan; the first node with the id wins, and null is returned when none has it.
        /// </summary>
        VLTreeViewDataNode GetNodeRefByID(List<VLTreeViewDataNode> soNodeList, string id)
        {
            VLTreeViewDataNode cd = null;
            for(int i = 0;i < soNodeList.Count;i++)
            {
                if(soNodeList[i].Id == id)
                {
                    cd = soNodeList[i];
                    break;
                }
            }
            return cd;
        }

        public override void UpdateEditorConfig(VLEditorConfig config)
        {
            VLEditorConfigMgr.Instance().PushConfig(config);
        }

        /// <summary>
        /// With isRemoveChild, data children are only announced through DelNodeAction. Sub-folders
        /// recurse first, and the base call does the removal.
        /// </summary>
        public override bool RemoveFolder(string id, bool isRemoveChild = false)
        {
            VLTreeViewNodeBase dataNode = GetDataById(id);
            if (isRemoveChild)
            {
                // Walking from the end keeps unvisited indices valid if a handler removes entries
                // from ChildNodes.
                for (int i = dataNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    VLTreeViewNodeBase data = dataNode.ChildNodes[i];
                    if (data is VLTreeViewDataNode)
                    {
                        string gameObjectId = data.Id;
                        if (DelNodeAction != null)
                        {
                            DelNodeAction(gameObjectId);
                        }
                    }
                    else if (data is VLTreeViewFolderNode)
                    {
                        RemoveFolder(data.Id, true);
                    }
                }
            }
            return base.RemoveFolder(id, isRemoveChild);
        }

        /// <summary>
        /// The callback runs before the base move, and only when flag is true.
        /// </summary>
        public override bool MoveToFolder(string targetId, List<string> childNodes, bool flag, int index = -1)
        {
            if(NodeChangeAction != null && flag)
            {
                NodeChangeAction(targetId, childNodes);
            }
            return base.MoveToFolder(targetId, childNodes, flag, index);
        }

        public bool IsCPEditor(string childNodeID)
        {
            VLTreeViewNodeBase data = GetDataById(childNodeID);
            if (data.IsCpEditorObj) return true;
            if (data.IsCpActionEditor) return true;
            return false;
        }

        /// <summary>
        /// Nothing moves if any node carries a CP flag. Here the callback runs after the base move,
        /// and the broadcast is sent even when flag is false.
        /// </summary>
        public override bool MoveToObject(string targetId, List<string> childNodes, bool flag, int index = -1)
        {
            if (!IsCanBeParent(targetId, childNodes))
            {
                return false;
            }

            //移动的层级中包含CP属性的物体，不允许拖动
            for (int i = 0; i < childNodes.Count; ++i)
            {
                if (IsCPEditor(childNodes[i])) return false;
            }
            base.MoveToObject(targetId, childNodes, flag, index);

            if (NodeChangeAction != null && flag)
            {
                NodeChangeAction(targetId, childNodes);
            }

            // Payload order is target id, then the moved id list.
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Node_Change", new object[]{targetId,childNodes});
            return true;
        }

        private bool IsCanBeParent(string targetId, List<string> childNodes)
        {
            return true;
        }

        public override bool RenameObject(string id, string name)
        {
            base.RenameObject(id, name);
            return true;
        }

        public override void ShowHideObject(string id, bool isHide)
        {
            base.ShowHideObject(id, isHide);
        }

        /// <summary>
        /// Returns true whatever the base call reports. RootNodeAction and the broadcast always
        /// fire; NodeChangeAction fires only with flag, using an empty target id.
        /// </summary>
        public override bool SetFolderRoot(string folderId, bool flag, int index = -1)
        {
            base.SetFolderRoot(folderId, flag, index);
            if(RootNodeAction != null)
            {
                RootNodeAction(folderId);
            }
            if(NodeChangeAction != null && flag)
            {
                List<string> childNodeId = new List<string>();
                childNodeId.Add(folderId);
                NodeChangeAction("",childNodeId);
            }
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Root_Node_Change", new object[]{folderId});
            return true;
        }

        /// <summary>
        /// Same notification order and rules as SetFolderRoot.
        /// </summary>
        public override bool SetObjectRoot(string objectId, bool flag, int index = -1)
        {
            base.SetObjectRoot(objectId, flag, index);
            if (RootNodeAction != null)
            {
                RootNodeAction(objectId);
            }
            if (NodeChangeAction != null && flag)
            {
                List<string> childNodeId = new List<string>();
                childNodeId.Add(objectId);
                NodeChangeAction("", childNodeId);
            }
            MessageHelper.MessageHelper.BroadcastMsg("Hierarchy_Plugin_Root_Node_Change", new object[] { objectId });
            return true;
        }

        public override void LockUnlockObject(string id, bool isLock)
        {
            base.LockUnlockObject(id, isLock);
        }
    }
}
