/*
 * Applies a NumberInputSkinDefine to a number-input control's three children. It builds button
 * skin suites from the Add* and Dec* states and an input-field skin suite from the Input* states.
 * It registers them on PlusGo, MinusGo and InputGo through RegisterAsSkin. The child suites all
 * carry this suite's DefaultIdentifier.
 */
using MeldeLor.UI;
using MeldeLor.UI.NumberInput;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityInputField;

namespace NumberInputControl
{
    /// <summary>
    /// Keyed by the NumberInputControl type rather than by a string.
    /// </summary>
    [Autofac.Register(typeof(UICommon._3dpControl.SkinSuiteBase), typeof(NumberInputControl))]
    public class NumberInputSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "8f184e58-d021-4610-8fde-f047533b1a65";
        public NumberInputSkinDefine NumberInputSkinDefine { get; set; } = new NumberInputSkinDefine();

        protected override void OnApply(GameObject target)
        {
            // The target must carry a NumberInputControl whose NumberInput is set, since the child
            // GameObjects are reached through it.
            var control = target.GetComponent<NumberInputControl>();

            //应用到加按钮
            ButtonSkinDefine btnSkinDefine = new ButtonSkinDefine();
            // The child suite copies this suite's DefaultIdentifier.
            UnityButtonSkinSuite btnPlusSkinSuite = new UnityButtonSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                ButtonSkinDefine = btnSkinDefine
            };
            // The Add* states map one to one onto the plus button's Disable, Highlight, Pressed
            // and Normal states.
            btnSkinDefine.Disable = NumberInputSkinDefine.AddDisable;
            btnSkinDefine.Highlight = NumberInputSkinDefine.AddHighlight;
            btnSkinDefine.Pressed = NumberInputSkinDefine.AddPressed;
            btnSkinDefine.Normal = NumberInputSkinDefine.AddNormal;
            RegisterAsSkin(control.NumberInput.PlusGo, btnPlusSkinSuite);

            //应用到减按钮
            btnSkinDefine.Disable = NumberInputSkinDefine.DecDisable;
            btnSkinDefine.Highlight = NumberInputSkinDefine.DecHighlight;
            btnSkinDefine.Pressed = NumberInputSkinDefine.DecPressed;
            btnSkinDefine.Normal = NumberInputSkinDefine.DecNormal;
            RegisterAsSkin(control.NumberInput.MinusGo, btnPlusSkinSuite);

            //应用到输入框
            InputFieldSkinDefine inputSkinDefine = new InputFieldSkinDefine
            {
                Highlight = NumberInputSkinDefine.InputHighlight,
                Pressed = NumberInputSkinDefine.InputPressed,
                Disable = NumberInputSkinDefine.InputDisable,
                Normal = NumberInputSkinDefine.InputNormal
            };
            UnityInputFieldSkinSuite inputSkinSuite = new UnityInputFieldSkinSuite
            {
                DefaultIdentifier = DefaultIdentifier,
                InputFieldSkinDefine = inputSkinDefine
            };
            RegisterAsSkin(control.NumberInput.InputGo, inputSkinSuite);
        }
    }
}
