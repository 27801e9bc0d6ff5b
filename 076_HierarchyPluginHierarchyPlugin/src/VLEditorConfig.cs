/*
 * Plain data shapes for a saved tree view. A config holds a list of root nodes, and each node
 * holds its flags and its own child list, so the tree can nest to any depth.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLEditorConfig
    {
        public List<VLEditorTreeviewNode> treeviewRootList;
    }

    public class VLEditorTreeviewNode
    {
        public int type;
        public string guid;
        public string id;
        public uint oldId;
        public int index;
        public string name;
        public bool isExpand;
        public bool isHide;
        public bool canHide;
        public bool isLock;
        public bool hideLock;
        public List<VLEditorTreeviewNode> childrenList;
    }

    /// <summary>
    /// Gives 0 and 1 as named values for the type field of a node.
    /// </summary>
    public class VLEditorTreeViewDefine
    {
        public const int TYPE_FOLDER = 0;
        public const int TYPE_OBJECT = 1;
    }
}
