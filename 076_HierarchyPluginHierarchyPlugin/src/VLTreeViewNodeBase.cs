/*
 * Base node of the hierarchy tree: holds identity (Id, Guid, OldId), display flags and the parent
 * and child links that the data manager edits. The ParentNode setter keeps ParentId in step, while
 * child Index values are list positions that SortIndex and AddChildAt renumber. GetAllChilds
 * flattens a subtree depth-first for expansion and root lookup, and ContainsIDInChildren searches
 * a subtree for numeric ids.
 */
using EditorHelper = HierarchyPlugin.HierarchyPlugin;
using System.Collections.Generic;
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    /// <summary>
    /// TreeView 结点基类
    /// </summary>
    public class VLTreeViewNodeBase
    {
        #region method

        public VLTreeViewNodeBase()
        {
            
        }

        /// <summary>
        /// Copies only guid, name and index from the saved node; Id is left unset here, and
        /// VLTreeViewFolderNode assigns it from the guid.
        /// </summary>
        public VLTreeViewNodeBase(EditorHelper.VLEditorTreeviewNode node)
        {
            guid = node.guid;
            name = node.name;
            Index = node.index;
        }    
        #endregion

        #region field

        protected string guid;

        protected uint oldId;

        protected string id;

        protected Sprite spriteIcon;

        protected string name;

        protected VLTreeViewNodeBase parentNode;

        protected int index = -1;

        /// <summary>
        /// Empty when the node has no parent; the ParentNode setter keeps it equal to the parent's
        /// Id.
        /// </summary>
        protected string parentId = string.Empty;

        /// <summary>
        /// Starts non-null; the tree code reads ChildNodes.Count without null checks, so a null
        /// list set through the setter would throw on traversal.
        /// </summary>
        protected List<VLTreeViewNodeBase> childNodes = new List<VLTreeViewNodeBase>();

        #endregion

        #region property
        /// <summary>
        /// 索引
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Guid
        /// </summary>
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// 资源ID
        /// </summary>
        public uint OldId {
            get
            {
                return oldId;
            }
            set
            {
                oldId = value;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public string Id {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public Sprite SpriteIcon {
            get {
                return spriteIcon;
            }
            set {
                spriteIcon = value;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public string ParentId {
            get {
                return parentId;
            }
            set {
                parentId = value;
            }
        }


        /// <summary>
        /// The parent's Id is copied at assignment, so ParentId follows a later change of that Id
        /// only if ParentNode is set again.
        /// </summary>
        public VLTreeViewNodeBase ParentNode
        {
            get
            {
                return parentNode;
            }
            set
            {
                if (value == null)
                {
                    parentNode = null;
                    parentId = "";
                }
                else
                {
                    parentNode = value;
                    parentId = parentNode.Id;
                }
            }
        }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<VLTreeViewNodeBase> ChildNodes {
            get
            {
                return childNodes;
            }
            set
            {
                childNodes = value;
            }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand { get; set; }

        /// <summary>
        /// 是否能隐藏
        /// </summary>
        public bool CanHide { get; set; }

        /// <summary>
        /// 是否自带小眼睛等
        /// </summary>
        public bool HideLock { get; set; }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool IsHide { get; set; }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool IsLock { get; set; }

        /// <summary>
        /// 是否为只是提供行为(通过编辑模式生产的)
        /// </summary>
        public bool IsActionObj { get; set; }

        /// <summary>
        /// 是否能动态调整自己的位置（用于联合动作编辑器）
        /// </summary>
        public bool IsCpEditorObj { get; set; }

        /// <summary>
        /// 当前物体是否用于动作编辑展示（用于联合动作编辑器）
        /// </summary>
        public bool IsCpActionEditor { get; set; }

        #endregion 

        #region point to object
        /// <summary>
        /// 获取所有的子节点
        /// </summary>
        public List<VLTreeViewNodeBase> GetAllChilds()
        {
            // Pre-order walk that leaves out this node: for children A (with child A1) and B, the
            // result is A, A1, B.
            List<VLTreeViewNodeBase> allNodes = new List<VLTreeViewNodeBase>();
            for (int i = 0; i < ChildNodes.Count; i++)
            {
                SerChildNodes(ref allNodes, ChildNodes[i]);
            }
            return allNodes;
        }

        /// <summary>
        /// Does not set the child's ParentNode; callers such as MoveToFolder assign it afterward.
        /// </summary>
        public void AddChildAt(VLTreeViewNodeBase node, int index = -1)
        {
            if(index == -1)
            {
                childNodes.Add(node);
                // The append path sets only the new child's Index, since no sibling moved.
                node.Index = childNodes.Count - 1;
            }
            else
            {
                // A position past the end is clamped to an append, e.g. 7 with 3 children inserts
                // at 3; values below -1 reach List.Insert, which throws.
                if (childNodes.Count <= index)
                {
                    index = childNodes.Count; 
                }

                childNodes.Insert(index, node);
                // Renumbers every child so Index matches list position after the insert shifts
                // later siblings.
                SortIndex();
            }
        }


        /// <summary>
        /// Checks this node as well as its descendants; null or empty ids give false.
        /// </summary>
        public bool ContainsIDInChildren(uint[] ids)
        {
            if (ids == null || ids.Length == 0)
                return false;

            return FindIDInChildren(this, ids);
        }

        private bool FindIDInChildren(VLTreeViewNodeBase node, uint[] ids)
        {
            // 检查当前节点是否在 ids 列表中
            uint nodeId;
            // Only Ids that parse as uint can match, e.g. "42" matches 42, while an Id holding a
            // dashed guid string never parses.
            if (uint.TryParse(node.Id, out nodeId) && System.Linq.Enumerable.Contains(ids, nodeId))
                return true;

            // 遍历子节点
            if (node.ChildNodes != null)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (FindIDInChildren(node.ChildNodes[i], ids))
                        return true;
                }
            }

            return false; // 未找到匹配
        }



        /// <summary>
        /// Sets each direct child's Index to its list position; grandchildren are untouched.
        /// </summary>
        public void SortIndex()
        {
            for (int i = 0; i < childNodes.Count; i++)
            {
                childNodes[i].Index = i;
            }
        }

        private void SerChildNodes(ref List<VLTreeViewNodeBase> allNodes, VLTreeViewNodeBase node)
        {
            allNodes.Add(node);

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SerChildNodes(ref allNodes, node.ChildNodes[i]);
            }
        }

        /// <summary>
        /// Changes only the display name; Id and Guid stay the same, so lookups by id still find
        /// the node.
        /// </summary>
        public void SetNodeName(string name)
        {
            this.name = name;
        }
        #endregion
    }
}
