/*
 * Checks the slider control. It is created by name through Control.Create once the dependency
 * container is built, and it mounts over one engine frame. The tests then check its child parts,
 * its click event, value rounding and clamping, and the asset identifiers its default skin
 * assigns. The Designer collection keeps these tests from running in parallel with other tests in
 * that collection.
 */
using System.Collections.Generic;
using System.Reflection;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Slider = SliderControl.SliderControl;

namespace Tests.SliderControlTests
{
    [Collection("Designer")]
    public class SliderControlTests
    {
        public SliderControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(Slider), typeof(UnityInputField.UnityInputField), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            // Builds the container that Control.Create and the keyed skin lookup below resolve
            // from.
            DependencyInjection.Build(null);
        }

        private static Slider Create()
        {
            var control = (Slider)Control.Create("SliderControl");
            // One engine frame lets the new control mount before its parts are looked up.
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void MountedSliderHasItsPartsAndAClickRaisesOnValueChanged()
        {
            var control = Create();
            Assert.NotNull(control.transform.Find("Handle Slide Area/Handle").GetComponent<UnityImage.UnityImage>());
            Assert.NotNull(control.transform.Find("InputField").GetComponent<UnityInputField.UnityInputField>());
            var label = control.transform.Find("Label").GetComponent<UnityText.UnityText>();
            Assert.Contains("text", label.HiddenInspectorProperties);
            var values = new List<float>();
            control.OnValueChanged.AddListener(values.Add);

            // A single simulated click raises OnValueChanged once, with the value 0.5.
            EventSystem.SimulateClick(control.gameObject);
            Assert.Equal(new[] { 0.5f }, values);
        }

        [Fact]
        public void ValuesAreRoundedForWholeNumbersThenKeptInTheRange()
        {
            var control = Create();
            control.MaxValue = 10;
            control.WholeNumbers = true;
            // With whole numbers on, 3.4 rounds to 3, while 10.6 rounds to 11 and is then clamped
            // to the maximum of 10.
            control.Value = 3.4f;
            Assert.Equal(3f, control.Value);
            control.Value = 10.6f;
            Assert.Equal(10f, control.Value);
            // A minimum above the maximum of 10 is not taken, and MinValue keeps 0.
            control.MinValue = 20;
            Assert.Equal(0f, control.MinValue);
        }

        [Fact]
        public void DefaultSkinNamesEachPartsStateSpritesAndTheNodeIconsOfItsPack()
        {
            var control = (Slider)Control.Create("SliderControl");
            // The skin is resolved by the slider's type and applied to the control's object
            // without running a mounting frame first.
            DependencyInjection.Container.ResolveKeyed<SkinSuiteBase>(typeof(Slider)).ApplyNewSkin(control.gameObject);
            var define = new SliderSkinDefine();
            const string pack = "2ebe90e2-436f-4a2e-954e-d616d9aace71/";
            // the handle's UnityImageExtend (internal to the part): its own ImageSource and state sprite block
            var handle = control.transform.Find("Handle Slide Area/Handle").GetComponent<UnityImage.UnityImage>();
            // DeclaredOnly picks the ImageSource declared on the handle's own type, not a property
            // of the same name from a base type.
            var source = (AssetSprite)handle.GetType().GetProperty("ImageSource", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(handle, null);
            var block = (AssetSpriteBlock)handle.GetType().GetField("AssetSpriteBlock").GetValue(handle);
            // Each identifier is the pack prefix followed by the name the skin define gives for
            // that part and state.
            Assert.Equal(pack + define.HandleNormal, source.Identifier);
            Assert.Equal(pack + define.HandlePressed, block.AssetPressedSprite.Identifier);
            Assert.Equal(pack + define.NodeStyleRectangleNormal, control.NodeIconAsset.RectangleNormal.Identifier);
        }
    }
}
