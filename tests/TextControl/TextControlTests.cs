/*
 * Exercises the text control along three paths: the inspector panel editing its text child's
 * string and colour, a colour transition on a button repainting every text control beneath it as
 * the button's state changes, and the container's default skin naming its image. Each test starts
 * from a cleared scene and a newly built container, so controls made by one test never reach the
 * next. The shared "Designer" collection stops xunit from running these tests in parallel with
 * others that use the same scene and static container.
 */
using System.Linq;
using Autofac;
using Common._3dpControl;
using Tests.InspectorTests;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.TextControlTests
{
    [Collection("Designer")]
    public class TextControlTests
    {
        /// <summary>
        /// xunit creates a new instance for every test, so this runs before each one. The scene is
        /// cleared before the container is rebuilt.
        /// </summary>
        public TextControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::TextControl.TextControl), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void InspectorRowsEditTheTextOnItsBackground()
        {
            var control = (global::TextControl.TextControl)Control.Create("TextControl");
            var text = control.transform.Find("Text").GetComponent<Text>();
            Assert.NotNull(control.GetComponent<Image>());
            var panel = new InspectorPanel();
            panel.Show(control);

            Assert.Contains("文本", panel.Labels);
            // Several transforms may be named Text, so requiring a parent named Horizontal picks
            // out the inspector row instead of the control's own text child.
            var row = panel.Root.GetComponentsInChildren<Transform>().First(t => t.name == "Text" && t.parent.name == "Horizontal");
            // The edit goes through the row's input field. The assertions below then check that it
            // reached the control's Text child and not only the field.
            Assert.True(InputField.SimulateTyping(row.GetComponentInChildren<InputField>(), "Ctrl+S"));
            // The string is RGBA hex, so FF0000FF is opaque red and must compare equal to
            // Color.red.
            panel.Type("Color", "#FF0000FF");
            Assert.Equal("Ctrl+S", text.text);
            Assert.Equal(Color.red, text.color);
        }

        [Fact]
        public void TransitionColorPaintsTheTextsBelowItsButtonByState()
        {
            var button = new GameObject("Button");
            button.AddComponent<Image>();
            var uguiButton = button.AddComponent<Button>();
            var texts = new[] { Control.Create("TextControl"), Control.Create("TextControl") }.Cast<global::TextControl.TextControl>().ToArray();
            // Nesting the second text under the first checks that the transition reaches texts at
            // any depth below the button, not only its direct children.
            texts[1].transform.SetParent(texts[0].transform, false);
            texts[0].transform.SetParent(button.transform, false);
            var transition = button.AddComponent<global::TextControl.TextControlTransitionColor>();
            transition.ColorBlock = new global::MeldeLor.UI.ColorBlock { NormalColor = Color.white, HightLightColor = Color.yellow, PressColor = Color.red, DisableColor = Color.gray };
            // One frame lets the transition read its colour block and paint the normal state
            // before anything is asserted.
            PlayerLoopRunner.RunFrame();
            Assert.Equal(Color.white, transition.NormalColor);
            Assert.All(texts, t => Assert.Equal(Color.white, t.Color));

            // Null event data is enough because only the state change matters. After each call,
            // both texts must show that state's colour.
            transition.OnPointerEnter(null);
            Assert.All(texts, t => Assert.Equal(Color.yellow, t.Color));
            transition.OnPointerDown(null);
            Assert.All(texts, t => Assert.Equal(Color.red, t.Color));
            // The disabled state is only picked up on the next frame, after which the disabled
            // colour replaces the pressed one.
            uguiButton.interactable = false;
            PlayerLoopRunner.RunFrame();
            Assert.All(texts, t => Assert.Equal(Color.gray, t.Color));
        }

        [Fact]
        public void DefaultSkinNamesTheBackgroundOfItsPack()
        {
            var control = (global::TextControl.TextControl)Control.Create("TextControl");
            object suite;
            // The default suite is keyed by the control's concrete type. TryResolveKeyed returns
            // false instead of throwing when no suite is registered.
            Assert.True(DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite));
            ((SkinSuiteBase)suite).ApplyNewSkin(control.gameObject);
            // The expected identifier is the suite's pack identifier, a slash, then the image name
            // for the normal state.
            Assert.Equal("3c1f6a52-7d0e-4b8a-9f27-5e6d1b0c4a93/文本_背景_normal", control.Image.ImageSource.Identifier);
        }
    }
}
