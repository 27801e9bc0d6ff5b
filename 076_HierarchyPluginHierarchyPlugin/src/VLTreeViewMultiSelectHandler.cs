/*
 * Keeps the ordered list of selected tree items and sets each item's state so that a lone
 * selection shows SINGLESELECT and two or more show MULTISELECT. AddSingle replaces the selection,
 * AddMulti toggles one item in or out, and Clear resets everything to NOSELECT. CurSelect returns
 * the live list itself, which callers read and sometimes add to directly.
 */
using System.Collections.Generic;


namespace HierarchyPlugin.HierarchyPlugin
{
	public class VLTreeViewMultiSelectHandler
	{
		private List<IVLTreeViewMultiSelectItem> selectedList = new List<IVLTreeViewMultiSelectItem>();

		public List<IVLTreeViewMultiSelectItem> CurSelect { get { return selectedList; } }

		public VLTreeViewMultiSelectHandler()
		{

		}

		/// <summary>
		/// Does nothing if the item is already selected, even when other items are selected with
		/// it, so the selection is not narrowed to that item.
		/// </summary>
		public void AddSingle(IVLTreeViewMultiSelectItem item)
		{	
			if(!selectedList.Contains(item))
			{
				for(int i = 0; i < selectedList.Count; i++)
				{
					selectedList[i].SetState(VLTreeViewSelectState.NOSELECT);
				}
				selectedList.Clear();
				selectedList.Add(item);
				item.SetState(VLTreeViewSelectState.SINGLESELECT);	
			}
		}

		public bool IsContainInSelList(IVLTreeViewMultiSelectItem item)
		{
			return selectedList.Contains(item);
		}

		/// <summary>
		/// During a drag, an item that is already selected stays selected; without a drag it is
		/// toggled off.
		/// </summary>
		public void AddMulti(IVLTreeViewMultiSelectItem item,bool isDrag)
		{
			if(!selectedList.Contains(item))
			{
				AddSelectItem(item);
			}
			else
			{
				if(!isDrag)
				{
					RemoveSelectItem(item);
				}
			}
		}

		public void RemoveMulti(IVLTreeViewMultiSelectItem item)
		{
			if(selectedList.Contains(item))
			{
				RemoveSelectItem(item);
			}
		}

		public void Clear()
		{
			for(int i = 0; i < selectedList.Count; i++)
			{
				selectedList[i].SetState(VLTreeViewSelectState.NOSELECT);
			}
			selectedList.Clear();
		}

		private void AddSelectItem(IVLTreeViewMultiSelectItem item)
		{
			selectedList.Add(item);

			if(selectedList.Count > 1)
			{
				item.SetState(VLTreeViewSelectState.MULTISELECT);
			}
			else
			{
				item.SetState(VLTreeViewSelectState.SINGLESELECT);
			}

			// When the second item arrives, the first changes from SINGLESELECT to MULTISELECT;
			// later additions only set their own state.
			if(selectedList.Count == 2)
			{
				selectedList[0].SetState(VLTreeViewSelectState.MULTISELECT);
			}
		}

		private void RemoveSelectItem(IVLTreeViewMultiSelectItem item)
		{
			selectedList.Remove(item);

			item.SetState(VLTreeViewSelectState.NOSELECT);

			// When one item is left, it goes back to SINGLESELECT.
			if(selectedList.Count == 1)
			{
				selectedList[0].SetState(VLTreeViewSelectState.SINGLESELECT);
			}
		}
	}
}
