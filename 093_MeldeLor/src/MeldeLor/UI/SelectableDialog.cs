/*
 * Builds a scrollable selection dialog at runtime when the child Button is clicked: a panel under
 * Parent, with a 30-unit title bar on top and a vertical scroll list filling the rest, plus a
 * single inactive list row that holds an icon and a name. CreateSelectablePanel runs the builders
 * in a fixed order, and each builder returns the object the next one is attached to. RegistItem
 * then puts FileItem on the row and a SelectablePanel on the panel, copying FolderPath and the
 * colors into it. The Button stays non-interactable from opening until any SelectablePanel raises
 * its static double-click event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// 可选择对话框组件，用于创建、管理和操作可选择对话框
    /// </summary>
    public class SelectableDialog : MonoBehaviour
    {
        #region Inspector Fields

        [Tooltip("设置图片文件夹路径")] public string FolderPath = "";
        [Tooltip("设置弹出框标题")] public string WindowTitle = "图片选择";
        [Tooltip("设置弹出框位置")] public Vector2 Position = Vector2.zero;
        [Tooltip("设置悬停颜色")] public Color32 HoverColor = new Color32(60, 165, 205, 255);
        [Tooltip("设置点击颜色")] public Color32 ClickColor = new Color32(60, 110, 230, 255);
        /// <summary>
        /// Private and not serialized, unlike the colors above, so it cannot be set in the
        /// Inspector; RegistItem hands this value to the panel as its select color.
        /// </summary>
        [Tooltip("设置双击颜色")] private Color32 _selectColor = new Color32(60, 110, 230, 255);

        #endregion

        #region Runtime Fields

        /// <summary>
        /// Must be assigned from code before the dialog opens, because CreatePanel parents the new
        /// panel here; a null Parent leaves the panel at the scene root.
        /// </summary>
        [HideInInspector] public Transform Parent;

        #endregion

        #region Unity Lifecycle

        void Start()
        {
            // GetComponentInChildren also searches this GameObject, and the same first Button is
            // disabled on open and re-enabled on double-click.
            GetComponentInChildren<Button>().onClick.AddListener(OpenSelectableWindow);
            // The event is static, so a double-click in any SelectablePanel re-enables this
            // button, not only in the panel this component built.
            SelectablePanel.OnItemDoubleClickEvent += OnClickItemEvent;
        }

        void OnClickItemEvent(string path)
        {
            // Re-enables the button so the dialog can be opened again; the path argument is not
            // used.
            GetComponentInChildren<Button>().interactable = true;
        }

        void OnDestroy()
        {
            // Unsubscribing is required because the static event would otherwise keep calling into
            // this destroyed component.
            SelectablePanel.OnItemDoubleClickEvent -= OnClickItemEvent;
        }

        #endregion

        #region Dialog Management

        /// <summary>
        /// 打开可选择窗口
        /// </summary>
        void OpenSelectableWindow()
        {
            // The check runs before the button is disabled, so an empty FolderPath throws and
            // leaves the button clickable.
            if (string.IsNullOrEmpty(FolderPath))
                throw new ArgumentNullException("FolderPath 路径不能为空");
            // With the button disabled, a second panel cannot be built through it while this one
            // is waiting for a double-click.
            GetComponentInChildren<Button>().interactable = false;
            CreateSelectablePanel();
        }

        #endregion
        #region UI Element Creation

        /// <summary>
        /// 创建可选择面板及相关UI元素
        /// </summary>
        void CreateSelectablePanel()
        {
            // Order matters: each builder takes the object the previous one returned, and the row
            // gets its Icon and Name children before RegistItem deactivates it. The title is added
            // after ControlList, so it is the later sibling and draws over it.
            var panel = CreatePanel();
            var scrollView = CreatControlList(panel);
            var content = RegistContent(scrollView);
            var itemObj = CreateItem(content);
            CreateItemIcon(itemObj);
            CreateItemName(itemObj);
            var title = CreateTitle(panel);
            CreateText(title);
            RegistItem(itemObj, panel);
        }
        
        /// <summary>
        /// 创建主面板
        /// </summary>
        /// <returns>创建的面板对象</returns>
        GameObject CreatePanel()
        {
            GameObject panel = new GameObject("SelectablePanel");
            panel.transform.SetParent(Parent);
            panel.transform.localPosition = Position;
            // Adding the Image makes Unity replace the Transform with a RectTransform, which the
            // next line relies on.
            panel.AddComponent<Image>();
            // With the default centred anchors, sizeDelta is the actual size: 350 by 200 units.
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(350, 200);
            return panel;
        }
        
        /// <summary>
        /// 创建包含滚动区域的控件列表
        /// </summary>
        /// <param name="panel">父面板对象</param>
        /// <returns>滚动区域组件</returns>
        static ScrollRect CreatControlList(GameObject panel)
        {
            GameObject controlList = new GameObject("ControlList");
            controlList.transform.SetParent(panel.transform);
            controlList.AddComponent<Image>().color = new Color32(103, 103, 103, 255);
            var rect = controlList.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;

            // Stretches over the panel but stops 30 units below its top edge, the exact height of
            // the bar CreateTitle adds, so the 200-unit panel leaves 170 units for the list.
            rect.offsetMax = new Vector2(0, -30);
            rect.offsetMin = Vector2.zero;

            DefaultControls.Resources resources = new DefaultControls.Resources();
            // With no standard sprite, the generated backgrounds and scrollbars are plain
            // rectangles tinted by the colors set below.
            resources.standard = null;
            // CreateScrollView returns a ready-made hierarchy with viewport, content and
            // scrollbars; its content RectTransform is what RegistContent extends.
            GameObject scrollView = DefaultControls.CreateScrollView(resources);
            scrollView.transform.SetParent(controlList.transform);
            var scrollViewRect = scrollView.GetComponent<RectTransform>();
            // Full-stretch anchors with zero offsets make the scroll view fill ControlList
            // exactly.
            scrollViewRect.anchorMax = Vector2.one;

            scrollViewRect.anchorMin = Vector2.zero;

            scrollViewRect.offsetMax = Vector2.zero;
            scrollViewRect.offsetMin = Vector2.zero;

            ScrollRect view = scrollView.GetComponent<ScrollRect>();
            // Clamped stops the list at its ends without elastic overshoot; only vertical
            // scrolling is enabled, with a scroll sensitivity of 25.
            view.movementType = ScrollRect.MovementType.Clamped;
            view.horizontal = false;
            view.scrollSensitivity = 25;
            Scrollbar bar = view.verticalScrollbar;
            bar.GetComponent<Image>().color = new Color32(144, 144, 144, 255);

            RectTransform handle = bar.handleRect;
            handle.GetComponent<Image>().color = new Color32(81, 81, 81, 255);
            return view;
        }

        /// <summary>
        /// 注册滚动内容区域并添加必要组件
        /// </summary>
        /// <param name="view">滚动区域组件</param>
        /// <returns>内容区域的RectTransform</returns>
        static RectTransform RegistContent(ScrollRect view)
        {
            var content = view.content;
            // The fitter resizes content to the preferred height that the VerticalLayoutGroup
            // computes from its active children. With force-expand off, each row keeps its 40-unit
            // preferred height. Five active rows give content 200 units tall, more than the 170
            // units below the title, so the list scrolls.
            var fitter = content.gameObject.AddComponent<ContentSizeFitter>();
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            var childControl = content.gameObject.AddComponent<VerticalLayoutGroup>();
            childControl.childForceExpandHeight = false;
            content.gameObject.AddComponent<Image>().color = new Color32(0, 0, 0, 255);

            return content;
        }

        /// <summary>
        /// 注册项目组件并设置交互参数
        /// </summary>
        /// <param name="item">项目对象</param>
        /// <param name="panel">面板对象</param>
        void RegistItem(GameObject item, GameObject panel)
        {
            // Unity runs a component's Awake inside AddComponent on an active object, so the
            // values assigned below are in place for SelectablePanel's Start but not for its
            // Awake.
            item.AddComponent<FileItem>();
            var cnt = panel.AddComponent<SelectablePanel>();
            cnt.folderPath = FolderPath;
            cnt.hoverColor = HoverColor;
            cnt.clickColor = ClickColor;
            cnt.selectColor = _selectColor;
            // The row is deactivated after its components are added, so it is not drawn, and the
            // layout group and fitter ignore it.
            item.SetActive(false);
        }
        
        /// <summary>
        /// 创建列表项
        /// </summary>
        /// <param name="content">父内容区域</param>
        /// <returns>创建的列表项GameObject</returns>
        static GameObject CreateItem(RectTransform content)
        {
            GameObject itemObj = new GameObject("Item");
            itemObj.transform.SetParent(content);
            itemObj.AddComponent<Image>();
            // The VerticalLayoutGroup uses this preferred height for the row because
            // childForceExpandHeight is off.
            itemObj.AddComponent<LayoutElement>().preferredHeight = 40;
            return itemObj;
        }

        /// <summary>
        /// 创建列表项图标
        /// </summary>
        /// <param name="item">项目对象</param>
        static void CreateItemIcon(GameObject item)
        {
            var icon = new GameObject("Icon");
            icon.transform.SetParent(item.transform);
            icon.AddComponent<Image>();
            var rect = icon.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = new Vector2(0, 1);
            // Each offset setter places one edge absolutely: the left edge ends up 40 in and the
            // right edge at 0, giving width -40 and anchoredPosition x 20. The sizeDelta of (40,0)
            // below keeps that centre, so the icon spans x 0 to 40 on the row's left edge at full
            // height.
            rect.offsetMin = new Vector2(40, 0);
            rect.offsetMax = Vector2.zero;
            rect.sizeDelta = new Vector2(40, 0);
        }

        /// <summary>
        /// 创建列表项名称
        /// </summary>
        /// <param name="item">项目对象</param>
        static void CreateItemName(GameObject item)
        {
            var itemName = new GameObject("Name");
            itemName.transform.SetParent(item.transform);
            Text tx = itemName.AddComponent<Text>();
            // The font is loaded from the operating system at size 14; the text itself is left
            // empty here.
            tx.font = Font.CreateDynamicFontFromOSFont("Arial", 14);
            tx.color = Color.black;
            tx.alignment = TextAnchor.MiddleLeft;
            var rect = itemName.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            // The 40-unit left inset leaves room for the 40-unit icon, so the name starts where
            // the icon ends.
            rect.offsetMin = new Vector2(40, 0);
            rect.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// 创建标题区域
        /// </summary>
        /// <param name="panel">父面板对象</param>
        /// <returns>创建的标题GameObject</returns>
        static GameObject CreateTitle(GameObject panel)
        {
            GameObject title = new GameObject("Title");
            title.transform.SetParent(panel.transform);
            title.AddComponent<Image>().color = new Color32(56, 56, 56, 255);
            var rect = title.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0, 1);
            rect.anchorMax = Vector2.one;
            rect.pivot = new Vector2(0.5f, 1);
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = Vector2.zero;
            // After the offsets zero every edge against the top-edge anchors, a height of 30 with
            // pivot y 1 puts the top at 0 and the bottom at -30. That is exactly the strip
            // ControlList leaves free.
            rect.sizeDelta = new Vector2(0, 30);
            return title;
        }

        /// <summary>
        /// 创建标题文本
        /// </summary>
        /// <param name="title">标题对象</param>
        void CreateText(GameObject title)
        {
            var text = new GameObject("Text");
            text.transform.SetParent(title.transform);
            var t = text.AddComponent<Text>();
            t.font = Font.CreateDynamicFontFromOSFont("Arial", 14);
            t.alignment = TextAnchor.MiddleCenter;
            var rect = text.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            // WindowTitle is read once here, so changing it later does not retitle a panel that is
            // already open.
            t.text = WindowTitle;
        }
        #endregion
    }
}
