/*
 * Scales a toast's icon, label font, label minimum size and layout padding and spacing in
 * proportion to a requested height, measured against a base height of 41. Nothing changes when the
 * Toast's AutoLayout is off.
 */
using UnityEngine;
using UnityEngine.UI;
using MeldeLor.UI;

namespace MeldeLor.UI.ToastInternal {
public class SizeAdaptor : MonoBehaviour {
    private Toast toast;

    void Awake() {
        toast = gameObject.GetComponent<Toast>();
    }

    /// <summary>
    /// 按高度缩放
    /// </summary>
    public void ScaleByHeight (float h)
    {
        if (!toast.AutoLayout)
        {
            return;
        }

        const float baseHeight = 41f;
        // Every size is a base value times h / 41. For h = 82 the scale is 2, giving padding 16, a
        // 32×32 icon, font size 28, a 300×50 minimum label and 16 spacing.
        var scale = h / baseHeight;
        // The int casts truncate: for h = 50 the scale is about 1.22, so the padding is 9 (from
        // 9.76) and the font size 17 (from 17.07).
        var padding = (int) (8f * scale);

        toast.Icon.rectTransform.sizeDelta = new Vector2(16f * scale, 16f * scale);
        toast.Label.fontSize = (int) (14f * scale);

        var element = toast.Label.GetComponent<LayoutElement>();
        element.minWidth = 150f * scale;
        element.minHeight = 25f * scale;

        var group = toast.GetComponent<HorizontalLayoutGroup>();
        group.padding = new RectOffset(padding, padding, padding, padding);
        group.spacing = 8f * scale;
    }
}
}
