/*
 * Holds a list of child models and renders each one through ViewManager as a view parented
 * directly under this object's transform. Assigning ChildItems returns the previous views to the
 * pool and rebuilds from the new list, one item at a time in list order.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using System;
using UnityEngine.UI;

namespace ViewComponent
{
    public class BackgroundView : ViewBase
    {
        private List<ModelBase> models = new List<ModelBase>();
        private List<ViewBase> views = new List<ViewBase>();

        public List<ModelBase> ChildItems
        {
            // Clear disposes the old views, without emptying the old list, before it is replaced.
            set { Clear(); models = value; RenderItems(); }
            get { return models; }
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        private void Clear()
        {
            for (int i = 0; i < views.Count; i++)
            {
                ViewManager.Instance.Dispose(views[i]);
            }
            views.Clear();
        }

        /// <summary>
        /// The recursion advances only from inside the setup callback, so the next view is
        /// requested after the previous one exists; when index reaches models.Count the chain ends.
        /// </summary>
        private void RenderItems(int index = 0)
        {
            if (index < models.Count)
            {
                ViewManager.Instance.AutoSetUpView(models[index], (view) =>
                {
                    view.SetParent(transform, false);
                    views.Add(view);
                    RenderItems(index + 1);
                });
            }
            else
            {
                UpdateContainerSize();
            }
        }

        private void UpdateContainerSize()
        {
        }
    }
}
