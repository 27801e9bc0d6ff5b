// Part of the Unity engine stand-in: UI.DefaultControls, building the standard controls (as the editor's GameObject/UI
// menu does) with the sprites given in Resources.
using System;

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
