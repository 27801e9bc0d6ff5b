/*
 * Builds in code a picker row whose child names match what NAssetResBinder looks for. The row is a
 * grey root with a horizontal layout holding a "Source" label, an input field, a "+" button named
 * Bind and a "-" button named Discard. Create calls the builders in that order, and the order of
 * the SetParent calls fixes their left-to-right order under the layout group. Each child's width
 * comes from its LayoutElement preferred width, while the group stretches every child to full
 * height. The returned root has no parent, so the caller decides where it lives in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NAssetsDatabase.Control
{
    public class NResourceCreator
    {
        /// <summary>
        /// Root sizeDelta: 200 units wide and 20 high.
        /// </summary>
        private readonly Vector2 _size = new Vector2(200, 20);
        /// <summary>
        /// Grey at 159/255 ≈ 0.62 per channel, shared by the root and both buttons.
        /// </summary>
        private readonly Color _backgroundColor = new Color(159 / 255f, 159 / 255f, 159 / 255f);

        private const string Name = "NResourcePicker";

        public GameObject Create()
        {
            var root = CreateRoot();
            CreateLabel(root);
            CreateInputField(root);
            CreateAddButton(root);
            CreateDiscardButton(root);
            return root;
        }

        private void CreateAddButton(GameObject root)
        {
            var btn = new GameObject("Bind");
            var image = btn.AddComponent<Image>();
            image.color = _backgroundColor;
            btn.AddComponent<Button>();
            var layout = btn.AddComponent<LayoutElement>();
            layout.preferredWidth = 20;

            // The anchors run 0 to 1 and the offsets are zero, so the glyph's rect exactly fills
            // the 20-wide button.
            var child = CreateText("Text", "+", Color.black);
            child.transform.SetParent(btn.transform);
            var childRect = child.GetComponent<RectTransform>();
            childRect.anchorMax = Vector2.one;
            childRect.anchorMin = Vector2.zero;
            childRect.offsetMax = Vector2.zero;
            childRect.offsetMin = Vector2.zero;

            // Parented last, so the button is appended after the children already under root.
            btn.transform.SetParent(root.transform);
        }


        private void CreateDiscardButton(GameObject root)
        {
            var btn = new GameObject("Discard");
            var image = btn.AddComponent<Image>();
            image.color = _backgroundColor;
            btn.AddComponent<Button>();
            var layout = btn.AddComponent<LayoutElement>();
            layout.preferredWidth = 20;

            var child = CreateText("Text", "-", Color.black);
            child.transform.SetParent(btn.transform);
            var childRect = child.GetComponent<RectTransform>();
            childRect.anchorMax = Vector2.one;
            childRect.anchorMin = Vector2.zero;
            childRect.offsetMax = Vector2.zero;
            childRect.offsetMin = Vector2.zero;


            btn.transform.SetParent(root.transform);
        }


        /// <summary>
        /// 创建输入框
        /// </summary>
        /// <param name="root"></param>
        private void CreateInputField(GameObject root)
        {
            // The binder finds this field with GetComponentInChildren, so the object's name is not
            // used for lookup.
            var obj = new GameObject("InputFiled");
            // The Image, left at its default white, gives the field a visible box against the grey
            // row.
            obj.AddComponent<Image>();
            var inputField = obj.AddComponent<InputField>();
            var layout = obj.AddComponent<LayoutElement>();
            layout.preferredWidth = 120;
            obj.transform.SetParent(root.transform);

            var txt = CreateText("Text", string.Empty, Color.black);
            txt.transform.SetParent(obj.transform);

            var rect = txt.GetComponent<RectTransform>();
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;

            // Linking this Text is what makes the field show its value, including identifiers
            // written by NAssetResBinder.
            inputField.textComponent = txt.GetComponent<Text>();
        }

        private GameObject CreateText(string name, string textStr, Color color)
        {
            var text = new GameObject(name);
           var temp = text.AddComponent<Text>();
            // A new dynamic OS font at size 14 is created for every text element built.
            temp.font = Font.CreateDynamicFontFromOSFont("Arial", 14);
            temp.text = textStr;
            temp.color = color;
            // Rich text is off, so identifiers containing angle brackets display literally instead
            // of being parsed as tags.
            temp.supportRichText = false;
            temp.alignment = TextAnchor.MiddleCenter;
            return text;
        }

        /// <summary>
        /// 创建Label
        /// </summary>
        /// <param name="root"></param>
        private void CreateLabel(GameObject root)
        {
            // White text with no Image, drawn directly on the grey root.
            var obj = CreateText("Label", "Source", Color.white);
            var layout = obj.AddComponent<LayoutElement>();
            layout.preferredWidth = 60;
            obj.transform.SetParent(root.transform);
        }

        /// <summary>
        /// 创建根节点
        /// </summary>
        /// <returns></returns>
        private GameObject CreateRoot()
        {
            var root = new GameObject(Name);
            var image = root.AddComponent<Image>();
            image.color = _backgroundColor;
            var layout = root.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 2;
            // Children keep their preferred widths (60, 120, 20, 20 with 2-unit gaps) rather than
            // sharing out spare width, but they fill the row's height.
            layout.childForceExpandWidth = false;
            layout.childForceExpandHeight = true;
            var rect = root.GetComponent<RectTransform>();
            rect.anchoredPosition3D = Vector3.zero;
            rect.sizeDelta = _size;
            return root;
        }
    }
}
