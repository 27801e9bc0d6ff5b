/*
 * Rebuilds the dependency container and clears the scene before each test, then creates the
 * SwitchControl through Control.Create by name. The tests check that it is a UnityToggle on its
 * own GameObject that flips on every click, with an internal label and TextSelectableColor hidden
 * from the inspector. They also check that its skin puts the unselected track image on the
 * toggle's background and the selected one on its checkmark.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.SwitchControlTests
{
    [Collection("Designer")]
    public class SwitchControlTests
    {
        public SwitchControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::SwitchControl.SwitchControl), typeof(global::UnityToggle.UnityToggle), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void SwitchIsAToggleOnTheSwitchTemplateThatFlipsOnClick()
        {
            var control = (global::SwitchControl.SwitchControl)Control.Create("SwitchControl");
            var values = new List<bool>();
            control.UnityToggle.OnValueChanged.AddListener(values.Add);
            // Two clicks on a switch that starts off raise true and then false. The
            // hidden-property list is read only after one frame has run.
            EventSystem.SimulateClick(control.gameObject);
            EventSystem.SimulateClick(control.gameObject);

            Assert.Equal(new[] { true, false }, values);
            Assert.Same(control.gameObject, control.UnityToggle.gameObject);
            Assert.True(control.UnityToggle.Label.IsInternalControl);
            PlayerLoopRunner.RunFrame();
            Assert.Contains("TextSelectableColor", control.UnityToggle.HiddenInspectorProperties);
        }

        [Fact]
        public void SkinPutsTheOffTrackOnTheBackgroundAndTheOnTrackOnTheCheckmark()
        {
            var control = (global::SwitchControl.SwitchControl)Control.Create("SwitchControl");
            var skin = new global::SwitchControl.SwitchControlSkin();
            skin.ApplyNewSkin(control.gameObject);

            // Each identifier is the skin's default identifier, a slash, and the matching
            // SwitchSkinDefine name.
            Assert.Equal(skin.DefaultIdentifier + "/" + SwitchSkinDefine.UnSelected, control.UnityToggle.BackgroundImageControl.ImageSource.Identifier);
            Assert.Equal(skin.DefaultIdentifier + "/" + SwitchSkinDefine.Selected, control.UnityToggle.CheckmarkImageControl.ImageSource.Identifier);
        }
    }
}
