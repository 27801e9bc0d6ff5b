/*
 * Adds group-check selection to the tree data manager: SetGroupSelect stores the flag on a
 * parameter node and, when selecting, expands that node and its whole subtree.
 */
using System.Collections.Generic;

namespace HierarchyPlugin.HierarchyPlugin
{
    public abstract class VLParamTreeViewDataMgrBase : VLTreeViewDataMgrBase
    {


        public virtual void SetGroupSelect(string id, bool isSelect)
        {
            // The id must resolve to a VLParamTreeViewDataNode; otherwise data or the as-cast is
            // null and the assignment below throws.
            VLTreeViewNodeBase data = GetDataById(id);
           

            (data as VLParamTreeViewDataNode).IsGroupCkeckd = isSelect; 


            if (isSelect)
            {
                data.IsExpand = isSelect;
                List<VLTreeViewNodeBase> childrens = data.GetAllChilds();
                for (int i = 0; i < childrens.Count; i++)
                {
                    childrens[i].IsExpand = isSelect; 
                }
            }


        
        }
 
    }
}
