/*
 * Checks the toolbar control end to end in a freshly built designer container: how it looks and
 * handles clicks when new, how added buttons are laid out and sized, and how its inspector panel
 * edits it. The constructor empties the scene, builds the container and creates one toolbar
 * through the control factory. It then runs one frame, so the first reads of the RectTransform
 * size see the laid-out value. Each test works on that single toolbar.
 */
using System;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Events;
using Tomato.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.ToolbarControlTests
{
    [Collection("Designer")]
    public class ToolbarControlTests
    {
        private readonly global::ToolbarControl.ToolbarControl _toolbar;

        public ToolbarControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // Naming the toolbar and the controls its buttons are built from ties their assemblies
            // in before Build, so the container can create them by key.
            var parts = new[] { typeof(global::ToolbarControl.ToolbarControl), typeof(global::ButtonControl.ButtonControl), typeof(global::TextControl.TextControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText), typeof(global::UnityImage.UnityImage) };
            DependencyInjection.Build(null);
            _toolbar = (global::ToolbarControl.ToolbarControl)Control.Create("ToolbarControl");
            // The frame runs before any test reads Size, so the first assertions see the size
            // after layout.
            PlayerLoopRunner.RunFrame();
        }

        /// <summary>
        /// Width and height of the toolbar as its layout leaves them; an empty toolbar is 40 by 40.
        /// </summary>
        private Vector2 Size => ((RectTransform)_toolbar.transform).sizeDelta;

        [Fact]
        public void NewToolbarIsAFaintRowWhoseClickFiresItsEventAndAction()
        {
            // Alpha is read through Color32, so it is a byte out of 255: 30 is a faint background,
            // not a float between 0 and 1.
            Assert.Equal(30, ((Color32)_toolbar.GetComponent<Image>().color).a);
            Assert.NotNull(_toolbar.GetComponent<HorizontalLayoutGroup>());
            Assert.Equal(new Vector2(40, 40), Size);
            var clicks = 0;
            string fired = null;
            _toolbar.OnClick.AddListener(() => clicks++);
            DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<ActionTriggerFiredEvent>().Subscribe(t => fired = t.Method);

            EventSystem.SimulateClick(_toolbar.gameObject);
            Assert.Equal(1, clicks);
            // With no action method set, a click raises OnClick but publishes no
            // ActionTriggerFiredEvent.
            Assert.Null(fired);
            _toolbar.ActionClick.Method = "OnToolbar";
            EventSystem.SimulateClick(_toolbar.gameObject);
            Assert.Equal(2, clicks);
            Assert.Equal("OnToolbar", fired);
        }

        [Fact]
        public void ButtonsAreLaidOutInTheDirectionAtTheirSize()
        {
            for (var i = 0; i < 3; i++) _toolbar.AddButton();
            Assert.Equal(3, _toolbar.Count);
            // The expected width counts a spacing of 1 and a 60-wide button for each button, plus
            // 15: 3 + 180 + 15 = 198. The height is one 30-high button plus 15, which is 45.
            Assert.Equal(new Vector2(3 * 1 + 3 * 60 + 15, 30 + 15), Size);
            var button = _toolbar.Items[0];
            Assert.Equal("按钮", button.transform.Find("TextControl").GetComponent<global::TextControl.TextControl>().Text);
            Assert.Same(button.transform.Find("Text").gameObject, button.TextControl.gameObject);

            _toolbar.Width = 80;
            // The toolbar's Width is pushed into every button's LayoutElement.minWidth.
            Assert.All(_toolbar.Items, b => Assert.Equal(80, b.GetComponent<LayoutElement>().minWidth));
            _toolbar.Direction = 1;
            _toolbar.Spacing = 2;
            // Direction 1 replaces the horizontal layout group with a vertical one instead of
            // keeping both.
            Assert.Null(_toolbar.GetComponent<HorizontalLayoutGroup>());
            Assert.Equal(2, _toolbar.GetComponent<VerticalLayoutGroup>().spacing);
            // Laid out vertically, the width is one 80-wide button plus 15, which is 95. The
            // height counts spacing 2 and height 30 for each button, plus 15: 6 + 90 + 15 = 111.
            Assert.Equal(new Vector2(80 + 15, 3 * 2 + 3 * 30 + 15), Size);

            _toolbar.RemoveButton(0);
            Assert.Equal(2, _toolbar.Count);
            // Two buttons are left after the removal, so index 2 is past the end.
            Assert.Throws<ArgumentOutOfRangeException>(() => _toolbar.RemoveButton(2));
            // 2 is not an accepted direction, and setting it throws instead of being ignored.
            Assert.Throws<ArgumentException>(() => _toolbar.Direction = 2);
        }

        [Fact]
        public void EditorPanelRowsEditTheToolbar()
        {
            var editor = DependencyInjection.Container.ResolveKeyed<IEditor>("ToolbarControlEditor");
            editor.Target = _toolbar;
            var panel = editor.CreateInspectorGui().transform;
            Assert.Equal("导航菜单", editor.BarTitle);

            // Each click on the operator button adds one button to the toolbar and one row to the
            // panel.
            panel.Find("ButtonOperator/Button").GetComponent<Button>().onClick.Invoke();
            panel.Find("ButtonOperator/Button").GetComponent<Button>().onClick.Invoke();
            // Only active children of the content count as rows; with two buttons they are named
            // "1" and "2".
            var rows = panel.Find("ButtonContainer/Scroll View/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.name));
            Assert.Equal("按钮", rows[0].Find("Title/Text").GetComponent<Text>().text);

            Assert.True(InputField.SimulateTyping(panel.Find("ButtonSpacing/Value").GetComponent<InputField>(), "4"));
            Assert.True(InputField.SimulateTyping(panel.Find("ButtonSize/WidthValue").GetComponent<InputField>(), "70"));
            // Setting the dropdown to 1 switches the toolbar to vertical, as Direction = 1 does.
            panel.Find("Direction/Value").GetComponent<Dropdown>().value = 1;
            Assert.True(InputField.SimulateTyping(panel.Find("Alpha/Horizontal/InputField").GetComponent<InputField>(), "0.5"));
            Assert.True(InputField.SimulateTyping(panel.Find("Action/Horizontal/InputField").GetComponent<InputField>(), "Go"));
            Assert.Equal(4, _toolbar.Spacing);
            Assert.Equal(70, _toolbar.Width);
            Assert.NotNull(_toolbar.GetComponent<VerticalLayoutGroup>());
            Assert.Equal(0.5f, _toolbar.GetComponent<Image>().color.a);
            Assert.Equal("Go", _toolbar.ActionClick.Method);

            // The title button of the first row removes that row's button, which leaves one.
            rows[0].Find("Title/Button").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, _toolbar.Count);
            Assert.Single(_toolbar.Items);
        }
    }
}
