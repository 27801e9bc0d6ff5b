// Part of the Unity engine stand-in: Scrollbar.SetDirection, which also turns the bar's rect when it changes axis.
namespace UnityEngine.UI
{
    public partial class Scrollbar
    {
        public void SetDirection(Direction direction, bool includeRectLayouts)
        {
            bool wasVertical = this.direction == Direction.BottomToTop || this.direction == Direction.TopToBottom;
            bool isVertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
            this.direction = direction;
            // Unity also mirrors the rect when only the reversal changes on the same axis, and
            // flips child layouts too.
            if (!includeRectLayouts || wasVertical == isVertical) return;
            var rect = (RectTransform)transform;
            rect.anchorMin = Flip(rect.anchorMin);
            rect.anchorMax = Flip(rect.anchorMax);
            rect.pivot = Flip(rect.pivot);
            rect.sizeDelta = Flip(rect.sizeDelta);
            rect.anchoredPosition = Flip(rect.anchoredPosition);
        }

        static Vector2 Flip(Vector2 v) { return new Vector2(v.y, v.x); }
    }
}
