/*
 * Base for models that are bound to views by id. A model knows its view only through _viewID,
 * which ViewManager resolves on every access, so an unbound model just caches its state.
 * Subclasses override SetUp and UnSetUp to replay and capture their own fields around the base
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;
namespace ViewComponent
{
	public class ModelBase
	{
		protected string _viewID;

		public bool IsSetuped
		{
			get
			{
				return !string.IsNullOrEmpty(_viewID);
			}
		}

		protected bool _bShow = true;
		public bool BShow
		{
			set
			{
				_bShow = value;
				var view = GetView<ViewBase>();
				if(view!=null)
				{
					view.SetActive(_bShow);
				}
			}
			get
			{
				var view = GetView<ViewBase>();
				if(view!=null)
				{
					_bShow = view.IsShow;
				}
				return _bShow;
			}
		}

		//绑定
		public virtual void SetUp(string viewID)
		{
			_viewID = viewID;
			BShow = _bShow;
		}
		//解绑
		public virtual void UnSetUp()
		{
			_bShow = BShow;
			_viewID = string.Empty;
		}

		public T GetView<T>() where T:ViewBase
		{
			return ViewManager.Instance.GetViewById<T>(_viewID);
		}

		public virtual void SetChilds(List<ModelBase> childs)
		{}

		public virtual List<ModelBase> GetChilds()
		{
			return null;
		}
	}
}
