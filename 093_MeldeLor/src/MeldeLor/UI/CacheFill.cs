/*
 * Sizes its own RectTransform like a fill bar by setting its anchors: setting Ratio rewrites the
 * anchors so the anchor box covers that fraction of the parent's width. While the component is
 * enabled, a DrivenRectTransformTracker claims the anchors so the Inspector shows them as driven,
 * and disabling or destroying the component releases that claim.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class CacheFill : MonoBehaviour
    {
        /// <summary>
        /// Tracker for the anchors.
        /// </summary> 
        private DrivenRectTransformTracker _tracker;

        /// <summary>
        /// Fraction of the parent the anchor box spans, stored exactly as given with no clamping.
        /// </summary>
        private float _ratio = 0f;

        /// <summary>
        /// Get or set the Ratio.
        /// </summary>
        public float Ratio
        {
            // Example: Ratio = 0.25 gives anchorMin (0,0) and anchorMax (0.25,1), so the anchor
            // box covers the left quarter of the parent at full height.
            set
            {
                _ratio = value;
                UpdateAnchors(Direction.Horizontal);
            }
            get { return _ratio; }
        }



        private RectTransform _rectTransform = null;


        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();

        }

        private void OnEnable()
        {
            AddTracker();
        }

        private void OnDisable()
        {
            ClearTracker();
        }

        private void OnDestroy()
        {
            ClearTracker();
        }

        private void UpdateAnchors(Direction direction)
        {
            Vector2 anchorMin = Vector2.zero;
            Vector2 anchorMax = Vector2.one;


            if (direction == Direction.Horizontal)
            {
                // The enum's integer value indexes the vector component, so it must be 0 or 1 or
                // the Vector2 indexer throws.
                anchorMax[(int)direction] = _ratio;
            }
            else if (direction == Direction.Vertical)
            {
                anchorMin[(int)direction] = _ratio;
            }

            // Ratio can be set before Awake has cached the component, so it is fetched here on
            // demand.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            _rectTransform.anchorMax = anchorMax;
            _rectTransform.anchorMin = anchorMin;
        }
        private void ClearTracker()
        {
            _tracker.Clear();
        }

        /// <summary>
        /// Add a tracker.
        /// </summary>
        private void AddTracker()
        {
            _tracker.Add(this, _rectTransform, DrivenTransformProperties.Anchors);

        }

    }
}
