/*
 * Builds a vertical scroll bar as a UI hierarchy and returns its root, laid out top to bottom. The
 * configured thin-element size is turned on its side. Part gives each element a sliced, tinted
 * image, a button and an ObjectStatus. Place sets its anchors, pivot and size, and Icon adds a
 * rotated arrow to the two end buttons. The handle is created inside the track so it is laid out
 * in the track's space.
 */
using Common.Common;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace VerticalScrollBarControl
{
    /// <summary>
    /// Builds the vertical scroll bar VerticalScrollBar drives: "UpButton" and "DownButton" (each with its arrow "Icon",
    /// turned to point its way) at the ends and the track "Background" between them holding the handle
    /// "Background/ScrollHandler", anchored at the track's top edge; each part a button reporting its pointer and
    /// selection through an ObjectStatus.
    /// </summary>
    public class VerticalScrollBarCreator
    {
        private readonly ICreator _creator;
        private readonly IResources _resources;
        private readonly IConfig _config;

        public VerticalScrollBarCreator(ICreator creator, IResources resources, IConfig config)
        {
            _creator = creator;
            _resources = resources;
            _config = config;
        }

        public GameObject Create()
        {
            var thickness = _config.ThinElementSize.y;
            // ThinElementSize is swapped so the bar stands upright: (160, 20) becomes a root 20
            // wide and 160 tall.
            var root = _creator.CreateUIElementRoot("VerticalScrollBar", new Vector2(thickness, _config.ThinElementSize.x));

            var up = Part("UpButton", root, _resources.Standard);
            // Anchored along the top edge across the full width, with the pivot on that edge, and
            // one thickness tall, so the button is 20×20 for the example size.
            Place(up, new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0.5f, 1f), new Vector2(0f, thickness));
            Icon(up, 0f);

            var background = Part("Background", root, _resources.Background);
            // Fills the root, minus one thickness at the top and bottom around a centred pivot:
            // for a 160-tall bar the track is 120 tall, between the two buttons.
            Place(background, Vector2.zero, Vector2.one, new Vector2(0.5f, 0.5f), new Vector2(0f, -2 * thickness));

            var handle = Part("ScrollHandler", background, _resources.Standard);
            // Anchors lie on the track's top edge with a centred pivot, so at anchoredPosition
            // zero half the handle (2×thickness, 40 tall) sits above that edge; it spans the full
            // width.
            Place(handle, new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0f, 2 * thickness));

            var down = Part("DownButton", root, _resources.Standard);
            Place(down, new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0.5f, 0f), new Vector2(0f, thickness));
            // Rotated half a turn from the up arrow's 0° so it points the other way.
            Icon(down, 180f);
            return root;
        }

        /// <summary>
        /// Same components for every part, the track included: the Button tints the sliced image
        /// through targetGraphic, starting from the configured default colour.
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
            // A 14×14 image with no sprite assigned here; only the z rotation differs between the
            // two buttons.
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
            // Reset after anchors and pivot so the element lands exactly on its anchor point.
            rect.anchoredPosition = Vector2.zero;
        }
    }
}
