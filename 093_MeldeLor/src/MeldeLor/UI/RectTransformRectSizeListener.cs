/*
 * Reports size changes of a UI element. Awake caches the RectTransform's current width and height.
 * On each dimension-change callback from Unity, the live rect is compared against that cache; only
 * when one side differs is the cache updated and OnSizeChange raised with the new width and
 * height.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MeldeLor.UI
{
    /// <summary>
    /// 矩形大小监听，自带事件
    /// </summary>
    public class RectTransformRectSizeListener : UIBehaviour
    {
        /// <summary>
        /// 宽高尺寸变化事件
        /// </summary>
        public Action<float, float> OnSizeChange;

        private float _width;
        private float _height;

        private RectTransform _rectTransform;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = transform as RectTransform;
            if (_rectTransform == null) return;
            _width = _rectTransform.rect.width;
            _height = _rectTransform.rect.height;
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            // Differences at or below Mathf.Epsilon count as no change, so a callback that arrives
            // with the same size does not raise the event.
            if (Math.Abs(_width - _rectTransform.rect.width) > Mathf.Epsilon ||
                Math.Abs(_height - _rectTransform.rect.height) > Mathf.Epsilon)
            {
                _width = _rectTransform.rect.width;
                _height = _rectTransform.rect.height;
                OnSizeChange?.Invoke(_width, _height);
            }
        }
    }
}
