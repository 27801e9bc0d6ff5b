/*
 * Runs one node of a cascading menu tree: each node finds its Button, its ChildMenu container and
 * its selected and arrow images by child path, and keeps its sub-nodes in Children. A click either
 * fires the node's event or closes this node's branch and its siblings' menus and then opens its
 * own child menu. Adding or removing a child, or changing the layout type, calls ChangeLayoutType,
 * which rebuilds the layout group on ChildMenu, places it below or beside the button and sizes it
 * from the first child's button. A _parentIndex of 0 marks a top-level node.
 */
using System.Collections.Generic;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class MenuChild : MonoBehaviour
    {
        [SerializeField]
        private LayoutType _layoutType = LayoutType.HorizontalRight;
        private Button _button;
        private Transform _childMenuNode;
        /// <summary>
        /// Flips on each ShowOrHideChildForControl call; it starts false, so the first call hides.
        /// </summary>
        private bool _isHided;
        [SerializeField]
        private int _parentIndex;
        private Transform _selectedImage;
        private Transform _arrowImge;
        private ChildMenuType _childType = ChildMenuType.Cascade;
        [SerializeField]
        [HideInInspector]
        public List<MenuChild> Children = new List<MenuChild>();

        [HideInInspector]
        private Image ButtonImage;

        [HideInInspector]
        private Text ButtonText;
        [HideInInspector]
        [SerializeField]
        public int Index;

        [HideInInspector]
        private UnityEvent OnClickEvent;

        [HideInInspector]
        public Color TextNormalColor = new Color(0f, 0f, 0f, 1f);

        [HideInInspector]
        public Color TextSelectColor = new Color(1f, 1f, 1f, 1f);

        public ChildMenuType ChildType
        {
            get { return _childType; }
            set { _childType = value; }
        }

        private void Awake()
        {
            InitComponents();
            _button.onClick.AddListener(OnClickButton);
        }

        private void InitComponents()
        {
            // The first Button among the children becomes this node's button, and its first Text
            // and Image become ButtonText and ButtonImage; the other three references come from
            // fixed child paths.
            _button = transform.GetComponentInChildren<Button>();
            ButtonText = _button.GetComponentInChildren<Text>();
            ButtonImage = _button.GetComponentInChildren<Image>();
            _childMenuNode = transform.Find("ChildMenu");
            _selectedImage = transform.Find("Button/SelectedImage");
            _arrowImge = transform.Find("Button/ArrowImage");
        }

        public void OnClickButton()
        {
            //保证每次得到的都是当前对象的正确引用，因为存在还原还能保持有效性的情况
            InitComponents();

            // A Button-type node only fires its event and never opens or closes menus.
            if (ChildType == ChildMenuType.Button)
            {
                OnClickEvent?.Invoke();
            }
            else
            {
                // Other types close this node's subtree and its siblings' menus first, then open
                // the child menu only when there are children.
                HideChildrenMenu();
                //没有子菜单直接回调
                if (Children.Count == 0) OnClickEvent?.Invoke();
                else ShowChildMenu();
            }
        }

        /// <summary>
        /// 递归隐藏当前菜单和子菜单，不含自身
        /// </summary>
        public void HideChildrenMenu()
        {
            HideChildMenuRecursively();
            HideBrotherChildMenu();
        }

        /// <summary>
        /// 设置子菜单的布局类型
        /// </summary>
        /// <param name="layoutType"></param>
        public void SetLayoutType(LayoutType layoutType)
        {
            _layoutType = layoutType;
            // Each child is updated before this node re-lays out, so every descendant ends with
            // the same layout type.
            foreach (var menuChildren in Children) menuChildren.SetLayoutType(layoutType);
            ChangeLayoutType();
        }

        /// <summary>
        /// 初始化按钮
        /// </summary>
        /// <param name="parentIndex">父级索引</param>
        /// <param name="index">自身的索引</param>
        /// <param name="layoutType">布局类型</param>
        public void Init(int parentIndex = 0, int index = 0, LayoutType layoutType = LayoutType.HorizontalRight)
        {
            _parentIndex = parentIndex;
            _layoutType = layoutType;
            Index = index;
            ChangeLayoutType();
        }

        public void ShowOrHideChildForControl()
        {
            if (_isHided)
            {
                ShowChildMenu();
                _isHided = false;
            }
            else
            {
                HideChildMenu();
                _isHided = true;
            }
        }

        public void AddChildMenu()
        {
            // Drop and Button nodes get no children through this method.
            if (ChildType == ChildMenuType.Drop || ChildType == ChildMenuType.Button) return;

            // The index is computed while the new child is not yet in Children, so the count
            // reflects the existing children only.
            var go = new MenuCreatorEntity().CreateMenuChild(Index, CreateNewChildIndex());
            if (_childMenuNode == null) _childMenuNode = transform.Find("ChildMenu");
            _childMenuNode.gameObject.SetActive(true);
            go.transform.SetParent(_childMenuNode.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            // The new child takes this node's layer, so it renders with the rest of the menu.
            Utility.SetLayerRecursively(go, gameObject.layer);

            Children.Add(go.GetComponent<MenuChild>());
            ChangeLayoutType();

            //增加皮肤支持
            new MenuChildLocalSkinSuite().Apply(go.gameObject);
        }

        public GameObject AddChildMenuForControl()
        {
            // Unlike AddChildMenu, this makes no type check, does not activate or re-find
            // ChildMenu and applies no skin, then returns the new object.
            var go = new MenuCreatorEntity().CreateMenuChild(Index, CreateNewChildIndex());
            go.transform.SetParent(_childMenuNode.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            Utility.SetLayerRecursively(go, gameObject.layer);

            Children.Add(go.GetComponent<MenuChild>());
            ChangeLayoutType();
            return go.gameObject;
        }

        public int CreateNewChildIndex()
        {
            // Worked example: with _parentIndex 2 and three existing children the next index is 2
            // * 100 + 3 + 1 = 203.
            return _parentIndex * 100 + Children.Count + 1;
        }

        public void RemoveChildMenu()
        {
            // Children are removed last in, first out; an empty list leaves the menu unchanged.
            if (Children.Count == 0) return;
            var menu = Children[Children.Count - 1];
            Children.RemoveAt(Children.Count - 1);
            DestroyImmediate(menu.gameObject);
            ChangeLayoutType();
        }

        private void ChangeTextColor(bool isWhite)
        {
            if (isWhite)
                _button.transform.Find("Text").GetComponent<Text>().color = TextSelectColor;
            else
                _button.transform.Find("Text").GetComponent<Text>().color = TextNormalColor;
        }

        private void ChangeArrowRotation(int value)
        {
            _arrowImge.transform.localRotation = Quaternion.Euler(0, 0, value);
        }

        /// <summary>
        /// 显示子菜单，不会隐藏其他菜单
        /// </summary>
        private void ShowChildMenu()
        {
            // References are re-fetched when null, so this works even when called before Awake.
            if (_childMenuNode == null) _childMenuNode = transform.Find("ChildMenu");
            if (_selectedImage == null) _selectedImage = transform.Find("Button/SelectedImage");

            _childMenuNode.gameObject.SetActive(true);
            var color = _selectedImage.GetComponent<Image>().color;
            // Only the alpha changes, keeping the selected image's tint: 1 shows it fully here,
            // and HideChildMenu sets it back to 0.
            _selectedImage.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
            ChangeTextColor(true);
            CheckArrowDirection();
        }

        public void CheckArrowDirection()
        {
            // For a top-level node in HorizontalRight layout the arrow keeps its rotation, since
            // that child menu opens below the button; every other case turns it 90 degrees about
            // z.
            if (_layoutType == LayoutType.HorizontalRight)
            {
                if (_parentIndex != 0) ChangeArrowRotation(90);
            }
            else
            {
                ChangeArrowRotation(90);
            }
        }

        /// <summary>
        /// 隐藏子菜单
        /// </summary>
        public void HideChildMenu()
        {
            if (_childMenuNode == null) _childMenuNode = transform.Find("ChildMenu");
            if (_selectedImage == null) _selectedImage = transform.Find("Button/SelectedImage");
            _childMenuNode.gameObject.SetActive(false);
            var color = _selectedImage.GetComponent<Image>().color;
            _selectedImage.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0);
            ChangeTextColor(false);
        }

        private void HideBrotherChildMenu()
        {
            var brothers = new List<MenuChild>();
            // Siblings are the MenuChild components under the same parent transform other than
            // this one, so the node needs a parent.
            foreach (Transform child in transform.parent)
            {
                var menuChild = child.GetComponent<MenuChild>();
                if (menuChild != null && menuChild != this) brothers.Add(menuChild);
            }

            foreach (var brother in brothers)
            {
                foreach (var childOfBrother in brother.Children) childOfBrother.HideChildMenu();
                brother.HideChildMenu();
            }
        }

        private void HideChildMenuRecursively()
        {
            foreach (var children in Children)
            {
                // Each child runs HideChildrenMenu, so hiding reaches every depth and each child's
                // siblings as well.
                children.HideChildrenMenu();
            }

            HideChildMenu();
        }

        private void ChangeLayoutType()
        {
            if (_childMenuNode == null) _childMenuNode = transform.Find("ChildMenu");
            var parents = _childMenuNode.GetComponent<VerticalLayoutGroup>();
            var lines = _childMenuNode.GetComponent<HorizontalLayoutGroup>();
            // Whichever layout group is present is removed before a fresh VerticalLayoutGroup with
            // zero spacing is added, so the node ends with one vertical group.
            if (parents)
                DestroyImmediate(parents);
            else
                DestroyImmediate(lines);
            var parent = _childMenuNode.gameObject.AddComponent<VerticalLayoutGroup>();
            parent.spacing = 0f;
            var sonRect = GetComponent<RectTransform>();
            var parentRect = _childMenuNode.GetComponent<RectTransform>(); //获取当前的选项菜单
            
            parentRect.anchorMin = new Vector2(0.5f, 1);
            parentRect.anchorMax = new Vector2(0.5f, 1);
            parentRect.pivot= new Vector2(0.5f, 1);
            switch (_layoutType)
            {
                case LayoutType.HorizontalRight:
                    // A top-level node puts its child menu one button height below; a nested node
                    // puts it one button width to the right, as VerticalRight does for every node.
                    // Other layout values leave the position as it was.
                    parentRect.anchoredPosition3D = _parentIndex == 0
                        ? new Vector3(0f, -sonRect.rect.height, 0f)
                        : new Vector3(sonRect.rect.width, 0, 0);
                    break;
                case LayoutType.VerticalRight:
                    parentRect.anchoredPosition3D = new Vector3(sonRect.rect.width, 0, 0);
                    break;
            }

            if (Children.Count == 0) return;
            var sonInformation = Children[0].transform.Find("Button").GetComponent<RectTransform>().rect;
            // Worked example: three children whose Button rect is 94 by 30 give a child menu of 94
            // by 90; with no children the size is left unchanged.
            parentRect.sizeDelta = new Vector2(sonInformation.width, sonInformation.height * Children.Count);
        }
    }
}
