// Part of the Unity engine stand-in: DrivenRectTransformTracker, which in Unity only locks driven RectTransform
// properties in the Inspector; here it remembers what it drives.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Flags]
    public enum DrivenTransformProperties
    {
        None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPositionZ = 8, Rotation = 16, ScaleX = 32, ScaleY = 64, ScaleZ = 128,
        AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, SizeDeltaX = 4096, SizeDeltaY = 8192, PivotX = 16384, PivotY = 32768,
        AnchoredPosition = 6, AnchoredPosition3D = 14, Scale = 224, AnchorMin = 768, AnchorMax = 3072, Anchors = 3840, SizeDelta = 12288, Pivot = 49152
    }

    public partial struct DrivenRectTransformTracker
    {
        List<KeyValuePair<RectTransform, DrivenTransformProperties>> m_Tracked;
        /// <summary>
        /// The driver is ignored in this stub, whereas Unity's editor records it as the object that
        /// drives the rectangle's properties.
        /// </summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (m_Tracked == null) m_Tracked = new List<KeyValuePair<RectTransform, DrivenTransformProperties>>();
            m_Tracked.Add(new KeyValuePair<RectTransform, DrivenTransformProperties>(rectTransform, drivenProperties));
        }
        public void Clear() { if (m_Tracked != null) m_Tracked.Clear(); }
    }
}
