/*
 * Builds a scroll view either on a new 200 by 200 root or, through Create(root), into a root made
 * elsewhere: a masked viewport with content pinned to its top, one scrollbar along the bottom and
 * one down the right, wired into a ScrollRect. CreateScrollbar builds each bar's sliding area and
 * handle before adding the Scrollbar that points at them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A scroll view: "Viewport" (masked) with "Content", "Scrollbar Horizontal" and
    /// "Scrollbar Vertical" (each with "Sliding Area/Handle"), driven by a ScrollRect and a
    /// ScrollViewExtend, which is added last so its Awake finds every part.
    /// </summary>
    public class ScrollviewCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Scroll View", new Vector2(200f, 200f));
            root.AddComponent<Image>().type = Image.Type.Sliced;
            // The overload adds every part to this root.
            Create(root);
            return root;
        }

        public override GameObject Create(GameObject root)
        {
            var viewport = UICreator.CreateUIObject("Viewport", root);
            viewport.AddComponent<Image>().type = Image.Type.Sliced;
            // The Mask clips the content to the viewport; its own image serves only as the mask
            // shape and is not drawn.
            viewport.AddComponent<Mask>().showMaskGraphic = false;
            var viewportRect = viewport.GetComponent<RectTransform>();
            UICreator.Stretch(viewportRect);
            // Top-left pivot, matching the content.
            viewportRect.pivot = new Vector2(0f, 1f);

            var content = UICreator.CreateUIObject("Content", viewport);
            var contentRect = content.GetComponent<RectTransform>();
            contentRect.anchorMin = new Vector2(0f, 1f);
            contentRect.anchorMax = Vector2.one;
            contentRect.pivot = new Vector2(0f, 1f);
            // Anchored to the top edge and stretched across it, 300 tall against a 200 tall view,
            // so there is vertical room to scroll from the start.
            contentRect.sizeDelta = new Vector2(0f, 300f);

            var horizontal = CreateScrollbar(root, "Scrollbar Horizontal", Scrollbar.Direction.LeftToRight);
            var hRect = horizontal.GetComponent<RectTransform>();
            hRect.anchorMin = Vector2.zero;
            hRect.anchorMax = new Vector2(1f, 0f);
            hRect.pivot = Vector2.zero;
            // Spans the bottom edge, 20 tall.
            hRect.sizeDelta = new Vector2(0f, 20f);

            var vertical = CreateScrollbar(root, "Scrollbar Vertical", Scrollbar.Direction.BottomToTop);
            var vRect = vertical.GetComponent<RectTransform>();
            vRect.anchorMin = new Vector2(1f, 0f);
            vRect.anchorMax = Vector2.one;
            vRect.pivot = Vector2.one;
            // Spans the right edge, 20 wide.
            vRect.sizeDelta = new Vector2(20f, 0f);

            var scrollRect = root.AddComponent<ScrollRect>();
            scrollRect.content = contentRect;
            scrollRect.viewport = viewportRect;
            scrollRect.horizontalScrollbar = horizontal.GetComponent<Scrollbar>();
            scrollRect.verticalScrollbar = vertical.GetComponent<Scrollbar>();
            // Each bar hides when the content fits that way, and the viewport grows into its
            // space.
            scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            // A negative spacing lets the viewport reach 3 units under a shown bar.
            scrollRect.horizontalScrollbarSpacing = -3f;
            scrollRect.verticalScrollbarSpacing = -3f;

            root.AddComponent<ScrollViewExtend>();
            return root;
        }

        private static GameObject CreateScrollbar(GameObject root, string name, Scrollbar.Direction direction)
        {
            var go = UICreator.CreateUIObject(name, root);
            go.AddComponent<Image>().type = Image.Type.Sliced;
            var slidingArea = UICreator.CreateUIObject("Sliding Area", go);
            var areaRect = slidingArea.GetComponent<RectTransform>();
            UICreator.Stretch(areaRect);
            // Stretched, then made 20 smaller in each direction, leaving room for the 20 unit
            // handle at the ends.
            areaRect.sizeDelta = new Vector2(-20f, -20f);
            var handle = UICreator.CreateUIObject("Handle", slidingArea);
            var handleImage = handle.AddComponent<Image>();
            handleImage.type = Image.Type.Sliced;
            handle.GetComponent<RectTransform>().sizeDelta = new Vector2(20f, 20f);

            // Added after the handle exists so it can be given the handle and its image.
            var scrollbar = go.AddComponent<Scrollbar>();
            scrollbar.handleRect = handle.GetComponent<RectTransform>();
            scrollbar.targetGraphic = handleImage;
            scrollbar.direction = direction;
            Utility.SetDefaultColorTransitionValues(scrollbar);
            return go;
        }
    }
}
