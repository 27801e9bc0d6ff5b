/*
 * Holds the item models of a list container, created by RichPanelUtil for a ul tag, and mirrors
 * them into a bound DivContainerView's ULItems. It reads them back on GetChilds and before
 * unbinding, so the cached list stays current.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ViewComponent
{
	public class DivContainerModel : ModelBase 
	{
		private List<ModelBase> _ulItems = new List<ModelBase>();
		
		public override void SetChilds(List<ModelBase> childs)
		{
			_ulItems = childs;
			DivContainerView view = GetView<DivContainerView>();
			if(view!=null)
			{
				view.ULItems = _ulItems;
			}
		}

		public override List<ModelBase> GetChilds()
		{
			DivContainerView view = GetView<DivContainerView>();
			if(view!=null)
			{
				_ulItems = view.ULItems;
			}
			return _ulItems;
		}

		public override void SetUp(string viewID)
		{
			base.SetUp(viewID);
			SetChilds(_ulItems);
		}

		public override void UnSetUp()
		{
			_ulItems = GetChilds();
			base.UnSetUp();
		}
	}
}
