/*
 * Assembles a scroll view by hand: a root holding a masked viewport with a content child, plus
 * scrollbars docked to the bottom and right edges. Once the rects are laid out, a ScrollRect on
 * the root is wired to the content, the viewport and both bars. The background and mask images are
 * added last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class ScrollViewFactory
    {
        public static GameObject Create()
        {
            // Create GOs Hierarchy
            GameObject scrollViewRoot = Factory.CreateUIRoot("Scroll View");

            GameObject viewport = Factory.CreateUIObject("Viewport", scrollViewRoot);

            GameObject content = Factory.CreateUIObject("Content", viewport);

            GameObject horizontalScrollbar = Factory.CreateScrollbar();
            horizontalScrollbar.name = "Scrollbar Horizontal";
            Factory.SetParentAndAlign(horizontalScrollbar, scrollViewRoot);
            RectTransform hScrollbarRT = horizontalScrollbar.GetComponent<RectTransform>();
            // The width set here is replaced four lines below, so only the height of 20 survives.
            // Because the anchors span the bottom edge, a width delta of 0 makes the bar run the
            // full width.
            hScrollbarRT.sizeDelta = new Vector2(160, 20);
            hScrollbarRT.anchorMin = Vector2.zero;
            hScrollbarRT.anchorMax = Vector2.right;
            hScrollbarRT.pivot = Vector2.zero;
            hScrollbarRT.sizeDelta = new Vector2(0, hScrollbarRT.sizeDelta.y);

            GameObject verticalScrollbar = Factory.CreateScrollbar();
            verticalScrollbar.name = "Scrollbar Vertical";
            Factory.SetParentAndAlign(verticalScrollbar, scrollViewRoot);
            // Passing true also flips the bar's layout axes, so a scrollbar built horizontally
            // becomes vertical before its rect is set.
            verticalScrollbar.GetComponent<Scrollbar>().SetDirection(Scrollbar.Direction.BottomToTop, true);
            RectTransform vScrollbarRT = verticalScrollbar.GetComponent<RectTransform>();
            // Only the width of 20 is kept. Anchored along the right edge with a top-right pivot,
            // a height delta of 0 makes the bar run the full height.
            vScrollbarRT.sizeDelta = new Vector2(20, 160);
            vScrollbarRT.anchorMin = Vector2.right;
            vScrollbarRT.anchorMax = Vector2.one;
            vScrollbarRT.pivot = Vector2.one;
            vScrollbarRT.sizeDelta = new Vector2(vScrollbarRT.sizeDelta.x, 0);

            // Setup RectTransform
            RectTransform viewportRT = viewport.GetComponent<RectTransform>();
            viewportRT.anchorMin = Vector2.zero;
            viewportRT.anchorMax = Vector2.one;
            // The viewport fills the root exactly, which leaves the ScrollRect free to shrink it
            // when an auto-hiding bar appears.
            viewportRT.sizeDelta = Vector2.zero;
            viewportRT.pivot = Vector2.up;

            RectTransform contentRT = content.GetComponent<RectTransform>();
            contentRT.anchorMin = Vector2.up;
            contentRT.anchorMax = Vector2.one;
            // The content is pinned to the top edge with a top-left pivot, at full width and 300
            // units tall, so extra height extends downward.
            contentRT.sizeDelta = new Vector2(0, 300);
            contentRT.pivot = Vector2.up;

            // Setup ScrollRect
            ScrollRect scrollRect = scrollViewRoot.AddComponent<ScrollRect>();
            scrollRect.content = contentRT;
            scrollRect.viewport = viewportRT;
            scrollRect.horizontalScrollbar = horizontalScrollbar.GetComponent<Scrollbar>();
            scrollRect.verticalScrollbar = verticalScrollbar.GetComponent<Scrollbar>();
            scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            // Negative spacing makes each bar overlap the viewport by 3 units instead of leaving a
            // gap.
            scrollRect.horizontalScrollbarSpacing = -3;
            scrollRect.verticalScrollbarSpacing = -3;

            // Background Image
            Image viewPortImage = scrollViewRoot.AddComponent<Image>();
            viewPortImage.sprite = Factory.resources.background;
            viewPortImage.type = Image.Type.Sliced;
            viewPortImage.color = Factory.s_PanelColor;

            // ViewPort
            Mask viewportMask = viewport.AddComponent<Mask>();
            // The content is clipped to the mask image's shape, but the mask image itself is not
            // drawn.
            viewportMask.showMaskGraphic = false;

            Image viewPortMaskImage = viewport.AddComponent<Image>();
            viewPortMaskImage.sprite = Factory.resources.mask;
            viewPortMaskImage.type = Image.Type.Sliced;

            return scrollViewRoot;
        }
    }
}
