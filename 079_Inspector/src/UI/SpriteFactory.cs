/*
 * Builds two sprite controls. Create makes a read-only row: a non-interactable input field with a
 * small button at its right end whose label is hidden. CreatePreview makes a preview window and
 * stores its images and info text on a SpriteWindow component. Later siblings draw over earlier
 * ones, so the creation order sets the stacking. The background comes first and the panel second.
 * Inside the panel, the source background comes first, then the source, the four indicator lines,
 * and finally the info text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Inspector.UI
{
    internal static class SpriteFactory
    {
        public static GameObject Create()
        {
            GameObject root = Factory.CreateUIRoot("Sprite");

            GameObject inputFieldGo = Factory.CreateInputField();
            Factory.SetParentAndAlign(inputFieldGo, root);
            // The field only displays a value; the user cannot type into it.
            inputFieldGo.GetComponent<InputField>().interactable = false;

            GameObject buttonGo = Factory.CreateButton();
            Factory.SetParentAndAlign(buttonGo, root);
            // Only the button's label is hidden; the button stays clickable.
            buttonGo.GetComponentInChildren<Text>().enabled = false;

            var inputFieldRect = inputFieldGo.GetComponent<RectTransform>();
            inputFieldRect.anchorMin = Vector2.zero;
            inputFieldRect.anchorMax = Vector2.one;
            // This leaves a 25-unit strip on the right for the button.
            inputFieldRect.offsetMax = new Vector2(-25, 0);
            inputFieldRect.offsetMin = Vector2.zero;

            var buttonRect = buttonGo.GetComponent<RectTransform>();
            buttonRect.pivot = new Vector2(1, 0.5f);
            buttonRect.anchorMin = new Vector2(1, 0.5f);
            buttonRect.anchorMax = new Vector2(1, 0.5f);
            // With its pivot on its right edge, the 20-unit square button spans from 4 to 24 units
            // in from the right, inside the 25-unit gap.
            buttonRect.anchoredPosition = new Vector2(-4, 0);
            buttonRect.sizeDelta = Vector2.one * 20;

            return root;
        }

        public static GameObject CreatePreview()
        {
            // Create the Preview GameObject and add the SpriteWindow component
            GameObject previewGameObject = Factory.CreateUIRoot("Sprite Preview");
            // The component is added first so that each part can be assigned to it as soon as the
            // part is created.
            SpriteWindow spritePreview = previewGameObject.AddComponent<SpriteWindow>();

            // Create background
            GameObject backgroundGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(backgroundGameObject, previewGameObject);
            spritePreview.Background = backgroundGameObject.GetComponent<Image>();
            RectTransform backgroundRect = backgroundGameObject.GetComponent<RectTransform>();
            backgroundRect.anchorMin = Vector2.zero;
            backgroundRect.anchorMax = Vector2.one;
            // Stretched anchors with a zero delta make the background, and the panel below it,
            // cover the whole preview.
            backgroundRect.sizeDelta = Vector2.zero;

            // Create panel
            GameObject panelGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(panelGameObject, previewGameObject);
            spritePreview.Panel = panelGameObject.GetComponent<Image>();
            spritePreview.Panel.rectTransform.anchorMin = Vector2.zero;
            spritePreview.Panel.rectTransform.anchorMax = Vector2.one;
            spritePreview.Panel.rectTransform.sizeDelta = Vector2.zero;

            // Create source background
            GameObject sourceBackgroundGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(sourceBackgroundGameObject, panelGameObject);
            // The source, the indicator lines and the info text keep the rects they are created
            // with; nothing here positions them.
            spritePreview.SourceBackground = sourceBackgroundGameObject.GetComponent<Image>();

            // Create source
            GameObject sourceGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(sourceGameObject, panelGameObject);
            spritePreview.Source = sourceGameObject.GetComponent<Image>();

            // Create left indicator
            GameObject leftIndicatorGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(leftIndicatorGameObject, panelGameObject);
            spritePreview.LeftIndicatorLine = leftIndicatorGameObject.GetComponent<Image>();

            // Create right indicator
            GameObject rightIndicatorGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(rightIndicatorGameObject, panelGameObject);
            spritePreview.RightIndicatorLine = rightIndicatorGameObject.GetComponent<Image>();

            // Create top indicator
            GameObject topIndicatorGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(topIndicatorGameObject, panelGameObject);
            spritePreview.TopIndicatorLine = topIndicatorGameObject.GetComponent<Image>();

            // Create bot indicator
            GameObject botIndicatorGameObject = ImageFactory.Create();
            Factory.SetParentAndAlign(botIndicatorGameObject, panelGameObject);
            spritePreview.BotIndicatorLine = botIndicatorGameObject.GetComponent<Image>();

            // Create info
            GameObject infoGameObject = Factory.CreateText();
            Factory.SetParentAndAlign(infoGameObject, panelGameObject);
            spritePreview.Info = infoGameObject.GetComponent<Text>();
            // Lower-centre alignment places the info text at the bottom of its rect.
            spritePreview.Info.alignment = TextAnchor.LowerCenter;

            return previewGameObject;
        }
    }

    /// <summary>
    /// Holds only references to the preview's parts, and CreatePreview fills them in.
    /// </summary>
    internal class SpriteWindow : MonoBehaviour
    {
        public Image Background;
        public Image Panel;
        public Image SourceBackground;
        public Image Source;

        public Image LeftIndicatorLine;
        public Image RightIndicatorLine;

        public Image TopIndicatorLine;
        public Image BotIndicatorLine;

        public Text Info;
    }
}
