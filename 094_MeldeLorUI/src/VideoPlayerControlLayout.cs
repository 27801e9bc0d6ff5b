/*
 * Records every layout property of a RectTransform when the object is built, such as before a
 * player goes full screen. RefreshLayout writes the same values back onto a RectTransform. Nothing
 * is read again after construction, so a layout change made later is lost when RefreshLayout runs.
 */
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The layout of a player's RectTransform when it is taken (before full screen), put back by RefreshLayout.
    /// </summary>
    public class VideoPlayerControlLayout
    {
        private readonly Vector2 _anchorMin;
        private readonly Vector2 _anchorMax;
        private readonly Vector2 _pivot;
        private readonly Vector2 _offsetMin;
        private readonly Vector2 _offsetMax;
        private readonly Vector3 _anchoredPosition3D;
        private readonly Quaternion _localRotation;
        private readonly Vector3 _localScale;

        public VideoPlayerControlLayout(RectTransform rectTransform)
        {
            // The values are copied into readonly fields, so the snapshot is fixed for the life of
            // this object.
            _anchorMin = rectTransform.anchorMin;
            _anchorMax = rectTransform.anchorMax;
            _pivot = rectTransform.pivot;
            _offsetMin = rectTransform.offsetMin;
            _offsetMax = rectTransform.offsetMax;
            _anchoredPosition3D = rectTransform.anchoredPosition3D;
            _localRotation = rectTransform.localRotation;
            _localScale = rectTransform.localScale;
        }

        public void RefreshLayout(RectTransform rectTransform)
        {
            // Anchors and pivot are set before the offsets, because offsets are measured from the
            // anchors. anchoredPosition3D is written after the offsets, so its recorded position
            // is the one that wins.
            rectTransform.anchorMin = _anchorMin;
            rectTransform.anchorMax = _anchorMax;
            rectTransform.pivot = _pivot;
            rectTransform.offsetMin = _offsetMin;
            rectTransform.offsetMax = _offsetMax;
            rectTransform.anchoredPosition3D = _anchoredPosition3D;
            rectTransform.localRotation = _localRotation;
            rectTransform.localScale = _localScale;
        }
    }
}
