/*
 * Tests the drop-down control. Create mounts one, fills its display and input option lists with
 * the same strings, runs a frame and refreshes its data. Choose opens the list with a click and
 * then clicks an item by its generated name. The runtime is kept in a field so that one test can
 * switch it between inspector and run modes. Other tests cover the style that shows an input
 * field, an image pack loaded through a local server and kept across a serialise round trip, and
 * the sprite names set by the default skin.
 */
using System.Collections.Generic;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using Tests.ImageControlTests;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using DropDown = DropDownControl.DropDownControl;

namespace Tests.DropDownControlTests
{
    [Collection("Designer")]
    public class DropDownControlTests
    {
        private readonly ShellRuntime _runtime = new ShellRuntime();

        public DropDownControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(DropDown), typeof(UnityInputField.UnityInputField), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            DependencyInjection.Build(b => b.RegisterInstance(_runtime).As<IRuntime>());
        }

        private static DropDown Create(params string[] options)
        {
            var control = (DropDown)Control.Create("DropDownControl");
            control.DropDownStringList = new List<string>(options);
            control.DropDownInputStringList = new List<string>(options);
            PlayerLoopRunner.RunFrame();
            control.RefeshData();
            return control;
        }

        private static void Choose(DropDown control, int index, string text)
        {
            EventSystem.SimulateClick(control.gameObject);
            // Items are named "Item i: text" with a zero-based index, so Pear, the second option,
            // is Item 1.
            EventSystem.SimulateClick(control.transform.Find("Dropdown List/Viewport/Content/Item " + index + ": " + text).gameObject);
        }

        [Fact]
        public void MountedDropDownHasItsPartsAndAChoiceRaisesOnValueChanged()
        {
            var control = Create("Apple", "Pear", "Plum");
            Assert.Equal(new[] { "Arrow", "InputField", "ItemTemplate" },
                new[] { control.ArrowImageControl.name, control.InputFiled.name, control.ToggleComponent.name });
            Assert.True(control.InputFiled.IsInternalControl);
            var chosen = new List<int>();
            control.OnValueChanged.AddListener(chosen.Add);

            Choose(control, 1, "Pear");
            // Choosing reports the new index once, and the label then shows the chosen text.
            Assert.Equal(new[] { 1 }, chosen);
            Assert.Equal(1, control.GetCurrentDropdownIndex());
            Assert.Equal("Pear", control.transform.Find("Label").GetComponent<Text>().text);
        }

        [Fact]
        public void OnlyTheOtherModeShowsTheInputFieldWhichTakesTheChoice()
        {
            var control = Create("Apple", "Pear");
            var input = control.transform.Find("InputField").gameObject;
            // In the starting style the input field is hidden.
            Assert.False(input.activeSelf);

            control.CurStyle = DropDownStyle.OtherMode;
            // Only OtherMode shows the input field and makes it a non-internal control.
            Assert.True(input.activeSelf);
            Assert.False(control.InputFiled.IsInternalControl);
            Choose(control, 1, "Pear");
            // The chosen option's text is copied into the input field.
            Assert.Equal("Pear", input.GetComponent<InputField>().text);

            control.CurStyle = DropDownStyle.ImageMode;
            // Switching to ImageMode hides the field again and marks it internal.
            Assert.False(input.activeSelf);
            Assert.True(control.InputFiled.IsInternalControl);
        }

        [Fact]
        public void TheRunModeHidesTheListTemplateAndClosesTheOpenListAndTheEditModeLeavesThem()
        {
            var control = Create("Apple");
            var template = control.transform.Find("Template").gameObject;
            PlayerLoopRunner.RunFrame();
            // After a frame the template is hidden.
            Assert.False(template.activeSelf);

            // The test forces the template visible and opens the list.
            template.SetActive(true);
            EventSystem.SimulateClick(control.gameObject);
            _runtime.Mode = RuntimeMode.Inspector;
            PlayerLoopRunner.RunFrame();
            // Inspector mode leaves the template, the open list and its blocker in place.
            Assert.True(template.activeSelf);
            Assert.NotNull(control.transform.Find("Dropdown List"));
            Assert.NotNull(GameObject.Find("Blocker"));
            _runtime.Mode = RuntimeMode.Runtime;
            PlayerLoopRunner.RunFrame();
            // Run mode hides the template and removes both the open list and the blocker.
            Assert.False(template.activeSelf);
            Assert.Null(control.transform.Find("Dropdown List"));
            Assert.Null(GameObject.Find("Blocker"));
        }

        // A pack of pictures becomes the image-mode options, and a saved drop-down loads back with them.
        [Fact]
        public void APackOfImagesBecomesTheImageOptionsAndLoadsBack()
        {
            // The server serves the photo pack for the image options and is disposed when the test
            // ends.
            using (var server = new LocalServerProcess())
            {
                Tests.BannerControlTests.BannerControlTests.ServePhotoPack(server);
                var parts = new[] { typeof(UIEditor.SerializeCenter), typeof(JsonMap.DropDownControlMap) };
                DependencyInjection.Build(b => b.RegisterInstance(_runtime).As<IRuntime>());
                var control = Create("Apple");
                control.DropDownListSprites = new NAssetsDatabase.AssetGroupSprite { PackIdentifier = "photo-pack" };
                // The sprites arrive over later frames, so the wait runs frames until all three
                // are present.
                Assert.True(ObservableWait.Frames(() => control.DropDownSpritesList.Count == 3));

                var center = DependencyInjection.Container.Resolve<UIEditor.ISerializeCenter>();
                // The control is serialised and deserialised with a null parent. The loaded copy
                // must fetch the same three sprites from the pack.
                var loaded = (DropDown)center.DeserializeControl(center.SerializeControl(control), null);
                Assert.True(ObservableWait.Frames(() => loaded.DropDownSpritesList != null && loaded.DropDownSpritesList.Count == 3));
            }
        }

        [Fact]
        public void DefaultSkinNamesTheBackgroundArrowAndStateSpritesOfItsPack()
        {
            var control = (DropDown)Control.Create("DropDownControl");
            // The skin suite is resolved by the control's type and applied to its game object.
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(DropDown)).ApplyNewSkin(control.gameObject);
            var define = new DropDownSkinDefine();
            const string pack = "2ca618e2-c055-49a5-8721-3d94618685bb";
            // Each identifier is the pack id, a slash, and the name the skin define gives that
            // part.
            Assert.Equal(pack + "/" + define.Background, control.TempScrollviewControl.ImageSource.Identifier);
            Assert.Equal(pack + "/" + define.DownLevelArrowNormal, control.ArrowImageControl.ImageSource.Identifier);
            Assert.Equal(pack + "/" + define.PanelBlockPressed, control.ControlSelectable.AssetSpriteBlock.AssetPressedSprite.Identifier);
        }
    }
}
