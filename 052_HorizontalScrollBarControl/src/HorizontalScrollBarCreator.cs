/*
 * Builds a horizontal scroll bar as a UI hierarchy and returns its root. Create sizes the root
 * from the configured thin-element size. It then makes each part with Part, which adds a sliced,
 * tinted image, a button and an ObjectStatus. Place sets the part's anchors, pivot and size. The
 * two end buttons also get a rotated arrow child from Icon. Nothing is wired to scroll here; the
 * parts only get their layout and components.
 */
using Common.Common;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HorizontalScrollBarControl
{
    /// <summary>
    /// Builds the horizontal scroll bar HorizontalScrollBar drives: "LeftButton" and "RightButton" (each with its arrow
    /// "Icon", turned to point its way) at the ends and the track "Background" between them holding the handle
    /// "Background/ScrollHandler", anchored at the track's left edge; each part a button reporting its pointer and
    /// selection through an ObjectStatus.
    /// </summary>
    public class HorizontalScrollBarCreator
    {
        private readonly ICreator _creator;
        private readonly IResources _resources;
        private readonly IConfig _config;

        public HorizontalScrollBarCreator(ICreator creator, IResources resources, IConfig config)
        {
            _creator = creator;
            _resources = resources;
            _config = config;
        }

        public GameObject Create()
        {
            // ThinElementSize.x is the bar's length and .y its thickness; with (160, 20) the end
            // buttons are 20 wide and the bar 160 long.
            var size = _config.ThinElementSize;
            var thickness = size.y;
            var root = _creator.CreateUIElementRoot("HorizontalScrollBar", size);

            var left = Part("LeftButton", root, _resources.Standard);
            // Both anchors sit on the left edge and span the full height, with the pivot on that
            // edge, so the button is a thickness-wide strip flush left (20×20 for the example
            // size).
            Place(left, new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0f, 0.5f), new Vector2(thickness, 0f));
            Icon(left, 90f);

            var background = Part("Background", root, _resources.Background);
            // Stretched over the whole root, then shrunk by one thickness at each end around a
            // centred pivot: for (160, 20) the track is 120 wide, from 20 to 140, leaving room for
            // the buttons.
            Place(background, Vector2.zero, Vector2.one, new Vector2(0.5f, 0.5f), new Vector2(-2 * thickness, 0f));

            var handle = Part("ScrollHandler", background, _resources.Standard);
            // Both anchors lie on the track's left edge and the pivot is centred, so at
            // anchoredPosition zero the handle's centre sits on that edge; it is twice the
            // thickness wide (40) and full height.
            Place(handle, new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(0.5f, 0.5f), new Vector2(2 * thickness, 0f));

            var right = Part("RightButton", root, _resources.Standard);
            Place(right, new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(1f, 0.5f), new Vector2(thickness, 0f));
            // Opposite angle to the left arrow's +90°, so the two arrows point away from each
            // other.
            Icon(right, -90f);
            return root;
        }

        /// <summary>
        /// The track gets the same Image, Button and ObjectStatus as the buttons. The Button tints
        /// the sliced image through targetGraphic, starting from the configured default colour.
        /// </summary>
        private GameObject Part(string name, GameObject parent, Sprite sprite)
        {
            var go = _creator.CreateUIObject(name, parent);
            var image = go.AddComponent<Image>();
            image.sprite = sprite;
            image.type = Image.Type.Sliced;
            image.color = _config.DefaultSelectableColor;
            var button = go.AddComponent<Button>();
            button.targetGraphic = image;
            go.AddComponent<ObjectStatus>();
            return go;
        }

        private void Icon(GameObject button, float angle)
        {
            // The arrow is a 14×14 image at the creator's default anchoring; no sprite is assigned
            // here, and only its z rotation differs per button.
            var icon = _creator.CreateUIObject("Icon", button);
            icon.AddComponent<Image>();
            var rect = (RectTransform)icon.transform;
            rect.sizeDelta = new Vector2(14f, 14f);
            rect.localRotation = Quaternion.Euler(0f, 0f, angle);
        }

        private static void Place(GameObject go, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot, Vector2 sizeDelta)
        {
            var rect = (RectTransform)go.transform;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.pivot = pivot;
            rect.sizeDelta = sizeDelta;
            // Zeroed after the anchors and pivot are set, so the element sits exactly on its
            // anchor point with no leftover offset.
            rect.anchoredPosition = Vector2.zero;
        }
    }
}
