using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds a page selector: the "BtnPre" arrow button (ButtonCreator's, so a ButtonControl
    /// mounts on it), the "Pages" grid of page toggles and the "BtnNxt" arrow button, then the
    /// Pagination that drives them.
    /// </summary>
    public class PaginationCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("Pagination", new Vector2(300, 30));
            CreateArrow(root, PaginationUtils.LeftBtnName, "<");
            var pages = UICreator.CreateUIObject(PaginationUtils.PagesName, root);
            var grid = pages.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(24, 24);
            grid.spacing = new Vector2(4, 4);
            var fitter = pages.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            CreateArrow(root, PaginationUtils.RightBtnName, ">");
            root.AddComponent<Pagination>();
            return root;
        }

        private static void CreateArrow(GameObject root, string name, string text)
        {
            var button = new ButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, root);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(24, 24);
            button.transform.Find("Text").GetComponent<Text>().text = text;
        }

        /// <summary>
        /// One page toggle: a background image (the toggle's target), a "Checkmark" image shown
        /// on the current page and a "Text" with its number.
        /// </summary>
        internal static GameObject CreatePage(GameObject pages)
        {
            var page = UICreator.CreateUIObject("Page", pages);
            var background = page.AddComponent<Image>();
            background.type = Image.Type.Sliced;
            var toggle = page.AddComponent<Toggle>();
            toggle.targetGraphic = background;

            var checkmark = UICreator.CreateUIObject("Checkmark", page);
            UICreator.Stretch(checkmark.GetComponent<RectTransform>());
            var check = checkmark.AddComponent<Image>();
            check.type = Image.Type.Sliced;
            toggle.graphic = check;

            var text = new UguiTextCreator().Create(UICreator.CreateUIObject("Text", page)).GetComponent<Text>();
            text.alignment = TextAnchor.MiddleCenter;
            text.raycastTarget = false;
            UICreator.Stretch(text.rectTransform);
            return page;
        }
    }

    /// <summary>
    /// The parts of a page selector by child name.
    /// </summary>
    public static class PaginationUtils
    {
        public const string LeftBtnName = "BtnPre";
        public const string RightBtnName = "BtnNxt";
        public const string PagesName = "Pages";

        public static GameObject GetLeftBtn(GameObject pagination)
        {
            return pagination.transform.Find(LeftBtnName).gameObject;
        }

        public static GameObject GetRightBtn(GameObject pagination)
        {
            return pagination.transform.Find(RightBtnName).gameObject;
        }
    }
}
