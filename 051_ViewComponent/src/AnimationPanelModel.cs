/*
 * Keeps the panel's show flag and child models in step with a bound AnimationPanelView. Setters
 * store the value and push it to the view, and getters pull it from the view when one is bound, so
 * the cached copy is what survives an unbind. SetUp replays both values into a new view.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ViewComponent
{
	public class AnimationPanelModel : ModelBase 
	{
		private bool _isAnimPanelShow = false;
		private List<ModelBase> _childs = new List<ModelBase>();
		public System.Action<bool> onAnimPanelActiveChangeEvent;

		public bool IsAnimPanelShow
		{
			set
			{
				_isAnimPanelShow = value;
				AnimationPanelView view = GetView<AnimationPanelView>();
				if(view!=null)
				{
					view.ISAnimItemPanelShow = _isAnimPanelShow;
				}
			}
			get
			{
				AnimationPanelView view = GetView<AnimationPanelView>();
				if (view != null)
				{
					_isAnimPanelShow = view.ISAnimItemPanelShow;
				}
				return _isAnimPanelShow;
			}
		}

		public override void SetChilds(List<ModelBase> childs)
		{
			base.SetChilds(childs);
			_childs = childs;
			AnimationPanelView view = GetView<AnimationPanelView>();
			if(view!=null)
			{
				view.SetChilds(childs);
			}
		}

		public override List<ModelBase> GetChilds()
		{
			AnimationPanelView view = GetView<AnimationPanelView>();
			if (view != null)
			{
				_childs = view.GetChilds();
			}
			return _childs;
		}

		public override void SetUp(string viewID)
		{
			base.SetUp(viewID);
			IsAnimPanelShow = _isAnimPanelShow;
			SetChilds(_childs);
		}

		public override void UnSetUp()
		{
			_isAnimPanelShow = IsAnimPanelShow;
			// The list the view returns replaces the cached one and is the list replayed on the
			// next SetUp.
			_childs = GetChilds();
			base.UnSetUp();
		}
	}
}
