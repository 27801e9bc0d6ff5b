/*
 * Checks that a radio control made by the control factory comes with its parts wired and starts
 * unchecked, and that the radio skin suite gives each state its sprite from one asset pack. The
 * constructor empties the scene and rebuilds the container before each test, so every test gets a
 * fresh scene and fresh registrations.
 */
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using RadioControl;
using UnityEngine;
using Xunit;

namespace Tests.RadioControlTests
{
    [Collection("Designer")]
    public class RadioControlTests
    {
        public RadioControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::RadioControl.RadioControl);
            // The only extra registration is a ShellRuntime from the image control tests, served
            // as IRuntime to controls created afterwards.
            DependencyInjection.Build(b => b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>());
        }

        [Fact]
        public void RadioMountsItsPartsAndStartsUncheckedShowingOnlyItsBox()
        {
            // Creating from the type held by the keyed "RadioControlInfo" entry also covers that
            // registration; the skin test creates by name instead.
            var info = DependencyInjection.Container.ResolveKeyed<IControlInfo>("RadioControlInfo");
            var radio = (global::RadioControl.RadioControl)Control.Create(info.Type);
            Assert.Same(radio.transform.Find("Image").GetComponent<global::ImageControl.ImageControl>(), radio.Image);
            Assert.Same(radio.GetComponent<global::UnityToggle.UnityToggle>(), radio.UnityToggle);
            Assert.Same(radio.transform.Find("Background/CheckmarkGary").GetComponent<global::UnityImage.UnityImage>(), radio.ImageCheckmarkGray);
            // A new radio is unchecked, and both the toggle's label and the radio's image are
            // inactive, so only the box is visible.
            Assert.Equal(CustomToggle.Style.Unchecked, radio.Style);
            Assert.False(radio.UnityToggle.IsOn);
            Assert.False(radio.UnityToggle.Label.gameObject.activeSelf);
            Assert.False(radio.Image.gameObject.activeSelf);
        }

        [Fact]
        public void SkinGivesEachStateItsSpriteFromThePack()
        {
            var radio = (global::RadioControl.RadioControl)Control.Create("RadioControl");
            new RadioSkinSuite().ApplyNewSkin(radio.gameObject);
            // Every identifier is this pack prefix, slash included, followed by the sprite name.
            const string pack = "9c88bccf-7c0d-42e6-ab28-fdb57ea864a7/";
            System.Func<string, string> image = path => radio.transform.Find(path).GetComponent<global::UnityImage.UnityImage>().ImageSource.Identifier;
            Assert.Equal(pack + "单选框_面板_normal", image("Background"));
            Assert.Equal(pack + "单选框_底板_selected", image("Background/Checkmark"));
            Assert.Equal(pack + "单选框_底板_disabled_2", image("Background/CheckmarkGary"));
            // The highlighted and disabled sprites sit on the selectable's sprite block, not on
            // any image.
            var block = radio.UnityToggle.ControlSelectable.AssetSpriteBlock;
            Assert.Equal(pack + "单选框_面板_highlighted", block.AssetHighlightSprite.Identifier);
            Assert.Equal(pack + "单选框_面板_disabled", block.AssetDisableSprite.Identifier);
        }
    }
}
