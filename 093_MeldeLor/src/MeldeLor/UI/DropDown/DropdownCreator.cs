/*
 * Builds the drop-down's object tree and then hands its parts to the UnityDropDown: the caption
 * text and image, and from the list template the item text and image. The input field and caption
 * image are made but start hidden, the template is left inactive, and DropdownExtend goes on last,
 * after the drop-down is wired.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a drop-down: "Label" (caption text), "CaptionImage" (the chosen sprite in the image mode), "Arrow",
    /// "InputField" (the own-value field of the input mode) and the inactive list template "Template" with
    /// "Viewport/Content/ItemTemplate" (a toggle with "Item Background", "Item Checkmark", "Item Image", "Item Label",
    /// its label coloured by state), on a UnityDropDown with its DropdownExtend.
    /// </summary>
    public class DropdownCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Dropdown", UIConfig.ThickElementSize);
            var image = root.AddComponent<Image>();
            image.type = Image.Type.Sliced;

            var label = UICreator.CreateUIObject("Label", root);
            var labelText = new UguiTextCreator().Create(label).GetComponent<Text>();
            labelText.text = string.Empty;
            labelText.alignment = TextAnchor.MiddleLeft;
            // Fills the root, 10 in on the left and 25 on the right to leave room for the arrow.
            Place(labelText.rectTransform, new Vector2(10f, 6f), new Vector2(-25f, -7f));

            var captionImage = UICreator.CreateUIObject("CaptionImage", root).AddComponent<Image>();
            Place(captionImage.rectTransform, new Vector2(10f, 4f), new Vector2(-25f, -4f));
            // Starts disabled, in the label's box but 4 units from top and bottom.
            captionImage.enabled = false;

            var arrow = UICreator.CreateUIObject("Arrow", root);
            arrow.AddComponent<Image>();
            var arrowRect = arrow.GetComponent<RectTransform>();
            arrowRect.anchorMin = arrowRect.anchorMax = new Vector2(1f, 0.5f);
            arrowRect.sizeDelta = new Vector2(20f, 20f);
            // A 20 by 20 arrow anchored at the middle of the right edge, placed 15 in from it.
            arrowRect.anchoredPosition = new Vector2(-15f, 0f);

            var inputField = new UguiInputFieldCreator().Create();
            // Parented with worldPositionStays false, so it keeps its local layout under the root
            // instead of its world position.
            inputField.transform.SetParent(root.transform, false);
            // Covers the root except the 25 units on the right where the arrow sits, and starts
            // inactive.
            Place(inputField.GetComponent<RectTransform>(), Vector2.zero, new Vector2(-25f, 0f));
            inputField.SetActive(false);

            var template = UICreator.CreateUIObject("Template", root);
            template.AddComponent<Image>().type = Image.Type.Sliced;
            var templateRect = template.GetComponent<RectTransform>();
            templateRect.anchorMin = Vector2.zero;
            templateRect.anchorMax = new Vector2(1f, 0f);
            templateRect.pivot = new Vector2(0.5f, 1f);
            templateRect.anchoredPosition = new Vector2(0f, 2f);
            // Anchored along the root's bottom edge with a top pivot, so the 150 tall list hangs
            // below the control, raised 2 units to overlap it.
            templateRect.sizeDelta = new Vector2(0f, 150f);

            var viewport = UICreator.CreateUIObject("Viewport", template);
            UICreator.Stretch(viewport.GetComponent<RectTransform>());
            var content = UICreator.CreateUIObject("Content", viewport);
            var contentRect = content.GetComponent<RectTransform>();
            contentRect.anchorMin = new Vector2(0f, 1f);
            contentRect.anchorMax = Vector2.one;
            contentRect.pivot = new Vector2(0.5f, 1f);
            // Pinned to the top of the viewport, full width, 28 tall for a single item.
            contentRect.sizeDelta = new Vector2(0f, 28f);

            var item = UICreator.CreateUIObject("ItemTemplate", content);
            var itemRect = item.GetComponent<RectTransform>();
            itemRect.anchorMin = new Vector2(0f, 0.5f);
            itemRect.anchorMax = new Vector2(1f, 0.5f);
            // Each item spans the content's width and is 20 tall.
            itemRect.sizeDelta = new Vector2(0f, 20f);
            var itemToggle = item.AddComponent<Toggle>();

            var itemBackground = UICreator.CreateUIObject("Item Background", item).AddComponent<Image>();
            UICreator.Stretch(itemBackground.rectTransform);
            var itemCheckmark = UICreator.CreateUIObject("Item Checkmark", item).AddComponent<Image>();
            var checkRect = itemCheckmark.rectTransform;
            checkRect.anchorMin = checkRect.anchorMax = new Vector2(0f, 0.5f);
            checkRect.sizeDelta = new Vector2(20f, 20f);
            // The checkmark sits at the item's left edge, 10 in.
            checkRect.anchoredPosition = new Vector2(10f, 0f);
            var itemImage = UICreator.CreateUIObject("Item Image", item).AddComponent<Image>();
            // Image and label start 20 in, past the checkmark, and stop 10 from the right.
            Place(itemImage.rectTransform, new Vector2(20f, 1f), new Vector2(-10f, -2f));
            var itemLabel = UICreator.CreateUIObject("Item Label", item);
            var itemText = new UguiTextCreator().Create(itemLabel).GetComponent<Text>();
            itemText.alignment = TextAnchor.MiddleLeft;
            Place(itemText.rectTransform, new Vector2(20f, 1f), new Vector2(-10f, -2f));

            // The background takes the colour transitions; the checkmark is the graphic that shows
            // when the item is on.
            itemToggle.targetGraphic = itemBackground;
            itemToggle.graphic = itemCheckmark;
            // Starts on, so the template item shows its checkmark.
            itemToggle.isOn = true;
            item.AddComponent<TextSelectableColor>().TargetText = itemText;
            template.SetActive(false);

            var dropdown = root.AddComponent<UnityDropDown>();
            dropdown.targetGraphic = image;
            Utility.SetDefaultColorTransitionValues(dropdown);
            // The drop-down receives the template and the caption and item parts here;
            // DropdownExtend is added after this wiring is done.
            dropdown.template = templateRect;
            dropdown.captionText = labelText;
            dropdown.captionImage = captionImage;
            dropdown.itemText = itemText;
            dropdown.itemImage = itemImage;
            root.AddComponent<DropdownExtend>();
            return root;
        }

        /// <summary>
        /// Stretches rect over its parent and insets it by the offsets: offsetMin (10, 6) moves the
        /// bottom-left corner 10 right and 6 up, offsetMax (-25, -7) moves the top-right corner 25
        /// left and 7 down.
        /// </summary>
        private static void Place(RectTransform rect, Vector2 offsetMin, Vector2 offsetMax)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = offsetMin;
            rect.offsetMax = offsetMax;
        }
    }
}
