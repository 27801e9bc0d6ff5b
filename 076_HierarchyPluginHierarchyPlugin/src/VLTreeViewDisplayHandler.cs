/*
 * Shows or hides tree display items depending on whether they overlap the visible mask area of the
 * scrolled content node. Items register with AddItem and RemoveItem, and no item is listed twice.
 * CheckDisplay makes two passes, first over level ONE items and then over level TWO items. Each
 * item's vertical span, shifted by the content's current local y, is compared with the band from
 * OffsetY down to minus the mask height minus OffsetY.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HierarchyPlugin.HierarchyPlugin
{
	public class VLTreeViewDisplayHandler
	{
		private List<IVLTreeViewDisplayItem> displayList;
		private GameObject ContentNode;
		private RectTransform maskRecttrans;

		/// <summary>
		/// Margin added beyond the top and bottom edges of the mask; items inside it stay shown.
		/// </summary>
		private float OffsetY;
		public VLTreeViewDisplayHandler(GameObject contentRect, RectTransform maskRect)
		{
			this.ContentNode = contentRect;
			this.maskRecttrans = maskRect;

			this.displayList = new List<IVLTreeViewDisplayItem>();
		}

		public void SetOffset(float offsetY)
		{
			this.OffsetY = offsetY;
		}

		public void AddItem(IVLTreeViewDisplayItem item)
		{
			if(item == null)
				return;

			if(!this.displayList.Contains(item))
				this.displayList.Add(item);
		}

		public void RemoveItem(IVLTreeViewDisplayItem item)
		{
			if(item == null)
				return;

			if(this.displayList.Contains(item))
				this.displayList.Remove(item);
		}

		public void Clear()
		{
			this.displayList.Clear();
		}

		public void CheckDisplay()
		{
			this.CheckDisplayByLevel(VLTreeViewDisplayLevel.ONE);
			this.CheckDisplayByLevel(VLTreeViewDisplayLevel.TWO);
		}

		private void CheckDisplayByLevel(VLTreeViewDisplayLevel level)
		{
			float ContentPosY = this.ContentNode.transform.localPosition.y;
			float ContentMaskHeight = this.maskRecttrans.rect.height;

			for(int i = 0; i < this.displayList.Count; i++)
			{
				if(this.displayList[i].GetDisplayLevel() != level)
					continue;

				IVLTreeViewDisplayItem item = this.displayList[i];
				VLTreeViewDisplayData displayData = item.GetDisplayData();
				if(displayData == null)
					continue;

				float posY = displayData.Position.y + ContentPosY;
				float negY = displayData.Position.y - displayData.Size.y + ContentPosY; 

				// An item is hidden only when its top and bottom both lie above OffsetY, or both
				// lie below -(maskHeight + OffsetY). For example, with content y 100 and offset
				// 20, an item at y -50 with height 30 spans 50 to 20; 20 is not above 20, so it
				// stays shown.
				if((posY > this.OffsetY && negY > this.OffsetY) || (posY < -(ContentMaskHeight + this.OffsetY) && negY < -(ContentMaskHeight + this.OffsetY)))
				{
					if(item.IsShowDisplay())
					{
						item.HideDisplay();
					}
				}
				else
				{
					if(!item.IsShowDisplay())
					{
						item.ShowDisplay();
					}
				}
			}
		}
	}
}
