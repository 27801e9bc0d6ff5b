/*
 * Tests for the volume control part built through the designer's container. The constructor loads
 * the part and the parts it mounts, then builds the container. The first test checks that the
 * control mounts an icon toggle and a slider, clamps its values, mutes and restores through the
 * icon, and hides inspector properties after a frame. The second test checks that the skin's
 * sprites land on the slider's track, fill and handle, on the icon's mute and play images, and on
 * the disabled handle.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.VolumeControlTests
{
    [Collection("Designer")]
    public class VolumeControlTests
    {
        public VolumeControlTests()
        {
            // Each test starts from an empty scene because both tests create controls by name.
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::VolumeControl.VolumeControl), typeof(global::UnitySlider.UnitySlider), typeof(global::UnityToggle.UnityToggle), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            // Must follow the type references above, since the container is built from loaded
            // assemblies.
            DependencyInjection.Build(null);
        }

        [Fact]
        public void VolumeMountsToggleAndSliderAndKeepsItsValueInTheRange()
        {
            var control = (global::VolumeControl.VolumeControl)Control.Create("VolumeControl");
            Assert.Equal(new[] { "Icon", "Progressbar" }, new[] { control.Icon.name, control.UnitySlider.name });
            Assert.True(control.Icon.Label.IsInternalControl);

            control.MaxValue = 10;
            control.Value = 25;
            // Value 25 exceeds MaxValue 10, so both the control and its slider hold 10.
            Assert.Equal(new[] { 10f, 10f }, new[] { control.Value, control.UnitySlider.Value });

            // The icon mutes and brings the volume back.
            EventSystem.SimulateClick(control.Icon.gameObject);
            Assert.Equal(0f, control.Value);
            // The second click brings back the value from before muting, 10, not the maximum by
            // chance; both happen to be 10 here.
            EventSystem.SimulateClick(control.Icon.gameObject);
            Assert.Equal(10f, control.Value);
            // A minimum above the maximum (20 > 10) is capped at the maximum.
            control.MinValue = 20;
            Assert.Equal(10f, control.MinValue);

#pragma warning disable 618
            // Warning 618 is the obsolete-member warning; the setter is expected to leave the
            // control interactable.
            control.IsInteractable = false;
            Assert.True(control.IsInteractable);
#pragma warning restore 618
            // Hidden inspector properties are expected only after a frame has run.
            PlayerLoopRunner.RunFrame();
            Assert.Contains("Value", control.UnitySlider.HiddenInspectorProperties);
            Assert.Contains("ControlSelectable/Interactable", control.Icon.HiddenInspectorProperties);
        }

        [Fact]
        public void SkinDressesTrackFillHandleAndTheMuteAndPlayIcons()
        {
            var control = (global::VolumeControl.VolumeControl)Control.Create("VolumeControl");
            var skin = new global::VolumeControl.VolumeControlSkin();
            // The skin is applied to the control's GameObject, not the control itself.
            skin.ApplyNewSkin(control.gameObject);

            var define = skin.VolumeSkinDefine;
            var slider = control.UnitySlider;
            // Each skin define sprite is compared with the image or sprite block it should dress,
            // position by position.
            Assert.Equal(new[] { define.BackgroundNormal, define.FillNormal, define.HandleNormal, define.MuteNormal, define.PlayNormal, define.HandleDisabled }, new[]
            {
                slider.Background.ImageSource.Asset, slider.Fill.ImageSource.Asset, slider.Handle.ImageSource.Asset,
                control.Icon.BackgroundImageControl.ImageSource.Asset, control.Icon.CheckmarkImageControl.ImageSource.Asset,
                slider.ControlSelectable.AssetSpriteBlock.AssetDisableSprite.Asset
            });
        }
    }
}
