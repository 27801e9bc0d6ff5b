/*
 * Rebuilds the dependency container and clears the scene before each test, then creates the
 * SpinControl through Control.Create by name. The tests check that it mounts Image and Text
 * children whose visibility follows SpinStyle, ShowSpin and HideSpin, and that the skin suite
 * registered under the control's type gives the image its frame pack. The Designer collection
 * keeps these tests from running in parallel with the others in it.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI.Spin;
using NAssetsDatabase;
using UICommon._3dpControl;
using UnityEngine;
using Xunit;
using Spin = SpinControl.SpinControl;

namespace Tests.SpinControlTests
{
    [Collection("Designer")]
    public class SpinControlTests
    {
        public SpinControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(Spin), typeof(ImageControl.ImageControl), typeof(UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void MountedSpinnerShowsItsImageAloneOrWithTextAndHides()
        {
            var control = (Spin)Control.Create("SpinControl");
            Assert.Equal(new[] { "Image", "Text" }, new[] { control.Image.name, control.Text.name });

            // PureImage shows only the image. Switching to MixText while the spinner is shown
            // turns the text on too, and HideSpin turns both off.
            control.SpinStyle = SpinStyle.PureImage;
            control.ShowSpin();
            Assert.Equal(new[] { true, false }, new[] { control.Image.gameObject.activeSelf, control.Text.gameObject.activeSelf });
            control.SpinStyle = SpinStyle.MixText;
            Assert.True(control.Text.gameObject.activeSelf);
            control.HideSpin();
            Assert.Equal(new[] { false, false }, new[] { control.Image.gameObject.activeSelf, control.Text.gameObject.activeSelf });
        }

        [Fact]
        public void DefaultSkinGivesTheImageItsFramePack()
        {
            var control = (Spin)Control.Create("SpinControl");
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(Spin)).ApplyNewSkin(control.gameObject);
            Assert.Equal("afb14438-3f54-4fd5-8756-c0a439a0bfe8", control.Image.SquenceSprites.PackIdentifier);
            Assert.Equal(Category.UISoutce, control.Image.SquenceSprites.Category);
        }
    }
}
