/*
 * Builds the parameter tree view from a list of group nodes. Each node becomes a
 * VLParamTreeViewGroup whose layout joins the shared outer layout group, and each of its items
 * gets OnRentItem so a UI object is made only when the item is rented. Every item is then sized
 * from the folder or item template, each group is fitted and registered for display, and the whole
 * content is fitted, checked for visibility and redrawn.
 */
using UnityEngine;
using System.Collections.Generic;
namespace HierarchyPlugin.HierarchyPlugin
{
    public class VLParamTreeView : VLTreeView
    {
        public override void InitView(List<VLTreeViewGroupNode> datas)
        {
            layoutGroup = new VLTreeViewLayoutGroup();
            layoutGroup.ItemOffset = groupSpacing;
            layoutGroup.LeftTopOffset = groupBorder;
            layoutGroup.SetContent(contentNode);

            for (int i = 0; i < datas.Count; ++i)
            {
                VLTreeViewGroupNode g = datas[i];
                VLTreeViewGroup tvGroup = new VLParamTreeViewGroup(TreeViewController);
                tvGroup.Init(g);
                groupList.Add(tvGroup);

                // The node's Index is carried into the group's layout before it joins the outer
                // layout group.
                tvGroup.Layout.Index = g.Index;
                layoutGroup.Add(tvGroup.Layout);

                //侦听rentItem，当有item需要创建时创建
                for (int j = 0; j < tvGroup.Items.Count; ++j)
                {
                    tvGroup.Items[j].OnRentItem = OnRentItem;
                }
            }

            // Both template sizes are read before the sizing loop, so a folder row gets the folder
            // template's size and every other row gets the item template's size.
            folderSize = folderTempItem.GetComponent<RectTransform>().sizeDelta;
            itemSize = treeviewTempItem.GetComponent<RectTransform>().sizeDelta;

            for (int i = 0; i < groupList.Count; ++i)
            {
                VLTreeViewGroup group = groupList[i];
                for (int j = 0; j < group.Items.Count; ++j)
                {
                    if (group.Items[j] is VLTreeViewFolder)
                    {
                        group.Items[j].Layout.RectSize = folderSize;
                    }
                    else
                    {
                        group.Items[j].Layout.RectSize = itemSize;
                    }
                }
                // Fit works from the item sizes set just above, and the group's own rect then
                // takes the fitted size, so the outer layout sees each group at its real height.
                group.LayoutGroup.Fit();
                group.Layout.RectSize = group.LayoutGroup.Size;
                AddGroupToDisplayHandler(group);
            }
            // The content is put back at the origin before the outer fit, and only after fitting
            // is visibility checked, the view updated and the groups resized.
            contentNode.transform.localPosition = Vector2.zero;
            layoutGroup.Fit();

            displayHandler.CheckDisplay();
            UpdateView();

            ResizeGroups();
        }
    }
}
