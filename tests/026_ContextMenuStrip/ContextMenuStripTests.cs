/*
 * Exercises the context menu strip. Each test clears the scene and registers a colour picker and
 * an asset browser that answer at once, then mounts a new menu under a canvas and runs one frame.
 * Panel builds the menu's inspector through its keyed editor, aimed at the menu's Container. Type
 * and Click drive that panel's fields and buttons by path, and Click runs a frame afterwards.
 * RuntimeContext aims the keyed run-time context at the menu for the run-mode tests. The last test
 * runs the whole designer shell from a script and reads its printed output.
 */
using System;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using NAssetsDatabase;
using NAssetsDatabase.NEditor;
using Tomato.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.ContextMenuStripTests
{
    [Collection("Designer")]
    public class ContextMenuStripTests
    {
        /// <summary>The shell's colour picker: the user picks what Pick is given.</summary>
        private class Picker : IColorPicker
        {
            private Action<Color> _callback;
            public Color Color { get; set; }
            /// <summary>
            /// Show only keeps the callback. Pick then calls it, so Pick needs a Show before it.
            /// </summary>
            public void Show(Action<Color> colorCallback) { _callback = colorCallback; }
            public void Pick(Color color) { _callback(color); }
        }

        /// <summary>The shell's asset browser: the user binds "pack-id".</summary>
        private class Browser : INAssetBrowser
        {
            public Action<string, int, int> OnAssetBindEvent { get; set; }
            public Action<string> OnAssetFileSelectedEvent { get; set; }
            /// <summary>
            /// Binds the pack id at once through OnAssetBindEvent, which the resource picker must
            /// have set beforehand.
            /// </summary>
            public void OpenAssets() { OnAssetBindEvent("pack-id", 1, 0); }
            public void OpenAssetFilePicker(IAssetDescription description) { }
        }

        private readonly Picker _picker = new Picker();
        private Control _menu;
        /// <summary>
        /// Context holds the item rows, and Container is the control the editor targets. Both are
        /// found by fixed paths under the menu.
        /// </summary>
        private Transform Context => _menu.transform.Find("Container/Context");
        private Control Container => _menu.transform.Find("Container").GetComponent<Control>();

        public ContextMenuStripTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::ContextMenuStrip.ContextMenuStripInfo), typeof(global::ButtonControl.ButtonControl), typeof(global::TextControl.TextControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText), typeof(global::UnityImage.UnityImage) };
            DependencyInjection.Build(b =>
            {
                b.RegisterInstance(_picker).As<IColorPicker>();
                b.RegisterInstance(new Browser()).As<INAssetBrowser>();
            });
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            _menu = (Control)Control.Create("ContextMenuStrip");
            _menu.transform.SetParent(canvas.transform, false);
            PlayerLoopRunner.RunFrame();
        }

        private GameObject Panel()
        {
            var editor = DependencyInjection.Container.ResolveKeyed<IEditor>("ContextMenuStripEditor");
            editor.Target = Container;
            return editor.CreateInspectorGui();
        }

        private static void Type(GameObject panel, string row, string text)
        {
            // Typing must be accepted by the field for the test to go on.
            Assert.True(InputField.SimulateTyping(panel.transform.Find(row + "/Horizontal/InputField").GetComponent<InputField>(), text));
        }

        private static void Click(GameObject root, string path)
        {
            EventSystem.SimulateClick(root.transform.Find(path).gameObject);
            PlayerLoopRunner.RunFrame();
        }

        private IPlayRuntimeContext RuntimeContext()
        {
            var context = DependencyInjection.Container.ResolveKeyed<IPlayRuntimeContext>("ContextMenuStrip");
            context.Target = _menu;
            context.gameObject = _menu.gameObject;
            return context;
        }

        [Fact]
        public void NewMenuHoldsTwoItemsInItsBorder()
        {
            // A new menu lists its two items in this order.
            Assert.Equal(new[] { "ContextMenuItem1", "ContextMenuItem2" }, Context.Cast<Transform>().Select(t => t.name));
            // The border is marked as an internal control.
            Assert.True(_menu.transform.Find("Container/Border").GetComponent<Control>().IsInternalControl);
            Assert.Equal("菜单项2", Context.Find("ContextMenuItem2/Button/TextControl/Text").GetComponent<Text>().text);
            Assert.Equal(new Vector2(202, 62), ((RectTransform)_menu.transform).sizeDelta);
            Assert.Equal("UITriangle", Context.Find("ContextMenuItem1/IconSub").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void EditorPanelSetsHeightsSpacingBorderAndRows()
        {
            var panel = Panel();
            Type(panel, "ItemHeight", "40");
            Type(panel, "SpacingItemHeight", "2");
            Click(panel, "OperationAddGroup/BtnAddLine");
            Click(panel, "OperationAddGroup/BtnAdd");
            // Adding a split line and then an item numbers them by position, so they become 3 and
            // 4.
            Assert.Equal(new[] { "ContextMenuItem1", "ContextMenuItem2", "ContextMenuSplitline3", "ContextMenuItem4" }, Context.Cast<Transform>().Select(t => t.name));
            // The height works out to 2 + 3 × 40 for three items, + 1 for the split line, + 3 × 2
            // for three spacings, which is 129.
            Assert.Equal(2 + 3 * 40 + 1 + 3 * 2, ((RectTransform)_menu.transform).sizeDelta.y);
            // Only active rows are compared, because the row list may hold inactive ones.
            Assert.Equal(new[] { "菜单项1", "菜单项2", "分割线", "菜单项4" },
                panel.transform.Find("ListStripItems").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("Text").GetComponent<Text>().text));

            Type(panel, "ItemHeight", "-5");
            // A negative height is refused, and the field shows the last good value, 40.
            Assert.Equal("40", panel.transform.Find("ItemHeight/Horizontal/InputField").GetComponent<InputField>().text);
            // The split line is the third row, so Item 3's remove button deletes it.
            Click(panel, "ListStripItems/Item 3/BtnRemove");
            Assert.Null(Context.Find("ContextMenuSplitline3"));

            Type(panel, "BorderWidth", "3");
            // The border width insets Context from its parent by that amount on every side.
            Assert.Equal(new Vector2(3, 3), ((RectTransform)Context).offsetMin);
            // the field's text is invariant, so a comma-decimal editor reads "1.5" as 1.5 too
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Type(panel, "BorderWidth", "1.5"); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(new Vector2(1.5f, 1.5f), ((RectTransform)Context).offsetMin);
            // Clicking the swatch opens the picker. Picking red then recolours the Border image.
            Click(panel, "BorderColor/Horizontal/ColorPicker/Bottom/ColorValue");
            _picker.Pick(Color.red);
            Assert.Equal(Color.red, _menu.transform.Find("Container/Border").GetComponent<Image>().color);
            // Bind makes the browser bind the pack id at once, and that id becomes the Border's
            // source image.
            Click(panel, "BorderSprite/Horizontal/NResourcePicker/Bind");
            Assert.Equal("pack-id", _menu.transform.Find("Container/Border").GetComponent<global::ImageControl.ImageControl>().SourceImage);
        }

        [Fact]
        public void ItemClickFiresAndClosesTheMenuAndSubMenusOpenOnHover()
        {
            // Item 1 gets a SubContextMenu, which is hidden once run mode starts.
            Click(Panel(), "ListStripItems/Item 1/BtnAddChildren");
            RuntimeContext().Run();
            var sub = Context.Find("ContextMenuItem1/SubContextMenu");
            Assert.False(sub.gameObject.activeSelf);

            // Clicking item 1's icon opens its sub-menu, and clicking item 2's icon closes it. The
            // third click reopens it for the step below.
            Click(_menu.gameObject, "Container/Context/ContextMenuItem1/Icon");
            Assert.True(sub.gameObject.activeSelf);
            Click(_menu.gameObject, "Container/Context/ContextMenuItem2/Icon");
            Assert.False(sub.gameObject.activeSelf);
            Click(_menu.gameObject, "Container/Context/ContextMenuItem1/Icon");

            var subItem = sub.Find("Context/ContextMenuItem2");
            var clicks = 0;
            var item = subItem.GetComponent<Control>();
            // OnItemClick is read by reflection from the item's runtime type.
            var onItemClick = (UnityEvent)item.GetType().GetProperty("OnItemClick").GetValue(item);
            onItemClick.AddListener(() => clicks++);
            Click(subItem.gameObject, "Button");
            // One click on a sub-item's button fires its event once and hides the whole menu, not
            // just the sub-menu.
            Assert.Equal(1, clicks);
            Assert.False(_menu.gameObject.activeSelf);

            // Show takes a Vector2, activates the menu and places it at that local position with z
            // at 0.
            _menu.GetType().GetMethod("Show").Invoke(_menu, new object[] { new Vector2(10, 20) });
            Assert.True(_menu.gameObject.activeSelf);
            Assert.Equal(new Vector3(10, 20, 0), _menu.transform.localPosition);
        }

        [Fact]
        public void LeavingRunModeShowsTheMenuWithAllSubMenusAndTellsTheEditor()
        {
            Click(Panel(), "ListStripItems/Item 2/BtnAddChildren");
            var context = RuntimeContext();
            context.Run();
            var sub = Context.Find("ContextMenuItem2/SubContextMenu").gameObject;
            IControl shown = null;
            DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<UICommon.Editor.ActiveControlEditableOnEnterEditEvent>().Subscribe(c => shown = c);

            context.Exit();
            // Leaving run mode with the menu still visible shows the sub-menu but publishes
            // nothing to the editor.
            Assert.True(sub.activeSelf);
            Assert.Null(shown);
            _menu.gameObject.SetActive(false);
            context.Run();
            context.Exit();
            // When the menu was hidden during run mode, leaving shows it again, opens its
            // sub-menus and publishes the menu on the editor event.
            Assert.True(_menu.gameObject.activeSelf);
            Assert.True(sub.activeSelf);
            Assert.Same(_menu, shown);
        }
    }

    public class ContextMenuStripInTheDesignerTests
    {
        [Fact]
        public void BackInEditModeAMenuClosedByItsItemIsShownAgain()
        {
            // The shell mounts a menu, clicks item 2's button, prints the screen, presses F5 and
            // prints the screen again, taking the commands in order.
            var output = Tests.PopoverControlTests.DesignerShell.Run("ContextMenuStrip", "frames 5",
                "click Canvas/ContextMenuStrip/Container/Context/ContextMenuItem2/Button", "screen", "key F5", "screen");

            Assert.False(Tests.PopoverControlTests.DesignerShell.Shown(output, "run mode: 1 context(s) run", "edit mode", "Canvas/ContextMenuStrip"));
            Assert.True(Tests.PopoverControlTests.DesignerShell.Shown(output, "edit mode", null, "Canvas/ContextMenuStrip/Container/Context/ContextMenuItem2"));
        }
    }
}

