/*
 * Tests that a NullStatusControl made by Control.Create mounts its icon, button and text children,
 * passes one button click on through ButtonClickEvent, lays out its visible elements for each
 * style, and takes its icon sprite identifier from its skin pack. The constructor clears the scene
 * and rebuilds the container before every test, so each test works on a fresh control and nothing
 * carries over between them.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.NullStatusControlTests
{
    [Collection("Designer")]
    public class NullStatusControlTests
    {
        public NullStatusControlTests()
        {
            // Clearing first means each test starts with no objects left over from an earlier test
            // in the Designer collection.
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::NullStatusControl.NullStatusControl), typeof(global::ImageControl.ImageControl), typeof(global::UnityButton.UnityButton), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void NullStatusMountsItsPartsAndPassesOnTheButtonsClick()
        {
            var control = (global::NullStatusControl.NullStatusControl)Control.Create("NullStatusControl");
            // The background is the control's own game object, not a separate child.
            Assert.Same(control.gameObject, control.Background.gameObject);
            Assert.Equal(new[] { "Icon", "Button", "Text" }, new[] { control.Icon.name, control.Button.name, control.Text.name });
            int clicks = 0;
            control.ButtonClickEvent.AddListener(() => clicks++);
            // One simulated click on the button must raise the control's event exactly once; a
            // count of 2 would mean the click was passed on twice.
            EventSystem.SimulateClick(control.Button.gameObject);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void StyleShowsItsElementsStackedInTheMiddle()
        {
            var control = (global::NullStatusControl.NullStatusControl)Control.Create("NullStatusControl");
            // Setting the style on its own must already hide the icon and place the text and
            // button.
            control.Style = NullStatus.NullStatusStyle.TextAndButton;
            Assert.False(control.Icon.gameObject.activeSelf);
            Assert.True(control.Button.gameObject.activeSelf);
            // Text 30 high, 10 apart, button 30 high: centres at +20 and -20.
            Assert.Equal(new[] { 20f, -20f }, new[] { ((RectTransform)control.Text.transform).anchoredPosition.y, ((RectTransform)control.Button.transform).anchoredPosition.y });

            // The text is moved by hand after the style change, so the next call must put it back.
            // With the icon at +20, the text lands at -37 rather than the 50 it was moved to.
            control.Style = NullStatus.NullStatusStyle.IconAndText;
            ((RectTransform)control.Text.transform).anchoredPosition = new Vector2(50, 50);
            control.SetStyleDefaultPosition();
            Assert.False(control.Button.gameObject.activeSelf);
            Assert.Equal(new[] { 20f, -37f }, new[] { ((RectTransform)control.Icon.transform).anchoredPosition.y, ((RectTransform)control.Text.transform).anchoredPosition.y });
        }

        [Fact]
        public void SkinGivesTheIconItsSpriteFromThePack()
        {
            var control = (global::NullStatusControl.NullStatusControl)Control.Create("NullStatusControl");
            var skin = new global::NullStatusControl.NullStatusSkinSuite();
            skin.ApplyNewSkin(control.gameObject);
            // The expected identifier is the pack's default identifier and the skin definition's
            // icon name, joined by a slash.
            Assert.Equal(skin.DefaultIdentifier + "/" + skin.SkinDefine.Icon, control.Icon.ImageSource.Identifier);
        }
    }
}
