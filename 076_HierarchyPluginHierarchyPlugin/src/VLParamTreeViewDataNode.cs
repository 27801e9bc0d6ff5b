/*
 * Object data node with an extra group-check flag, set by SetGroupSelect.
 */
using EditorHelper = HierarchyPlugin.HierarchyPlugin;
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin {
    public class VLParamTreeViewDataNode : VLTreeViewDataNode
    {
        public bool IsGroupCkeckd { get; set; }

    }
}
