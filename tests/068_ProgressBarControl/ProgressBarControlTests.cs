/*
 * Tests ProgressBarControl. Its progress event and label follow the value capped at MaxValue, its
 * slider handle is marked internal, some inspector properties are hidden after a frame, and its
 * skin sets the slider's background and fill identifiers from the pack. The constructor clears the
 * scene and rebuilds the container before each test.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.ProgressBarControlTests
{
    [Collection("Designer")]
    public class ProgressBarControlTests
    {
        public ProgressBarControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::ProgressBarControl.ProgressBarControl), typeof(global::UnitySlider.UnitySlider), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void ProgressBarReportsItsValueInItsEventAndLabel()
        {
            var control = (global::ProgressBarControl.ProgressBarControl)Control.Create("ProgressBarControl");
            var heard = new List<float>();
            control.OnProgressValueChanged.AddListener(heard.Add);
            // Setting MaxValue to 50 already raises the event with 50; then 20 is heard as 20, and
            // 80 is heard as 50, capped at the maximum.
            control.MaxValue = 50;
            control.Value = 20;
            control.Value = 80;

            Assert.Equal(new[] { 50f, 20f, 50f }, heard);
            // The label shows value over maximum as a percentage with two decimals: 50 / 50 gives
            // 100.00%.
            Assert.Equal("100.00%", control.Text.GetComponent<Text>().text);
            Assert.True(control.UnitySlider.Handle.IsInternalControl);
            // Hidden inspector properties on the text and slider are filled in only after a frame
            // has run.
            PlayerLoopRunner.RunFrame();
            Assert.Contains("text", control.Text.HiddenInspectorProperties);
            Assert.Contains("Value", control.UnitySlider.HiddenInspectorProperties);
        }

        [Fact]
        public void SkinPutsTrackAndFillFromThePack()
        {
            var control = (global::ProgressBarControl.ProgressBarControl)Control.Create("ProgressBarControl");
            var skin = new global::ProgressBarControl.ProgressBarControlSkin();
            skin.ApplyNewSkin(control.gameObject);
            // Each identifier is the pack's default identifier joined by a slash to the background
            // or fill name from the skin definition.
            Assert.Equal(skin.DefaultIdentifier + "/" + skin.ProgressSkinDefine.Background, control.UnitySlider.Background.ImageSource.Identifier);
            Assert.Equal(skin.DefaultIdentifier + "/" + skin.ProgressSkinDefine.Fill, control.UnitySlider.Fill.ImageSource.Identifier);
        }
    }
}
