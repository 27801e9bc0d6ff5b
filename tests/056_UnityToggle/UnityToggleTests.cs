/*
 * Checks a UnityToggle created by name: its named child parts, the value changes it passes on, a
 * label property it hides, and how its skin names sprites. The constructor empties the scene and
 * builds the container with no extra registrations.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.UnityToggleTests
{
    [Collection("Designer")]
    public class UnityToggleTests
    {
        public UnityToggleTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::UnityToggle.UnityToggle);
            DependencyInjection.Build(null);
        }

        [Fact]
        public void ToggleMountsItsPartsAndPassesOnValueChanges()
        {
            var toggle = (global::UnityToggle.UnityToggle)Control.Create("UnityToggle");
            Assert.Equal(new[] { "Background", "Checkmark", "Label" }, new[]
            {
                toggle.BackgroundImageControl.gameObject.name, toggle.CheckmarkImageControl.gameObject.name, toggle.Label.gameObject.name
            });
            var values = new List<bool>();
            toggle.OnValueChanged.AddListener(values.Add);
            toggle.IsOn = false;
            EventSystem.SimulateClick(toggle.gameObject);
            // Both the IsOn setter and a simulated click reach listeners: false from the setter,
            // then true from the click.
            Assert.Equal(new[] { false, true }, values);
            PlayerLoopRunner.RunFrame();
            // Checked after a frame has run.
            Assert.Contains("color", toggle.Label.HiddenInspectorProperties);
        }

        [Fact]
        public void SkinGivesBackgroundAndCheckmarkTheirSpritesFromThePack()
        {
            var toggle = (global::UnityToggle.UnityToggle)Control.Create("UnityToggle");
            // Each identifier is DefaultIdentifier, a slash and the state's name, e.g. "pack" and
            // "bg" give "pack/bg"; Pressed goes to the selectable's pressed sprite.
            new global::UnityToggle.UnityToggleSkin { DefaultIdentifier = "pack", Background = "bg", Checkmark = "check", Pressed = "down" }
                .ApplyNewSkin(toggle.gameObject);
            Assert.Equal("pack/bg", toggle.BackgroundImageControl.ImageSource.Identifier);
            Assert.Equal("pack/check", toggle.CheckmarkImageControl.ImageSource.Identifier);
            Assert.Equal("pack/down", toggle.ControlSelectable.AssetSpriteBlock.AssetPressedSprite.Identifier);
        }
    }
}
