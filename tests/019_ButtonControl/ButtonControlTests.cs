/*
 * Checks that a ButtonControl created by name through Control.Create comes with its text, icon and
 * image parts. It checks that style, colour and click settings reach those parts, and that the
 * skin suite registered for its type gives it its background. The constructor clears the scene and
 * rebuilds the dependency container before each test, so controls and registrations do not carry
 * over. The Designer collection keeps these tests from running at the same time as others that
 * share that container.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ColorBlock = MeldeLor.UI.ColorBlock;
using Xunit;

namespace Tests.ButtonControlTests
{
    [Collection("Designer")]
    public class ButtonControlTests
    {
        public ButtonControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::ButtonControl.ButtonControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void ButtonMountsItsPartsClicksAndShowsItsStyle()
        {
            var button = (global::ButtonControl.ButtonControl)Control.Create("ButtonControl");
            Assert.Equal("Text", button.TextControl.name);
            Assert.Equal("Icon", button.Icon.name);
            // The image part lives on the button's own GameObject, not on a child.
            Assert.Same(button.gameObject, button.ImageControl.gameObject);
            button.TextSelectableColor = new ColorBlock { NormalColor = Color.red };
            Assert.Equal(Color.red, button.transform.Find("Text").GetComponent<Text>().color);
            var clicks = 0;
            button.OnClick.AddListener(() => clicks++);
            // One simulated click must reach the OnClick listener exactly once.
            EventSystem.SimulateClick(button.gameObject);
            Assert.Equal(1, clicks);

            button.ButtonStyle = ButtonStyle.IconOnly;
            Assert.False(button.TextControl.gameObject.activeSelf);
            Assert.True(button.Icon.gameObject.activeSelf);
        }

        [Fact]
        public void SkinPutsNormalOnTheBackgroundImage()
        {
            var button = (global::ButtonControl.ButtonControl)Control.Create("ButtonControl");
            object suite;
            // The suite is resolved keyed by the button's runtime type; TryResolveKeyed returns
            // false when nothing is registered under that key.
            Assert.True(DependencyInjection.Container.TryResolveKeyed(button.GetType(), typeof(SkinSuiteBase), out suite));
            ((SkinSuiteBase)suite).ApplyNewSkin(button.gameObject);
            Assert.Equal("61e3ea8e-9a22-4e1e-bd18-de6761f6359d/按钮_面板_纯色_normal", button.ImageControl.ImageSource.Identifier);
        }
    }
}
