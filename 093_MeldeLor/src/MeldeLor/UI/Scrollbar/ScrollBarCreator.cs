/*
 * Builds the objects of a horizontal scroll bar and wires them up: a sliced track image on the
 * root, a stretched sliding area holding the handle, two arrow buttons with icon children, then
 * the Scrollbar and the ScrollbarExtend. The arrows must exist before the ScrollbarExtend's
 * direction is set, since that setter finds them by name to place and size them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a horizontal scroll bar: a track (Image, Scrollbar, ScrollbarExtend) with "Sliding Area/Handle" between
    /// the arrow buttons "up" (holding "LeftImage") and "down" (holding "RightImage").
    /// </summary>
    public class ScrollBarCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Scrollbar", new Vector2(160f, 20f));
            root.AddComponent<Image>().type = Image.Type.Sliced;

            var area = UICreator.CreateUIObject("Sliding Area", root);
            UICreator.Stretch(area.GetComponent<RectTransform>());
            var handle = UICreator.CreateUIObject("Handle", area);
            var handleImage = handle.AddComponent<Image>();
            handleImage.type = Image.Type.Sliced;
            // With a zero size delta the handle fills exactly the anchor rect the Scrollbar
            // computes from its size and value.
            handle.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            CreateArrow(root, "up", "LeftImage");
            CreateArrow(root, "down", "RightImage");

            var scrollbar = root.AddComponent<Scrollbar>();
            scrollbar.handleRect = handle.GetComponent<RectTransform>();
            scrollbar.targetGraphic = handleImage;
            Utility.SetDefaultColorTransitionValues(scrollbar);
            var extend = root.AddComponent<ScrollbarExtend>();
            // Setting the direction also pins "up" and "down" to the bar's ends and, through the
            // default Normal style, insets the sliding area by ArrowSize at each end.
            extend.Direction = ScrollbarDirection.LeftToRight;
            return root;
        }

        private static void CreateArrow(GameObject root, string name, string icon)
        {
            var arrow = UICreator.CreateUIObject(name, root);
            var image = arrow.AddComponent<Image>();
            var button = arrow.AddComponent<Button>();
            button.targetGraphic = image;
            Utility.SetDefaultColorTransitionValues(button);
            var iconImage = UICreator.CreateUIObject(icon, arrow).AddComponent<Image>();
            // Only the icon gets a fixed size here; the arrow button itself is sized to ArrowSize
            // when the direction is set.
            iconImage.rectTransform.sizeDelta = new Vector2(14f, 14f);
        }
    }
}
