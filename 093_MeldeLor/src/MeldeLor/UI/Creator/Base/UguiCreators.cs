/*
 * Creators for the plain uGUI controls, each making a root of a configured size, adding the child
 * objects the control needs and then wiring the control's parts to them. Button, toggle, slider
 * and input field share the default colour transition values, and the button, toggle and input
 * field build their texts through UguiTextCreator's Create(target), which puts default text values
 * on an object made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A uGUI Text with the default text values.
    /// </summary>
    public class UguiTextCreator
    {
        public GameObject Create()
        {
            // Builds a root of the thick element size and fills it through the overload.
            return Create(UICreator.CreateUIElementRoot("Text", UIConfig.ThickElementSize));
        }

        public GameObject Create(GameObject target)
        {
            var text = target.GetComponent<Text>() ?? target.AddComponent<Text>();
            text.text = "New Text";
            Utility.SetDefaultTextValues(text);
            return target;
        }
    }

    /// <summary>
    /// A uGUI Image.
    /// </summary>
    public class UguiImageCreator
    {
        public GameObject Create()
        {
            return Create(UICreator.CreateUIElementRoot("Image", UIConfig.ImageElementSize));
        }

        public GameObject Create(GameObject target)
        {
            // Adds an Image only if none is there, so a target that already has one keeps it.
            if (target.GetComponent<Image>() == null) target.AddComponent<Image>();
            return target;
        }
    }

    /// <summary>
    /// A uGUI Button: a sliced Image and a stretched "Text" child.
    /// </summary>
    public class UguiButtonCreator
    {
        public GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Button", UIConfig.ThickElementSize);
            var image = root.AddComponent<Image>();
            image.type = Image.Type.Sliced;
            // The image is the button's visible background and, as targetGraphic, takes the colour
            // transitions.
            image.color = UIConfig.DefaultSelectableColor;
            var button = root.AddComponent<Button>();
            Utility.SetDefaultColorTransitionValues(button);
            button.targetGraphic = image;

            // The label is a plain child given default text values, then set to "Button", centred
            // and stretched to fill the button.
            var textGo = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", root));
            var text = textGo.GetComponent<Text>();
            text.text = "Button";
            text.alignment = TextAnchor.MiddleCenter;
            UICreator.Stretch(text.rectTransform);
            return root;
        }
    }

    /// <summary>
    /// A uGUI Toggle: "Background" with "Background/Checkmark" and a "Label", whose colour follows
    /// the toggle state through a TextSelectableColor.
    /// </summary>
    public class UguiToggleCreator
    {
        public GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Toggle", UIConfig.ThinElementSize);
            var toggle = root.AddComponent<Toggle>();
            // Starts on, so the checkmark shows.
            toggle.isOn = true;

            var background = UICreator.CreateUIObject("Background", root);
            var bgImage = background.AddComponent<Image>();
            bgImage.type = Image.Type.Sliced;
            bgImage.color = UIConfig.DefaultSelectableColor;
            var bgRect = background.GetComponent<RectTransform>();
            bgRect.anchorMin = new Vector2(0f, 1f);
            bgRect.anchorMax = new Vector2(0f, 1f);
            bgRect.anchoredPosition = new Vector2(10f, -10f);
            // A 20 by 20 box anchored to the top-left corner, placed 10 right and 10 down.
            bgRect.sizeDelta = new Vector2(20f, 20f);

            var checkmark = UICreator.CreateUIObject("Checkmark", background);
            var checkImage = checkmark.AddComponent<Image>();
            // The checkmark has the box's size and sits in it as a child.
            checkmark.GetComponent<RectTransform>().sizeDelta = new Vector2(20f, 20f);

            var label = UICreator.CreateUIObject("Label", root);
            var text = new UguiTextCreator().Create(label).GetComponent<Text>();
            text.text = "Toggle";
            var labelRect = label.GetComponent<RectTransform>();
            labelRect.anchorMin = Vector2.zero;
            labelRect.anchorMax = Vector2.one;
            labelRect.offsetMin = new Vector2(23f, 1f);
            // Fills the toggle but starts 23 in from the left, past the 20 unit box, and stops 5
            // from the right.
            labelRect.offsetMax = new Vector2(-5f, -2f);

            // The checkmark is the graphic the toggle shows and hides with isOn; the box takes the
            // colour transitions.
            toggle.graphic = checkImage;
            toggle.targetGraphic = bgImage;
            Utility.SetDefaultColorTransitionValues(toggle);

            // Keeps the label's colour in step with the toggle state.
            var textColor = root.AddComponent<TextSelectableColor>();
            textColor.TargetText = text;
            return root;
        }
    }

    /// <summary>
    /// A uGUI Slider: "Background", "Fill Area/Fill" and "Handle Slide Area/Handle".
    /// </summary>
    public class UguiSliderCreator
    {
        public GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Slider", UIConfig.ThinElementSize);

            var background = UICreator.CreateUIObject("Background", root);
            var bgImage = background.AddComponent<Image>();
            bgImage.type = Image.Type.Sliced;
            var bgRect = background.GetComponent<RectTransform>();
            bgRect.anchorMin = new Vector2(0f, 0.25f);
            // Covers the middle half of the height, from 25% to 75%, across the full width.
            bgRect.anchorMax = new Vector2(1f, 0.75f);
            bgRect.sizeDelta = Vector2.zero;

            var fillArea = UICreator.CreateUIObject("Fill Area", root);
            var fillAreaRect = fillArea.GetComponent<RectTransform>();
            fillAreaRect.anchorMin = new Vector2(0f, 0.25f);
            fillAreaRect.anchorMax = new Vector2(1f, 0.75f);
            fillAreaRect.anchoredPosition = new Vector2(-5f, 0f);
            // Same band as the background, 20 narrower and shifted 5 to the left, so the fill area
            // sits inside the track.
            fillAreaRect.sizeDelta = new Vector2(-20f, 0f);

            var fill = UICreator.CreateUIObject("Fill", fillArea);
            var fillImage = fill.AddComponent<Image>();
            fillImage.type = Image.Type.Sliced;
            // The fill starts 10 wide; the Slider sets its extent from the value.
            fill.GetComponent<RectTransform>().sizeDelta = new Vector2(10f, 0f);

            var handleArea = UICreator.CreateUIObject("Handle Slide Area", root);
            var handleAreaRect = handleArea.GetComponent<RectTransform>();
            handleAreaRect.anchorMin = Vector2.zero;
            handleAreaRect.anchorMax = Vector2.one;
            // Full height and 20 narrower, so the 20 wide handle stays inside the slider at both
            // ends.
            handleAreaRect.sizeDelta = new Vector2(-20f, 0f);

            var handle = UICreator.CreateUIObject("Handle", handleArea);
            var handleImage = handle.AddComponent<Image>();
            handle.GetComponent<RectTransform>().sizeDelta = new Vector2(20f, 0f);

            // Added after all parts exist, then given the fill, handle and handle image.
            var slider = root.AddComponent<Slider>();
            slider.fillRect = fill.GetComponent<RectTransform>();
            slider.handleRect = handle.GetComponent<RectTransform>();
            slider.targetGraphic = handleImage;
            slider.direction = Slider.Direction.LeftToRight;
            Utility.SetDefaultColorTransitionValues(slider);
            return root;
        }
    }

    /// <summary>
    /// A uGUI InputField: a sliced Image, a "Placeholder" and a "Text".
    /// </summary>
    public class UguiInputFieldCreator
    {
        public GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("InputField", UIConfig.ThickElementSize);
            var image = root.AddComponent<Image>();
            image.type = Image.Type.Sliced;
            image.color = UIConfig.DefaultSelectableColor;
            var inputField = root.AddComponent<InputField>();
            Utility.SetDefaultColorTransitionValues(inputField);

            var placeholder = UICreator.CreateUIObject("Placeholder", root);
            var placeholderText = new UguiTextCreator().Create(placeholder).GetComponent<Text>();
            placeholderText.text = "Enter text...";
            placeholderText.fontStyle = FontStyle.Italic;
            var color = placeholderText.color;
            // Halving the alpha dims the placeholder: an opaque colour ends at 0.5.
            color.a *= 0.5f;
            placeholderText.color = color;

            var textGo = UICreator.CreateUIObject("Text", root);
            var text = new UguiTextCreator().Create(textGo).GetComponent<Text>();
            text.text = string.Empty;
            // Rich text is off, so tags the user types show as typed.
            text.supportRichText = false;

            // Both texts share one inset box, 10 from left and right, 6 from the bottom and 7 from
            // the top, so the placeholder sits exactly where typed text appears.
            foreach (var rect in new[] { placeholderText.rectTransform, text.rectTransform })
            {
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = new Vector2(10f, 6f);
                rect.offsetMax = new Vector2(-10f, -7f);
            }
            // Wired last, after both Text components exist.
            inputField.textComponent = text;
            inputField.placeholder = placeholderText;
            return root;
        }
    }
}
