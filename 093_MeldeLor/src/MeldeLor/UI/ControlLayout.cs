/*
 * Holds a control's transform and RectTransform values as serializable fields: the RectTransform
 * constructor copies them from a live object and ApplyTo writes them onto a target, the rect part
 * only when the target is a RectTransform.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// A control's place as saved with it: the local transform and the RectTransform values. Capture reads them from an
    /// object, ApplyTo writes them back.
    /// </summary>
    [Serializable]
    public class ControlLayout
    {
        /// <summary>
        /// Defaults are zero position, no rotation and unit scale.
        /// </summary>
        public Vector3 LocalPosition = Vector3.zero;
        public Quaternion LocalRoation = Quaternion.identity;
        public Vector3 LocalScale = Vector3.one;
        public ControlRectTransform RectTransform = new ControlRectTransform();

        public ControlLayout()
        {
        }

        public ControlLayout(RectTransform rectTransform)
        {
            if (rectTransform == null) throw new ArgumentNullException("rectTransform");
            LocalPosition = rectTransform.localPosition;
            LocalRoation = rectTransform.localRotation;
            LocalScale = rectTransform.localScale;
            // All values come from the same rect, so applying them back in ApplyTo's order
            // reproduces it.
            RectTransform = new ControlRectTransform
            {
                AnchorMin = rectTransform.anchorMin,
                AnchorMax = rectTransform.anchorMax,
                OffestMin = rectTransform.offsetMin,
                OffestMax = rectTransform.offsetMax,
                Pivot = rectTransform.pivot,
                SizeDelta = rectTransform.sizeDelta,
                Anchor3DPosition = rectTransform.anchoredPosition3D,
            };
        }

        /// <summary>The transform first, then anchors, pivot, size, offsets and the anchored position, each later value winning.</summary>
        public void ApplyTo(Transform target)
        {
            if (target == null) throw new ArgumentNullException("target");
            target.localPosition = LocalPosition;
            target.localRotation = LocalRoation;
            target.localScale = LocalScale;
            // A plain Transform only gets the three local values.
            var rt = target as RectTransform;
            // A null RectTransform field also stops here, after the local values are written.
            if (rt == null || RectTransform == null) return;
            rt.anchorMin = RectTransform.AnchorMin;
            rt.anchorMax = RectTransform.AnchorMax;
            rt.pivot = RectTransform.Pivot;
            // The offsets set next change size and position again, so they take over from
            // SizeDelta; taken from one captured rect they agree with it.
            rt.sizeDelta = RectTransform.SizeDelta;
            rt.offsetMax = RectTransform.OffestMax;
            rt.offsetMin = RectTransform.OffestMin;
            // Set last, it fixes the final position and overrides the LocalPosition written above.
            rt.anchoredPosition3D = RectTransform.Anchor3DPosition;
        }
    }

    /// <summary>The RectTransform values of a ControlLayout.</summary>
    [Serializable]
    public class ControlRectTransform
    {
        /// <summary>
        /// Defaults: anchors and pivot at the centre, zero offsets, size and position.
        /// </summary>
        public Vector2 AnchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 AnchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 OffestMin;
        public Vector2 OffestMax;
        public Vector2 Pivot = new Vector2(0.5f, 0.5f);
        public Vector2 SizeDelta;
        public Vector3 Anchor3DPosition;
    }
}
