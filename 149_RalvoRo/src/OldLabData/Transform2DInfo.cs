/*
 * Stores a UI RectTransform's anchors, pivot and size, plus a local TransformInfo, as plain floats
 * so they can be saved and later put back. SetTransform2D copies these values from a
 * RectTransform, and ResetTransformInfo writes them back to one.
 */
using UnityEngine;

namespace OldLabData
{
    /// <summary>
    /// Because this is a struct, calling SetTransform2D on a copy leaves the original unchanged;
    /// call it on the field or variable itself.
    /// </summary>
    public struct Transform2DInfo
    {
        public TransformInfo transInfo;
        public float AnchorsMaxX;
        public float AnchorsMaxY;
        public float AnchorsMinX;
        public float AnchorsMinY;
        public float Height;
        public float Width;
        public float PivotX;
        public float PivotY;
        public Vector2 GetAnchorsMax()
        {
            return new Vector2(AnchorsMaxX, AnchorsMaxY);
        }
        public Vector2 GetAnchorsMin()
        {
            return new Vector2(AnchorsMinX, AnchorsMinY);
        }
        public Vector2 GetPivot()
        {
            return new Vector2(PivotX, PivotY);
        }
        public Vector2 GetSize()
        {
            return new Vector2(Width, Height);
        }

        public void SetTransform2D(RectTransform rectTransform)
        {
            // sizeDelta is the size relative to the anchors, so with stretched anchors these are
            // not the rect's full width and height.
            Height = rectTransform.sizeDelta.y;
            Width = rectTransform.sizeDelta.x;

            PivotX = rectTransform.pivot.x;
            PivotY = rectTransform.pivot.y;

            AnchorsMinX = rectTransform.anchorMin.x;
            AnchorsMinY = rectTransform.anchorMin.y;

            AnchorsMaxX = rectTransform.anchorMax.x;
            AnchorsMaxY = rectTransform.anchorMax.y;

            // Position and rotation are taken as local ones (isLocal true).
            transInfo = new TransformInfo(rectTransform, true);
        }

        /// <summary>
        /// Anchors and pivot are set before position, since the local position is turned into an
        /// anchored position against them.
        /// </summary>
        public void ResetTransformInfo(RectTransform trans)
        {
            trans.anchorMax = GetAnchorsMax();
            trans.anchorMin = GetAnchorsMin();
            trans.pivot = GetPivot();

            // Rotation and scale are applied from transInfo exactly as stored.
            trans.localPosition = transInfo.GetPos();
            trans.localScale = transInfo.GetScale();
            trans.localRotation = transInfo.GetRotation();
            // sizeDelta is set last, after the anchors, so it is measured against the anchors just
            // set.
            trans.sizeDelta = new Vector2(Width, Height);
        }
    }
}
