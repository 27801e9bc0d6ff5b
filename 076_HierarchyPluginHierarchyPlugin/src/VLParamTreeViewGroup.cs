/*
 * Creates the single root item of a parameter group: a folder when the node's data is a folder
 * node, otherwise a VLParamTreeViewItem that builds its child rows into this group.
 */
using UnityEngine;

namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLParamTreeViewGroup : VLTreeViewGroup
    {
        public VLParamTreeViewGroup(VLTreeViewController controller) : base(controller)
        {
        }

        public override void Init(VLTreeViewGroupNode node)
        {
            VLTreeViewItemBase item = null;
            //如果根节点是文件夹
            if (node.Data is VLTreeViewFolderNode)
            {
                item = new VLTreeViewFolder(TreeViewController);
            }
            else//不是文件夹
            {
                item = new VLParamTreeViewItem(TreeViewController);
            }

            // ParentGroup must be set before Init, because VLParamTreeViewItem.Init calls
            // ParentGroup.AddItem for itself and for each child.
            item.ParentGroup = this;
            item.Init(node.Data);
            item.Layout.Index = 0;

            Layout.Index = node.Index;
            RootId = item.Id;
        }
    }
}
