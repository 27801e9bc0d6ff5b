/*
 * Tests the NumberInputControl designer part. Created by name through Control.Create, it mounts
 * Plus, Minus and Input children and steps its value on clicks. It clamps stepped and typed values
 * to its range, rounds unless ValueType is Decimal, greys out when not interactable, and takes
 * per-part sprites from its skin suite. Each test clears the scene and rebuilds the DI container
 * before creating a control.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI.NumberInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.NumberInputControlTests
{
    /// <summary>
    /// Tests in the Designer collection run one after another, so scene clearing and container
    /// building do not overlap.
    /// </summary>
    [Collection("Designer")]
    public class NumberInputControlTests
    {
        public NumberInputControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::NumberInputControl.NumberInputControl), typeof(global::UnityButton.UnityButton), typeof(global::UnityInputField.UnityInputField), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        /// <summary>
        /// Reads the visible InputField text rather than CurrentValue, so formatting is checked as
        /// well.
        /// </summary>
        private static string Shown(global::NumberInputControl.NumberInputControl control)
        {
            return control.Input.GetComponent<InputField>().text;
        }

        [Fact]
        public void NumberInputMountsButtonsAndInputAndStepsOnClick()
        {
            var control = (global::NumberInputControl.NumberInputControl)Control.Create("NumberInputControl");
            Assert.Equal(new[] { "Plus", "Minus", "Input" }, new[] { control.BtnPlus.name, control.BtnMinus.name, control.Input.name });
            // Plus, Plus, Minus from the default value must show 1.
            EventSystem.SimulateClick(control.BtnPlus.gameObject);
            EventSystem.SimulateClick(control.BtnPlus.gameObject);
            EventSystem.SimulateClick(control.BtnMinus.gameObject);
            Assert.Equal("1", Shown(control));
            PlayerLoopRunner.RunFrame();
            // After one frame, Content must be among the Input's hidden inspector properties.
            Assert.Contains("Content", control.Input.HiddenInspectorProperties);
        }

        [Fact]
        public void ValueStaysInRangeWhetherSteppedOrTyped()
        {
            var control = (global::NumberInputControl.NumberInputControl)Control.Create("NumberInputControl");
            control.MaxValue = 5;
            control.StepValue = 2;
            control.CurrentValue = 2;
            // From 2 with step 2: the first click gives 4, and the second gives 6, clamped to
            // MaxValue 5.
            EventSystem.SimulateClick(control.BtnPlus.gameObject);
            EventSystem.SimulateClick(control.BtnPlus.gameObject);
            Assert.Equal("5", Shown(control));

            // Typing -3 lands on 0, which shows the lower bound in effect here. An empty entry
            // also shows 0.
            InputField.SimulateTyping(control.Input.GetComponent<InputField>(), "-3");
            Assert.Equal(0f, control.CurrentValue);
            InputField.SimulateTyping(control.Input.GetComponent<InputField>(), "");
            Assert.Equal("0", Shown(control));

            // Integers round; decimals keep their fraction.
            control.CurrentValue = 2.6f;
            Assert.Equal(3f, control.CurrentValue);
            control.ValueType = ValueType.Decimal;
            control.CurrentValue = 2.6f;
            Assert.Equal("2.6", Shown(control));
            // Lowering MaxValue below the current 2.6 pulls the value down to 1 at once.
            control.MaxValue = 1;
            Assert.Equal(1f, control.CurrentValue);
        }

        [Fact]
        public void NotInteractableDisablesThePartsAndGreysTheText()
        {
            var control = (global::NumberInputControl.NumberInputControl)Control.Create("NumberInputControl");
            control.CurrentValue = 50;
            // Turning Interactable off must disable both buttons and the input and give the text
            // InputTextColorBlock.DisableColor.
            control.Interactable = false;
            Assert.False(control.BtnPlus.GetComponent<Button>().interactable || control.BtnMinus.GetComponent<Button>().interactable || control.Input.GetComponent<InputField>().interactable);
            Assert.Equal(control.InputTextColorBlock.DisableColor, control.Input.Text.color);
        }

        [Fact]
        public void SkinGivesPlusMinusAndInputTheirOwnSprites()
        {
            var control = (global::NumberInputControl.NumberInputControl)Control.Create("NumberInputControl");
            var skin = new global::NumberInputControl.NumberInputSkinSuite();
            // After the suite is applied to the control's GameObject, Plus, Minus and Input must
            // carry AddNormal, DecNormal and InputNormal respectively.
            skin.ApplyNewSkin(control.gameObject);
            var define = skin.NumberInputSkinDefine;
            Assert.Equal(new[] { define.AddNormal, define.DecNormal, define.InputNormal }, new[]
            {
                control.BtnPlus.ImageControl.ImageSource.Asset, control.BtnMinus.ImageControl.ImageSource.Asset, control.Input.Image.ImageSource.Asset
            });
        }
    }
}
