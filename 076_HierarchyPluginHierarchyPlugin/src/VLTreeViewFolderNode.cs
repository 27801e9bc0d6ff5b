/*
 * Folder row in the tree. When built from a saved editor node it takes its Id from the saved guid
 * and copies the expand, hide and lock flags.
 */
using EditorHelper = HierarchyPlugin.HierarchyPlugin;
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewFolderNode : VLTreeViewNodeBase
    {
        public VLTreeViewFolderNode()
        {

        }

        public VLTreeViewFolderNode(EditorHelper.VLEditorTreeviewNode node) : base(node)
        {
            guid = node.guid;
            Id = node.guid;
            Index = node.index;
            IsExpand = node.isExpand;
            IsHide = node.isHide;
            Name = node.name;
            IsLock = node.isLock;
        }

        public void AddChild(VLTreeViewDataNode node)
        {
            childNodes.Add(node);
        }
    }
}
