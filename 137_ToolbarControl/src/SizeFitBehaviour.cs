/*
 * A ContentSizeFitter that also fires OnChangeChildSize when its RectTransform's sizeDelta really
 * changes. Awake caches the starting size. Each dimensions-change notification is compared against
 * that cache, so a repeat notification at the same size stays silent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ToolbarControl
{
    /// <summary>
    /// 实现适应大小的回调
    /// </summary>
    public class SizeFitBehaviour : ContentSizeFitter
    {
        private Vector2 _size;
        private RectTransform _rects;

        public Action OnChangeChildSize;

        #region

        protected override void Awake()
        {
            base.Awake();

            _rects = transform.GetComponent<RectTransform>();
            _size = _rects.sizeDelta;
        }


        #endregion

        #region

        // 尺寸改变
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            // The cache is updated before the callback runs, so a handler that reads the size sees
            // the new value.
            if (!_rects.sizeDelta.Equals(_size))
            {
                _size = _rects.sizeDelta;
                OnChangeChildSize?.Invoke();
            }
        }

        #endregion
    }
}
