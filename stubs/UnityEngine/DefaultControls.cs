// Part of the Unity engine stand-in: UnityEngine.UI.DefaultControls, building the default uGUI controls the editor's
// GameObject/UI menu makes (here: text, dropdown and scroll view), with their usual object names and wiring.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static partial class DefaultControls
    {
        public struct Resources
        {
            public Sprite standard;
            public Sprite background;
            public Sprite inputField;
            public Sprite knob;
            public Sprite checkmark;
            public Sprite dropdown;
            public Sprite mask;
        }

        static GameObject CreateUIElementRoot(string name, Vector2 size)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().sizeDelta = size;
            return go;
        }

        static GameObject CreateUIObject(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
            return go;
        }

        static Scrollbar CreateScrollbar(GameObject parent, string name, Resources resources, Scrollbar.Direction direction)
        {
            var go = CreateUIObject(name, parent);
            var bg = go.AddComponent<Image>();
            bg.sprite = resources.background;
            bg.type = Image.Type.Sliced;
            var area = CreateUIObject("Sliding Area", go);
            var areaRect = area.GetComponent<RectTransform>();
            areaRect.anchorMin = Vector2.zero; areaRect.anchorMax = Vector2.one; areaRect.sizeDelta = new Vector2(-20, -20);
            var handle = CreateUIObject("Handle", area);
            var handleImage = handle.AddComponent<Image>();
            handleImage.sprite = resources.standard;
            handleImage.type = Image.Type.Sliced;
            handle.GetComponent<RectTransform>().sizeDelta = new Vector2(20, 20);
            var bar = go.AddComponent<Scrollbar>();
            bar.handleRect = handle.GetComponent<RectTransform>();
            bar.targetGraphic = handleImage;
            bar.direction = direction;
            return bar;
        }

        /// <summary>"Scroll View" with "Viewport/Content", "Scrollbar Horizontal" and "Scrollbar Vertical".</summary>
        public static GameObject CreateScrollView(Resources resources)
        {
            var root = CreateUIElementRoot("Scroll View", new Vector2(200, 200));
            var image = root.AddComponent<Image>();
            image.sprite = resources.background;
            image.type = Image.Type.Sliced;
            image.color = new Color(1f, 1f, 1f, 0.392f);

            var viewport = CreateUIObject("Viewport", root);
            var viewportRect = viewport.GetComponent<RectTransform>();
            viewportRect.anchorMin = Vector2.zero; viewportRect.anchorMax = Vector2.one; viewportRect.sizeDelta = Vector2.zero; viewportRect.pivot = new Vector2(0, 1);
            viewport.AddComponent<Image>().sprite = resources.mask;
            viewport.AddComponent<Mask>().showMaskGraphic = false;

            var content = CreateUIObject("Content", viewport);
            var contentRect = content.GetComponent<RectTransform>();
            contentRect.anchorMin = new Vector2(0, 1); contentRect.anchorMax = Vector2.one; contentRect.sizeDelta = new Vector2(0, 300); contentRect.pivot = new Vector2(0, 1);

            var horizontal = CreateScrollbar(root, "Scrollbar Horizontal", resources, Scrollbar.Direction.LeftToRight);
            var hRect = horizontal.GetComponent<RectTransform>();
            hRect.anchorMin = Vector2.zero; hRect.anchorMax = new Vector2(1, 0); hRect.pivot = Vector2.zero; hRect.sizeDelta = new Vector2(0, 20);
            var vertical = CreateScrollbar(root, "Scrollbar Vertical", resources, Scrollbar.Direction.BottomToTop);
            var vRect = vertical.GetComponent<RectTransform>();
            vRect.anchorMin = new Vector2(1, 0); vRect.anchorMax = Vector2.one; vRect.pivot = Vector2.one; vRect.sizeDelta = new Vector2(20, 0);

            var scrollRect = root.AddComponent<ScrollRect>();
            scrollRect.content = contentRect;
            scrollRect.viewport = viewportRect;
            scrollRect.horizontalScrollbar = horizontal;
            scrollRect.verticalScrollbar = vertical;
            scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
            scrollRect.horizontalScrollbarSpacing = -3;
            scrollRect.verticalScrollbarSpacing = -3;
            return root;
        }

        static GameObject UIElement(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>"Text": a Text reading "New Text".</summary>
        public static GameObject CreateText(Resources resources)
        {
            // Nothing here uses resources, and no size or colour is set, unlike Unity's version,
            // which sizes the new text 160 by 30 and colours it.
            var go = UIElement("Text", null, typeof(Text));
            go.GetComponent<Text>().text = "New Text";
            return go;
        }

        /// <summary>
        /// "Dropdown" with a Label caption, an Arrow and an inactive Template (Viewport/Content/Item with Item Label) that
        /// the dropdown clones into its list; options A, B and C as Unity's menu gives.
        /// </summary>
        public static GameObject CreateDropdown(Resources resources)
        {
            // Only the root and Arrow sprites are set here, with no sizes, anchors or colours.
            // Unlike Unity's version, the template has no Scrollbar and the item has no Item
            // Background or Item Checkmark.
            var root = UIElement("Dropdown", null, typeof(Image), typeof(Dropdown));
            root.GetComponent<Image>().sprite = resources.standard;
            var label = UIElement("Label", root.transform, typeof(Text));
            UIElement("Arrow", root.transform, typeof(Image)).GetComponent<Image>().sprite = resources.dropdown;
            var template = UIElement("Template", root.transform, typeof(Image), typeof(ScrollRect));
            var viewport = UIElement("Viewport", template.transform, typeof(Image), typeof(Mask));
            var content = UIElement("Content", viewport.transform);
            var item = UIElement("Item", content.transform, typeof(Toggle));
            var itemLabel = UIElement("Item Label", item.transform, typeof(Text));
            template.SetActive(false);

            var dropdown = root.GetComponent<Dropdown>();
            dropdown.template = (RectTransform)template.transform;
            dropdown.captionText = label.GetComponent<Text>();
            dropdown.itemText = itemLabel.GetComponent<Text>();
            dropdown.AddOptions(new System.Collections.Generic.List<string> { "Option A", "Option B", "Option C" });
            return root;
        }
    }
}
