/*
 * Builds a uGUI button: a Button with default colour transitions and no navigation, a sliced Image
 * as its target graphic, a stretched "Text" child, a hidden 20x20 "Icon" child, and
 * TextSelectableColor and ButtonExtension components tied to that text. Create() makes a fresh
 * root sized UIConfig.ThickElementSize and passes it to Create(GameObject). Create(GameObject)
 * does all the work on whatever object it receives, so both paths produce the same structure.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A button creator
    /// </summary>
    public partial class ButtonCreator : ControlCreator
    {
        /// <summary>
        /// Create a default button and uGUI controll object
        /// </summary>
        /// <returns></returns>
        public override GameObject Create()
        {
            GameObject button = UICreator.CreateUIElementRoot("Button", UIConfig.ThickElementSize);
            Create(button);
            return button;
        }

        /// <summary>
        /// Partial method declared without a body; if no other part of the class implements it, the
        /// call in Create(GameObject) is removed at compile time.
        /// </summary>
        partial void CreateDesignerParts(GameObject buttonRoot);

        /// <summary>
        /// Create the text child of the button
        /// </summary>
        /// <param name="buttonRoot"></param>
        private static UnityEngine.UI.Text CreateText(GameObject buttonRoot)
        {
            UguiTextCreator textCreator = new UguiTextCreator();
            var text = textCreator.Create();
            text.name = "Text";
            // The label is parented before its RectTransform is set below, so the stretch anchors
            // and zero offsets make it fill the whole button rect.
            Utility.SetParentAndAlign(text, buttonRoot);
            var buttonText = text.GetComponent<Text>();
            buttonText.alignment = TextAnchor.MiddleCenter;
            buttonText.text = "Button";

            RectTransform textRectTransform = text.GetComponent<RectTransform>();
            textRectTransform.anchorMax = Vector2.one;
            textRectTransform.anchorMin = Vector2.zero;
            textRectTransform.offsetMax = Vector2.zero;
            textRectTransform.offsetMin = Vector2.zero;
            textRectTransform.pivot = new Vector2(0.5f, 0.5f);
            textRectTransform.anchoredPosition3D = Vector3.zero;

            return buttonText;
        }

        private static void CreateIcon(GameObject buttonRoot)
        {
            ImageCreator imageCreator = new ImageCreator();
            var icon = imageCreator.Create();
            icon.name = "Icon";
            // Sits 20 units right of the button's left edge and is centred vertically; the clear
            // colour and disabled raycast keep it invisible and stop it from catching clicks meant
            // for the button.
            icon.transform.SetParent(buttonRoot.transform);
            var iconRectTransform = icon.GetComponent<RectTransform>();
            iconRectTransform.sizeDelta = new Vector2(20, 20);
            iconRectTransform.anchorMin = new Vector2(0, 0.5f);
            iconRectTransform.anchorMax = new Vector2(0, 0.5f);
            iconRectTransform.anchoredPosition3D = new Vector3(20, 0, 0);

            var image = icon.GetComponent<Image>();
            image.color = Color.clear;
            image.raycastTarget = false;
        }

        /// <summary>
        /// Create a button component to target game object
        /// </summary>
        /// <param name="buttonRoot"></param>
        /// <returns></returns>
        public override GameObject Create(GameObject buttonRoot)
        {
            Button buttonComponent = buttonRoot.AddComponent<Button>();
            Utility.SetDefaultColorTransitionValues(buttonComponent);

            // Don't change "select status" when user click button.
            var navigation = buttonComponent.navigation;
            navigation.mode = Navigation.Mode.None;
            buttonComponent.navigation = navigation;

            ImageCreator imageCreator = new ImageCreator();
            // Expects ImageCreator.Create(target) to leave an Image on the root, because the next
            // line reads it with GetComponent and then dereferences it.
            imageCreator.Create(buttonRoot);

            Image buttonImage = buttonRoot.GetComponent<Image>();
            buttonImage.type = Image.Type.Sliced;
            buttonImage.color = UIConfig.DefaultSelectableColor;
            // The image field of a Selectable is the graphic its colour transitions tint, so the
            // default transition values apply to this sliced image.
            buttonComponent.image = buttonImage;

            var buttonText = CreateText(buttonRoot);
            CreateIcon(buttonRoot);

            // The label returned by CreateText is the one TextSelectableColor recolours, so the
            // text child must exist before this step.
            var textSelectableColor = buttonRoot.AddComponent<TextSelectableColor>();
            textSelectableColor.TargetText = buttonText;
            var buttonExtensionComponent = buttonRoot.AddComponent<ButtonExtension>();
            buttonExtensionComponent.RegisterComponent();
            buttonExtensionComponent.TextSelectableColor = textSelectableColor;
            CreateDesignerParts(buttonRoot);

           
            return buttonRoot;
        }
    }
}
