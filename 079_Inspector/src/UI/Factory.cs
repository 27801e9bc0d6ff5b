/*
 * Builds uGUI controls in code. Each Create method makes a GameObject with a RectTransform, adds
 * the Image and control components skinned with the shared standard sprites, and adds child
 * objects for labels and text. CreateUIRoot and CreateUIObject are the two starting points: a root
 * gets a default size and no parent, while a child is parented with its local layout kept. The
 * composite controls reuse CreateInputField and CreateDropdown, then re-anchor them inside their
 * own root. The component classes beside the factory let a strip resize another rect and keep a
 * colour swatch and its hex text box in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Inspector.UI
{
    /// <summary>
    /// Builds the inspector's uGUI elements (as the editor's GameObject/UI menu does), skinned with the standard
    /// sprites; CreateInspector builds the whole panel.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Default size that CreateUIRoot gives every new root before a caller re-anchors it.
        /// </summary>
        private static readonly Vector2 s_ThickElementSize = new Vector2(160f, 30f);
        private static readonly Vector2 s_ThinElementSize = new Vector2(160f, 20f);

        public static readonly Color s_DefaultSelectableColor = new Color(1f, 1f, 1f, 1f);
        public static readonly Color s_PanelColor = new Color(1f, 1f, 1f, 0.392f);
        public static readonly Color s_TextColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);

        public static StandardResources.Resources resources => StandardResources.GetStandardResources();

        /// <summary>The inspector panel: a resize strip and a scroll view whose content shows the inspected objects.</summary>
        public static GameObject CreateInspector()
        {
            return InspectorFactory.Create();
        }

        public static GameObject CreateUIRoot(string name)
        {
            var go = new GameObject(name);
            // A root has no parent, so it sits at the scene root until SetParentAndAlign or a
            // caller parents it.
            go.AddComponent<RectTransform>().sizeDelta = s_ThickElementSize;
            return go;
        }

        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            SetParentAndAlign(go, parent);
            return go;
        }

        public static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            if (parent == null) return;
            // Passing false keeps the child's local position, size and anchors instead of
            // compensating for the parent's world transform; the layer is copied so the child is
            // rendered and raycast along with its parent.
            child.transform.SetParent(parent.transform, false);
            child.layer = parent.layer;
        }

        public static void SetDefaultTextValues(Text text)
        {
            text.color = s_TextColor;
            // Uses the font built into the engine, so text shows without any imported font asset.
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.fontSize = 14;
        }

        public static void SetDefaultColorTransitionValues(Selectable selectable)
        {
            ColorBlock colors = selectable.colors;
            // Only the highlight, pressed and disabled tints are set; the normal tint stays as the
            // Selectable had it.
            colors.highlightedColor = new Color(0.882f, 0.882f, 0.882f);
            colors.pressedColor = new Color(0.698f, 0.698f, 0.698f);
            colors.disabledColor = new Color(0.521f, 0.521f, 0.521f);
            selectable.colors = colors;
        }

        public static GameObject CreatePanel() => PanelFactory.Create();
        public static GameObject CreateText() => TextFactory.Create();
        public static GameObject CreateImage() => ImageFactory.Create();
        public static GameObject CreateToggle() => ToggleFactory.Create();
        public static GameObject CreateSlider() => SliderFactory.Create();
        public static GameObject CreateScrollbar() => ScrollbarFactory.Create();
        public static GameObject CreateScrollView() => ScrollViewFactory.Create();
        public static GameObject CreateSliderInput() => SliderInputFactory.Create();
        public static GameObject CreateLabelInputField(string label) => LabelInputFieldFactory.Create(label);

        /// <summary>"Button": a sliced Image and a stretched "Text" child.</summary>
        public static GameObject CreateButton()
        {
            GameObject root = CreateUIRoot("Button");
            root.GetComponent<RectTransform>().sizeDelta = s_ThickElementSize;
            Image image = root.AddComponent<Image>();
            image.sprite = resources.standard;
            // Sliced keeps the sprite's border unscaled when the button is resized.
            image.type = Image.Type.Sliced;
            image.color = s_DefaultSelectableColor;
            UnityEngine.UI.Button button = root.AddComponent<UnityEngine.UI.Button>();
            SetDefaultColorTransitionValues(button);

            GameObject label = CreateUIObject("Text", root);
            Text text = label.AddComponent<Text>();
            text.text = "Button";
            text.alignment = TextAnchor.MiddleCenter;
            SetDefaultTextValues(text);
            // The label fills the button, and MiddleCenter centres the text in it.
            Stretch(label);
            return root;
        }

        /// <summary>"InputField" with a "Placeholder" and a "Text" child.</summary>
        public static GameObject CreateInputField()
        {
            GameObject root = CreateUIRoot("InputField");
            Image image = root.AddComponent<Image>();
            image.sprite = resources.inputField;
            image.type = Image.Type.Sliced;
            image.color = s_DefaultSelectableColor;
            InputField input = root.AddComponent<InputField>();
            SetDefaultColorTransitionValues(input);

            GameObject placeholder = CreateUIObject("Placeholder", root);
            Text placeholderText = placeholder.AddComponent<Text>();
            SetDefaultTextValues(placeholderText);
            placeholderText.text = "";
            placeholderText.fontStyle = FontStyle.Italic;
            GameObject childText = CreateUIObject("Text", root);
            Text text = childText.AddComponent<Text>();
            text.text = "";
            // Rich text is off so that typed tags show as the characters the user entered.
            text.supportRichText = false;
            SetDefaultTextValues(text);
            Stretch(placeholder);
            Stretch(childText);

            // The InputField draws its value through textComponent and shows the placeholder only
            // while the text is empty.
            input.textComponent = text;
            input.placeholder = placeholderText;
            return root;
        }

        /// <summary>"Dropdown": the standard drop-down, with no options.</summary>
        public static GameObject CreateDropdown()
        {
            var standard = resources;
            // DefaultControls takes its own Resources type, so the standard sprites are copied
            // over one by one.
            GameObject root = DefaultControls.CreateDropdown(new DefaultControls.Resources
            {
                standard = standard.standard,
                background = standard.background,
                inputField = standard.inputField,
                knob = standard.knob,
                checkmark = standard.checkmark,
                dropdown = standard.dropdown,
                mask = standard.mask,
            });
            // DefaultControls fills the drop-down with sample options; clearing them leaves the
            // list for the caller to fill.
            root.GetComponent<Dropdown>().ClearOptions();
            return root;
        }

        /// <summary>"DropdownInputNumberField": a number box ("InputField") beside a drop-down of choices ("Dropdown").</summary>
        public static GameObject CreateDropdownInputNumberField()
        {
            GameObject root = CreateUIRoot("DropdownInputNumberField");
            GameObject input = CreateInputField();
            SetParentAndAlign(input, root);
            var inputRect = input.GetComponent<RectTransform>();
            // The number box fills the root minus 24 units on the right, so with the default
            // 160-wide root it is 136 wide.
            inputRect.anchorMin = Vector2.zero;
            inputRect.anchorMax = Vector2.one;
            inputRect.offsetMin = Vector2.zero;
            inputRect.offsetMax = new Vector2(-24, 0);
            GameObject dropdown = CreateDropdown();
            SetParentAndAlign(dropdown, root);
            var dropdownRect = dropdown.GetComponent<RectTransform>();
            // Anchored to the right edge with a right pivot, the 20-wide drop-down ends at the
            // root's right edge, leaving a 4-unit gap after the number box.
            dropdownRect.anchorMin = new Vector2(1, 0);
            dropdownRect.anchorMax = Vector2.one;
            dropdownRect.pivot = new Vector2(1, 0.5f);
            dropdownRect.sizeDelta = new Vector2(20, 0);
            return root;
        }

        /// <summary>"Color": a swatch (MainColorTape, a button) and a text box taking "#RRGGBB[AA]" (ColorSucker).</summary>
        public static GameObject CreateColor()
        {
            GameObject root = CreateUIRoot("Color");
            GameObject tape = CreateUIObject("Swatch", root);
            tape.AddComponent<Image>().sprite = resources.standard;
            tape.AddComponent<UnityEngine.UI.Button>();
            // MainColorTape finds the Hex box through its parent, so the swatch must stay under
            // the same root as that box.
            tape.AddComponent<MainColorTape>();
            var tapeRect = tape.GetComponent<RectTransform>();
            tapeRect.anchorMin = Vector2.zero;
            // The swatch covers the left half and the hex box the right half; a zero sizeDelta
            // makes each one fill its anchor span.
            tapeRect.anchorMax = new Vector2(0.5f, 1);
            tapeRect.sizeDelta = Vector2.zero;
            GameObject sucker = CreateInputField();
            sucker.name = "Hex";
            SetParentAndAlign(sucker, root);
            // Added after CreateInputField so the InputField is already present when ColorSucker's
            // Awake runs, which happens as it is added to an active object and subscribes to that
            // field.
            sucker.AddComponent<ColorSucker>();
            var suckerRect = sucker.GetComponent<RectTransform>();
            suckerRect.anchorMin = new Vector2(0.5f, 0);
            suckerRect.anchorMax = Vector2.one;
            suckerRect.sizeDelta = Vector2.zero;
            return root;
        }

        private static void Stretch(GameObject go)
        {
            var rect = go.GetComponent<RectTransform>();
            // Anchors at the parent's corners with a zero sizeDelta make the rect exactly the
            // parent's size.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }
    }

    internal static class ImageFactory
    {
        public static GameObject Create()
        {
            GameObject go = Factory.CreateUIRoot("Image");
            go.AddComponent<Image>();
            return go;
        }
    }

    /// <summary>The edge or corner a Resizeble strip drags.</summary>
    internal enum Corner
    {
        Left,
        Right,
        Top,
        Bottom,
    }

    /// <summary>Dragging this object resizes Resize from the given edge, within MinSize and MaxSize (0: that axis is free).</summary>
    internal class Resizeble : MonoBehaviour, IDragHandler
    {
        public RectTransform Resize;
        public Corner CornerType;
        public Vector2 MinSize;
        public Vector2 MaxSize;

        public void OnDrag(PointerEventData eventData)
        {
            if (Resize == null) return;
            Vector2 size = Resize.sizeDelta;
            switch (CornerType)
            {
                // Dragging the left edge by -20 (to the left) adds 20 to the width; the bottom
                // edge likewise grows when dragged down.
                case Corner.Left: size.x -= eventData.delta.x; break;
                case Corner.Right: size.x += eventData.delta.x; break;
                case Corner.Top: size.y += eventData.delta.y; break;
                case Corner.Bottom: size.y -= eventData.delta.y; break;
            }
            // Each axis is clamped only when its MaxSize is above 0, so MinSize alone never limits
            // it: width 320 with MinSize.x 100 and MaxSize.x 310 becomes 310.
            if (MaxSize.x > 0) size.x = Mathf.Clamp(size.x, MinSize.x, MaxSize.x);
            if (MaxSize.y > 0) size.y = Mathf.Clamp(size.y, MinSize.y, MaxSize.y);
            Resize.sizeDelta = size;
        }
    }

    /// <summary>
    /// A colour swatch: its Image shows Color, with an outline OuelineWidth wide (below 0: none); a ColorSucker beside
    /// it shows the colour's text.
    /// </summary>
    internal class MainColorTape : MonoBehaviour
    {
        public float OuelineWidth { get; set; }

        public Color Color
        {
            get { return GetComponent<Image>().color; }
            set
            {
                GetComponent<Image>().color = value;
                // The box is found as any ColorSucker under the swatch's parent, the first one if
                // there are several; with no parent or none found, only the Image changes.
                var sucker = transform.parent != null ? transform.parent.GetComponentInChildren<ColorSucker>() : null;
                if (sucker != null) sucker.Show(value);
            }
        }
    }

    /// <summary>Picks a colour from the text typed in its input field: "#RRGGBB" or "#RRGGBBAA" (the '#' optional).</summary>
    internal class ColorSucker : MonoBehaviour
    {
        [System.Serializable]
        public class ColorEvent : UnityEngine.Events.UnityEvent<Color> { }

        /// <summary>
        /// A get-only property, so Unity does not serialize it and listeners can only be added from
        /// code.
        /// </summary>
        public ColorEvent OnColorValueChanged { get; } = new ColorEvent();

        private void Awake()
        {
            // Listening to onEndEdit parses the text once editing ends, not on each keystroke.
            GetComponent<InputField>().onEndEdit.AddListener(OnEndEdit);
        }

        /// <summary>Shows the colour's text unless it is being typed.</summary>
        public void Show(Color color)
        {
            var input = GetComponent<InputField>();
            // Skipped while the field is focused, so an update from the swatch does not overwrite
            // text being typed.
            if (!input.isFocused) input.text = ToHex(color);
        }

        private void OnEndEdit(string text)
        {
            Color color;
            // Text that does not parse is left in the box and raises no event.
            if (TryParse(text, out color)) OnColorValueChanged.Invoke(color);
        }

        /// <summary>The colour as shown in the text box: "#RRGGBBAA".</summary>
        public static string ToHex(Color color)
        {
            // Color32 clamps each channel to 0..1 and scales it to 0..255, e.g. Color(1, 0, 0, 1)
            // gives #FF0000FF.
            Color32 c = color;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }

        public static bool TryParse(string text, out Color color)
        {
            color = Color.clear;
            // Null becomes empty, and surrounding spaces and any leading '#' characters are
            // removed.
            string hex = (text ?? "").Trim().TrimStart('#');
            uint value;
            // At most 8 hex digits fit a 32-bit uint, so the parse cannot overflow; other lengths
            // fail and leave color clear.
            if ((hex.Length != 6 && hex.Length != 8) ||
                !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out value)) return false;
            // Six digits get an opaque alpha: FF8000 becomes 0xFF8000FF, giving r 255, g 128, b 0,
            // a 255.
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }
    }
}
