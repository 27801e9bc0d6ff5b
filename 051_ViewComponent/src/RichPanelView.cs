/*
 * Builds a panel of rich content views from a growing list of models. RenderModels appends models
 * and creates their views one at a time, each only after the previous one is attached, so views
 * keep model order. ClearViews and RemoveLastView dispose views and drop matching models. A
 * per-frame check emits a size-change event whenever the panel's size changes while shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace ViewComponent
{
    /// <summary>
    /// 富文本面板
    /// </summary>
    public class RichPanelView : ViewBase
    {
        private List<ModelBase> models = new List<ModelBase>();
        private List<ViewBase> views = new List<ViewBase>();
        private RectTransform _recttransform;

        /// <summary>
        /// Size seen at the last emitted event; starting at zero means the first shown frame with a
        /// non-zero size emits.
        /// </summary>
        private Vector2 _lastRectSize = Vector2.zero; 

        public override void OnCreate()
        {
            base.OnCreate();
            _recttransform = (transform as RectTransform);

            // Polls every frame rather than waiting for an event; AddTo ties the subscription to
            // this object's lifetime.
            Observable.Where(Observable.EveryUpdate(), l => _lastRectSize != _recttransform.sizeDelta && _isShow).Subscribe(l =>
            {
                _lastRectSize = _recttransform.sizeDelta;
                EmitSizeChangeEvent();
            }).AddTo(this);
        }

        /// <summary>
        /// 清除所有的view
        /// </summary>
        public void ClearViews()
        {
            models.Clear();
            for (int i = 0; i < views.Count; i++)
            {
                ViewManager.Instance.Dispose(views[i]);
            }
            views.Clear();
        }

        /// <summary>
        /// 移除最近的一个视图
        /// </summary>
        public void RemoveLastView()
        {
            if (views.Count > 0)
            {
                ViewManager.Instance.Dispose(views[views.Count - 1]);

                models.RemoveAt(models.Count - 1);
                views.RemoveAt(views.Count - 1);
            }
        }

        /// <summary>
        /// 获取所有的models
        /// </summary>
        /// <returns></returns>
        public List<ModelBase> GetModels()
        {
            return models;
        }

        /// <summary>
        /// 渲染所有的数据
        /// </summary>
        /// <param name="renderModels"></param>
        /// <param name="callback"></param>
        public void RenderModels(List<ModelBase> renderModels, Action callback = null)
        {
            // Only the newly added models are rendered. Example: with 3 models already present and
            // 2 added, start is 3 and indices 3 and 4 are built.
            int start = models.Count;
            models.AddRange(renderModels);
            RenderViewsByStep(start, callback);
        }

        /// <summary>
        /// Recurses through the build callback, so the next view is requested only once the
        /// previous one exists; callback runs once, after the last index.
        /// </summary>
        private void RenderViewsByStep(int index, Action callback)
        {
            if (index < models.Count)
            {
                ViewManager.Instance.AutoSetUpView(models[index], (ViewBase view) => 
                {
                    if (view != null)
                    {
                        view.SetParent(transform, false);
                        views.Add(view);
                        RenderViewsByStep(index + 1, callback);
                    }
                    else
                    {
                        // The chain stops here, so later models get no view and callback is never
                        // called.
                        Debug.LogError("RichPanel :: RenderViews : create view " + models[index] + " failed!");
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
