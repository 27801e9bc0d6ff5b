/*
 * Builds the carousel's object tree with the child names Banner looks up, placing the Pagination
 * and the ThumbView strip over each other along the bottom edge, since Banner shows only one of
 * them at a time. The Banner component goes on last, so when its Awake runs it finds Content,
 * Pagination and ThumbView already in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a carousel: a background, the "Viewport/Content" its pages go in, a "Pagination" (PaginationCreator's)
    /// at its foot and a "ThumbView" strip of thumbnails with its "Lbtn"/"Rbtn" arrow buttons (uGUI buttons, so
    /// the designer's button control mounts on them), then the Banner that drives them.
    /// </summary>
    public class BannerCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Banner", new Vector2(400, 240));
            root.AddComponent<Image>().type = Image.Type.Sliced;

            var viewport = UICreator.CreateUIObject("Viewport", root);
            UICreator.Stretch((RectTransform)viewport.transform);
            viewport.AddComponent<Image>().color = Color.clear;
            // Content fills the viewport; Banner sizes and positions each page inside it.
            UICreator.Stretch((RectTransform)UICreator.CreateUIObject("Content", viewport).transform);

            var pagination = new PaginationCreator().Create();
            pagination.name = "Pagination";
            Utility.SetParentAndAlign(pagination, root);
            var paginationRect = (RectTransform)pagination.transform;
            // Anchored at the bottom centre and raised 20 units.
            paginationRect.anchorMin = paginationRect.anchorMax = new Vector2(0.5f, 0);
            paginationRect.anchoredPosition = new Vector2(0, 20);

            var thumbView = UICreator.CreateUIObject("ThumbView", root);
            var thumbRect = (RectTransform)thumbView.transform;
            thumbRect.anchorMin = new Vector2(0, 0);
            thumbRect.anchorMax = new Vector2(1, 0);
            // Anchored across the bottom edge: full width, 40 tall, raised 20 like the pagination.
            thumbRect.sizeDelta = new Vector2(0, 40);
            thumbRect.anchoredPosition = new Vector2(0, 20);
            CreateArrow(thumbView, "Lbtn", "<", 0);
            CreateArrow(thumbView, "Rbtn", ">", 1);
            // The thumbnails go in Viewport/Content, which spans the whole strip.
            var strip = UICreator.CreateUIObject("Viewport", thumbView);
            UICreator.Stretch((RectTransform)strip.transform);
            var content = UICreator.CreateUIObject("Content", strip);
            var layout = content.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 4;
            // Content grows to the preferred width of its laid-out thumbnails, spaced 4 apart.
            var fitter = content.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            // Added after its children exist.
            thumbView.AddComponent<ThumbScrollview>();

            root.AddComponent<Banner>();
            return root;
        }

        private static void CreateArrow(GameObject parent, string name, string text, float side)
        {
            var button = new UguiButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, parent);
            var rect = (RectTransform)button.transform;
            // Anchor and pivot on the same edge keep the button inside that edge: side 0 is left,
            // 1 right; it is 40 tall to match the strip.
            rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(side, 0.5f);
            rect.sizeDelta = new Vector2(24, 40);
            // Relies on the "Text" child that UguiButtonCreator makes.
            button.transform.Find("Text").GetComponent<Text>().text = text;
        }
    }
}
