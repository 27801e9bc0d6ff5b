using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The menu bar: lays its MenuChild items out in a row (HorizontalRight) or a column
    /// (VerticalRight) and hands the layout type on to them.
    /// </summary>
    public class Menu : MonoBehaviour
    {
        [SerializeField]
        private LayoutType _currentLayoutType = LayoutType.HorizontalRight;

        public LayoutType CurrentLayoutType
        {
            get { return _currentLayoutType; }
            set { _currentLayoutType = value; }
        }

        public void ChangeLayoutType()
        {
            var horizontal = GetComponent<HorizontalLayoutGroup>();
            if (horizontal != null) DestroyImmediate(horizontal);
            var vertical = GetComponent<VerticalLayoutGroup>();
            if (vertical != null) DestroyImmediate(vertical);
            HorizontalOrVerticalLayoutGroup group;
            if (_currentLayoutType == LayoutType.HorizontalRight)
                group = gameObject.AddComponent<HorizontalLayoutGroup>();
            else
                group = gameObject.AddComponent<VerticalLayoutGroup>();
            group.childForceExpandWidth = false;
            group.childForceExpandHeight = false;

            foreach (Transform child in transform)
            {
                var menuChild = child.GetComponent<MenuChild>();
                if (menuChild != null) menuChild.SetLayoutType(_currentLayoutType);
            }
        }
    }

    /// <summary>
    /// Builds one menu item as MenuChild expects it: a "Button" (with "Text", "SelectedImage" and
    /// "ArrowImage") and a hidden "ChildMenu" for its sub-items.
    /// </summary>
    internal class MenuCreatorEntity
    {
        private static readonly Vector2 Size = new Vector2(94, 30);

        public GameObject CreateMenuChild(int parentIndex, int index)
        {
            var root = UICreator.CreateUIElementRoot("MenuChild" + index, Size);

            var button = new UguiButtonCreator().Create();
            button.name = "Button";
            Utility.SetParentAndAlign(button, root);
            UICreator.Stretch(button.GetComponent<RectTransform>());
            button.GetComponentInChildren<Text>().text = "菜单" + index;

            var selected = UICreator.CreateUIObject("SelectedImage", button);
            var selectedImage = selected.AddComponent<Image>();
            selectedImage.color = new Color(1, 1, 1, 0);
            selectedImage.raycastTarget = false;
            UICreator.Stretch(selected.GetComponent<RectTransform>());
            selected.transform.SetAsFirstSibling();

            var arrow = UICreator.CreateUIObject("ArrowImage", button);
            arrow.AddComponent<Image>().raycastTarget = false;
            var arrowRect = arrow.GetComponent<RectTransform>();
            arrowRect.anchorMin = new Vector2(1, 0.5f);
            arrowRect.anchorMax = new Vector2(1, 0.5f);
            arrowRect.sizeDelta = new Vector2(16, 16);
            arrowRect.anchoredPosition = new Vector2(-12, 0);

            var childMenu = UICreator.CreateUIObject("ChildMenu", root);
            childMenu.AddComponent<VerticalLayoutGroup>();
            childMenu.SetActive(false);

            root.AddComponent<MenuChild>().Init(parentIndex, index);
            return root;
        }
    }

    /// <summary>
    /// Sprite names of the menu skin set.
    /// </summary>
    public class MenuSkinDefine
    {
        public string Normal = "菜单_面板_底板";
        public string SelectedImage = "菜单_面板_选中";
        public string Arrow = "图标_向下箭头_normal_16px";
        public string ButtonNormal = "菜单_面板_按钮_normal";
        public string Highlight = "菜单_面板_按钮_highlighted";
        public string Pressed = "菜单_面板_按钮_pressed";
        public string Disable = "菜单_面板_按钮_disabled";
    }
}
