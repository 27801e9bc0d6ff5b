using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ViewComponent
{
    /// <summary>
    /// ul item
    /// </summary>
    public class DivContainerView : ViewBase
    {
        private LayoutElement layoutElement;
        private RectTransform _div;

        /// <summary>
        /// models and views stay index-aligned only after rendering finishes; views fill in
        /// asynchronously one model at a time.
        /// </summary>
        private List<ModelBase> models = new List<ModelBase>();
        private List<ViewBase> views = new List<ViewBase>();

        /// <summary>
        /// ul renader view
        /// </summary>
        public List<ModelBase> ULItems
        {
            get
            {
                return models;
            }
            set
            {
                // Clear disposes the current views before the list is replaced; the list itself
                // is left intact, so the same instance can be passed back.
                Clear();
                models = value;
                RenderItems();
            }
        }

        /// <summary>
        /// 视图创建时候的回调
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            layoutElement = gameObject.GetComponent<LayoutElement>();
            _div = transform.Find("Div").transform as RectTransform;
        }

        /// <summary>
        /// 清除
        /// </summary>
        private void Clear()
        {
            for (int i = 0; i < views.Count; i++)
            {
                ViewManager.Instance.Dispose(views[i]);
            }
            views.Clear();
        }

        /// <summary>
        /// 渲染所有的item
        /// </summary>
        /// <param name="index"></param>
        private void RenderItems(int index = 0)
        {
            if (index < models.Count)
            {
                // Each item is set up only after the previous one's callback, which keeps child
                // order equal to model order.
                ViewManager.Instance.AutoSetUpView(models[index], (ViewBase view) =>
                {
                    view.SetParent(this.transform, false);
                    views.Add(view);
                    // If the callback never fires, later items are never created and the container
                    // size is never updated.
                    RenderItems(index + 1);
                });
            }
            else
            {
                //render item ---over
                UpdateContainerSize();
            }
        }

        /// <summary>
        /// 更新容器的大小
        /// </summary>
        private void UpdateContainerSize()
        {
            //update div size
            LayoutRebuilder.ForceRebuildLayoutImmediate(_div);

            // compute all item size
            float maxHeight = _div.sizeDelta.y;
            for (int i = 0; i < views.Count; i++)
            {
                var view = views[i];
                var rectTransform = view.transform as RectTransform;
                // Each child is rebuilt before its height is read, otherwise sizeDelta can still
                // hold the pre-layout value.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
                // Height is the Div height plus every child height, e.g. Div 40 with children 30
                // and 50 gives 120.
                maxHeight += rectTransform.sizeDelta.y;
            }

            layoutElement.preferredHeight = maxHeight;
        }

    }
}
