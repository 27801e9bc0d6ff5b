/*
 * MonoBehaviour base for views. OnCreate gives each view a new GUID, and SetUp passes that GUID to
 * its model as the view id, which the model then uses to look the view up. Views also keep a list
 * of child views that are disposed along with them, and can report their size to the nearest
 * parent view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ViewComponent
{
	public class ViewBase : MonoBehaviour, IDisposable
	{
		protected ModelBase model;
		protected string _guid;
        protected ViewEnum viewType;
        protected bool _isShow = false;

		protected List<ViewBase> childViews = new List<ViewBase>();
		
		public string GUID
		{
			get
			{
				return _guid;
			}
		}

        public bool IsShow
        {
            get { return _isShow; }
        }

        public ViewEnum ViewType
        {
            get { return viewType; }
        }

        public GameObject ViewGo
	    {
	        get { return gameObject; }
	    }

        public virtual void OnCreate()
	    {
	        _guid = Guid.NewGuid().ToString();
            viewType = ViewFactory.GetViewEnum(this);
	    }

		public ModelBase Model
		{
            get { return model; }
		}

		public virtual void SetUp(ModelBase model)
		{
			// Any previous model is unbound first, so a view never holds two models; a null model
			// leaves the view unbound.
			UnSetUp();
            
			if (model != null)
			{
				this.model = model;
				model.SetUp(_guid);
			}
		}

		public virtual void UnSetUp()
		{
			if (model != null)
			{
				model.UnSetUp();
				model = null;
			}
		}

		public virtual void SetActive(bool active)
		{
			gameObject.SetActive(active);
            _isShow = active;
        }

		public virtual void SetParent(Transform parent, bool worldStay = false)
		{
			transform.SetParent(parent,worldStay);
			// The view always moves to the end of its new parent; callers that need another
			// position, such as the feedback panel, set the sibling index afterwards.
			transform.SetAsLastSibling();
		}

        protected virtual void OnChildViewSizeChanged(ViewBase childView, Vector2 size)
        {
            
        }

        protected virtual void EmitSizeChangeEvent()
        {
            // GetComponentsInParent includes this view's own GameObject, so the view itself is
            // skipped and only the first other ViewBase up the hierarchy is notified.
            var parents = transform.GetComponentsInParent<ViewBase>();
            for (int i = 0; i < parents.Length; i++)
            {
                if (parents[i] != null && parents[i] != this)
                {
                    var size = (transform as RectTransform).rect.size;
                    parents[i].OnChildViewSizeChanged(this, size);
                    return;
                }
            }
        }

        protected void Add(ViewBase childView)
		{
			childViews.Add(childView);
		}

		public virtual void AddTo(ViewBase target)
		{
			if(target!=null)
			{
				target.Add(this);
			}
		}

		/// <summary>
		/// Children are disposed recursively after this view is unbound and hidden, and the list is
		/// then cleared so a second Dispose does not repeat them.
		/// </summary>
		public virtual void Dispose()
		{
			UnSetUp();
            SetActive(false);

			for (int i = 0; i < childViews.Count; i++) 
			{
				childViews[i].Dispose();
			}
			childViews.Clear();
		}


        public virtual void SetChilds(List<ModelBase> childs)
        { }

        public virtual List<ModelBase> GetChilds()
        {
            return null;
        }
    }
}
