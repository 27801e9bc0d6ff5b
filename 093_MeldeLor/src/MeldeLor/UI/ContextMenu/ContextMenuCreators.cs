using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Creator.Creator
{
    /// <summary>
    /// The parts every context-menu creator shares: the host's ICreator that makes the objects, its resources and
    /// the factory's config.
    /// </summary>
    public abstract class ContextMenuCreatorBase
    {
        /// <summary>The width of a menu's rows.</summary>
        public const float ItemWidth = 200f;

        protected readonly ICreator Creator;
        protected readonly IResources Resources;
        protected readonly IConfig Config;

        protected ContextMenuCreatorBase(ICreator creator, IResources resources, IConfig config)
        {
            Creator = creator;
            Resources = resources;
            Config = config;
        }

        protected GameObject CreateImage(string name, GameObject parent)
        {
            var go = Creator.CreateUIObject(name, parent);
            new ImageCreator().Create(go);
            go.GetComponent<Image>().type = Image.Type.Sliced;
            return go;
        }

        /// <summary>A menu frame: "Border" (stretched) behind "Context", where the rows stack top to bottom.</summary>
        protected void CreateFrame(GameObject root)
        {
            UICreator.Stretch(CreateImage("Border", root).GetComponent<RectTransform>());
            var context = CreateImage("Context", root);
            UICreator.Stretch(context.GetComponent<RectTransform>());
            var layout = context.AddComponent<VerticalLayoutGroup>();
            layout.childAlignment = TextAnchor.UpperLeft;
            layout.childForceExpandWidth = true;
            layout.childForceExpandHeight = false;
        }
    }

    /// <summary>
    /// A context menu: "ContextMenuStrip" holding "Container" (stretched over it) with its Border and Context.
    /// </summary>
    public class ContextMenuStripCreator : ContextMenuCreatorBase
    {
        public ContextMenuStripCreator(ICreator creator, IResources resources, IConfig config) : base(creator, resources, config)
        {
        }

        public GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("ContextMenuStrip", new Vector2(ItemWidth, 0));
            ((RectTransform)root.transform).pivot = new Vector2(0, 1);
            var container = Creator.CreateUIObject("Container", root);
            UICreator.Stretch(container.GetComponent<RectTransform>());
            CreateFrame(container);
            return root;
        }
    }

    /// <summary>
    /// A sub-menu's frame: "SubContextMenu" with its Border and Context.
    /// </summary>
    public class ContextMenuContainerCreator : ContextMenuCreatorBase
    {
        public ContextMenuContainerCreator(ICreator creator, IResources resources, IConfig config) : base(creator, resources, config)
        {
        }

        public GameObject CreateSubContainer()
        {
            var root = UICreator.CreateUIElementRoot("SubContextMenu", new Vector2(ItemWidth, 0));
            CreateFrame(root);
            return root;
        }
    }

    /// <summary>
    /// The rows of a context menu, made under parent (a menu's Context).
    /// </summary>
    public class ContextMenuItemCreator : ContextMenuCreatorBase
    {
        public ContextMenuItemCreator(ICreator creator, IResources resources, IConfig config) : base(creator, resources, config)
        {
        }

        /// <summary>
        /// An item: a stretched "Button" (ButtonCreator's, its own text left empty) whose label is its
        /// "TextControl" child (an image with a "Text"), the shortcut "TextControl", the menu "Icon" and the
        /// sub-menu arrow "IconSub".
        /// </summary>
        public GameObject CreateItemTemplate(Transform parent)
        {
            var item = CreateRow("ContextMenuItem", parent, 30);

            var button = new ButtonCreator().Create();
            button.name = "Button";
            Utility.SetParentAndAlign(button, item);
            UICreator.Stretch(button.GetComponent<RectTransform>());
            button.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            var label = CreateTextControl(button, "菜单项");
            UICreator.Stretch(label.GetComponent<RectTransform>());
            ((RectTransform)label.transform).offsetMin = new Vector2(30, 0);

            CreateTextControl(item, string.Empty);
            CreateImage("Icon", item).GetComponent<Image>().raycastTarget = false;
            CreateImage("IconSub", item).GetComponent<Image>().raycastTarget = false;
            return item;
        }

        /// <summary>A split line: a thin row with a stretched "Splitline" image.</summary>
        public GameObject CreateSplitlineTemplate(Transform parent)
        {
            var line = CreateRow("ContextMenuSplitline", parent, 1);
            UICreator.Stretch(CreateImage("Splitline", line).GetComponent<RectTransform>());
            return line;
        }

        private GameObject CreateRow(string name, Transform parent, float height)
        {
            var row = Creator.CreateUIObject(name, parent != null ? parent.gameObject : null);
            ((RectTransform)row.transform).sizeDelta = new Vector2(ItemWidth, height);
            row.AddComponent<LayoutElement>().preferredHeight = height;
            row.AddComponent<ContextItemStrip>();
            return row;
        }

        /// <summary>"TextControl": a clear image (the TextControl's background) with a "Text" child.</summary>
        private GameObject CreateTextControl(GameObject parent, string text)
        {
            var go = CreateImage("TextControl", parent);
            var image = go.GetComponent<Image>();
            image.color = Color.clear;
            image.raycastTarget = false;
            var label = new UguiTextCreator().Create(Creator.CreateUIObject("Text", go)).GetComponent<Text>();
            label.text = text;
            label.alignment = TextAnchor.MiddleLeft;
            label.raycastTarget = false;
            UICreator.Stretch(label.rectTransform);
            return go;
        }
    }
}
