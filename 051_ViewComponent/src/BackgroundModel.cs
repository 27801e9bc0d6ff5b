/*
 * Holds the child models of a background block, such as the one RichPanelUtil builds for a bg tag,
 * and keeps them synced with a bound BackgroundView. They are pushed on SetChilds and SetUp and
 * pulled back on GetChilds and UnSetUp.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ViewComponent
{
	public class BackgroundModel : ModelBase 
	{
		private List<ModelBase> _childItems = new List<ModelBase>();

		public override void SetChilds(List<ModelBase> childs)
		{
			_childItems = childs;
			BackgroundView view = GetView<BackgroundView>();
			if(view!=null)
			{
				view.ChildItems = _childItems;
			}
		}

		public override List<ModelBase> GetChilds()
		{
			BackgroundView view = GetView<BackgroundView>();
			if(view!=null)
			{
				_childItems = view.ChildItems;
			}
			return _childItems;
		}

		public override void SetUp(string viewID)
		{
			base.SetUp(viewID);
			SetChilds(_childItems);
		}

		public override void UnSetUp()
		{
			_childItems = GetChilds();
			base.UnSetUp();
		}
	}
}
