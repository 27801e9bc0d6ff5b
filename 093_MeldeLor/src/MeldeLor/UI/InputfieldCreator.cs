/*
 * Builds a legacy uGUI InputField hierarchy in code: a root with a sliced background image, plus
 * "Placeholder" and "Text" children that each get a Text component. Both children are stretched
 * over the root with equal insets. They are then wired into the InputField as its placeholder and
 * text component, and the root is returned to the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class InputfieldCreator:ControlCreator
    {
        public override GameObject Create()
        {
            // The root carries the background image and the InputField, while the two children
            // created next only hold text.
            GameObject root = UICreator.CreateUIElementRoot("InputField", UIConfig.ThickElementSize);
            GameObject input = UICreator.CreateUIObject("Placeholder", root);
            GameObject text = UICreator.CreateUIObject("Text", root);

            ImageCreator imageCreator = new ImageCreator();
            GameObject background = imageCreator.Create(root);

            var image = background.GetComponent<Image>();
            image.type = Image.Type.Sliced;
            image.color = UIConfig.DefaultSelectableColor;

            InputField inputField = root.AddComponent<InputField>();
            Utility.SetDefaultColorTransitionValues(inputField);

            // Sets navigation to none as it interferes with in world UI.
            Navigation navigation = inputField.navigation;
            navigation.mode = Navigation.Mode.None;
            inputField.navigation = navigation;

            UguiTextCreator uguiTextCreator = new UguiTextCreator();
            var inputText = uguiTextCreator.Create(text).GetComponent<Text>();
            inputText.text = string.Empty;
            // With rich text off, markup typed by the user shows literally instead of being
            // parsed.
            inputText.supportRichText = false;
            Utility.SetDefaultTextValues(inputText);

            var placeholderText = uguiTextCreator.Create(input).GetComponent<Text>();
            placeholderText.text = "请输入内容";
            placeholderText.fontStyle = FontStyle.Normal;
            // The colour is read after the default text values are applied, and its alpha is
            // halved, so an alpha of 1 becomes 0.5 and the placeholder reads as a hint.
            var placeholderColor = inputText.color;
            placeholderColor.a *= 0.5f;
            placeholderText.color = placeholderColor;

            // Sets up GameObjects
            var placeholderContainerRectTransform = text.GetComponent<RectTransform>();
            // This transform is the Text child's; it and the Placeholder below stretch to the
            // root, inset 10 on the left and right, 6 at the bottom and 7 at the top.
            placeholderContainerRectTransform.anchorMin = Vector2.zero;
            placeholderContainerRectTransform.anchorMax = Vector2.one;
            placeholderContainerRectTransform.sizeDelta = Vector2.zero;
            placeholderContainerRectTransform.offsetMin = new Vector2(10f, 6f);
            placeholderContainerRectTransform.offsetMax = new Vector2(-10f, -7f);

            var inputRectTransform = input.GetComponent<RectTransform>();
            inputRectTransform.anchorMin = Vector2.zero;
            inputRectTransform.anchorMax = Vector2.one;
            inputRectTransform.sizeDelta = Vector2.zero;
            inputRectTransform.offsetMin = new Vector2(10f, 6f);
            inputRectTransform.offsetMax = new Vector2(-10f, -7f);

            // The InputField draws typed text through textComponent and shows the placeholder
            // graphic only while the text is empty.
            inputField.textComponent = inputText;
            inputField.placeholder = placeholderText;
            return root;
        }
    }
}
