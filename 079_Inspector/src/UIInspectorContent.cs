/*
 * Hosts an inspector on a RectTransform. Show and Clear go to a UI.Inspector created on first use,
 * bound to the shared InspectorContextCache and to this object as its IInspectorTransform. Each
 * LateUpdate passes the RectTransform's current size to the inspector as its layout area. It then
 * sets the RectTransform height to the inspector's minimum layout height and finally asks the
 * inspector to check whether to repaint.
 */
using System.Linq;
using Inspector.UI;
using UnityEngine;

namespace Inspector {
    class UIInspectorContent : MonoBehaviour, IUIInspectorContent, IInspectorTransform {
        private RectTransform _rectTransform;
        private IInspector _inspector;

        private RectTransform rectTransform {
            // The component lookup runs on first access and the result is kept in _rectTransform
            // for later frames.
            get { return _rectTransform ?? (_rectTransform = this.GetComponent<RectTransform>()); }
        }


        private IInspector inspector {
            get {
                return _inspector ?? (_inspector = new UI.Inspector(InspectorContextCache.Instance, this));
            }
        }


        public void Show(object[] targets) {
            // The targets array is copied into a new List before Handle, so later changes to the
            // caller's array do not reach the inspector.
            inspector.Handle(targets.ToList());
        }

        public void Clear() {
            inspector.Clear();
        }

        /// <summary>
        /// Satisfies IInspectorTransform by returning this object's transform, which is the one
        /// given to UI.Inspector at construction.
        /// </summary>
        public Transform GeTransform() {
            return this.transform;
        }

        void LateUpdate() {
            UpdateLayout();
            CheckRepaint();
        }

        private void UpdateLayout() {
            this.inspector.LayoutArea = rectTransform.rect.size;
            VerticalFit();
        }

        private void CheckRepaint()
        {
            this.inspector.CheckRepaint();
        }

        private void VerticalFit() {
            Vector2 minSize = this.inspector.LayoutMinArea;
            // Returning early when the height already matches avoids writing sizeDelta on every
            // frame.
            if (rectTransform.sizeDelta.y == minSize.y) return;

            Vector2 size = rectTransform.sizeDelta;
            // Only the height is replaced. For example, a sizeDelta of (300, 120) with a minimum
            // layout height of 80 becomes (300, 80).
            size.y = minSize.y;
            rectTransform.sizeDelta = size;
        }
    }
}
