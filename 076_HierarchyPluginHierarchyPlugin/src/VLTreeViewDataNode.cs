/*
 * Object row in the tree; AddChild appends a node without setting its parent or Index.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLTreeViewDataNode : VLTreeViewNodeBase
    {
        public void AddChild(VLTreeViewDataNode node)
        {
            childNodes.Add(node);
        }
    }
}
