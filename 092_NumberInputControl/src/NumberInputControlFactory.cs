/*
 * Produces number-input controls, either from a freshly built prefab (Create) or on an existing
 * GameObject (Mount). Mount adds NumberInputControl, then resolves keyed factories for
 * "UnityButton" and "UnityInputField" from the container. It mounts them on the NumberInput's
 * PlusGo, MinusGo and InputGo, and stores the results on the control.
 */
using System;
using UICommon._3dpControl;
using UnityEngine;
using UnityInputField;
using Common._3dpControl;
using Autofac;
using DependencyInjection = Autofac.DependencyInjection;
using UnityButton;
using Tomato.Exceptions;
using MeldeLor.UI.NumberInput;
using MeldeLor.UI;


namespace NumberInputControl
{
    /// <summary>
    /// 数值输入控件工厂
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), "NumberInputControl")]
    public class NumberInputControlFactory :IControlFactory
    {
        public IControl Create()
        {
            // Create only builds the GameObject and leaves all component wiring to Mount.
            NumberInputCreator creator = new NumberInputCreator();
            GameObject prefab = creator.Create();
            return Mount(prefab);
        }

        public IControl Mount(GameObject root)
        {
            // Null is rejected before any component is added.
            if (root == null)
                throw new ArgumentNullException("root");
            // control.NumberInput is read right after this, so its initialisation must already
            // have set NumberInput.
            var control = root.AddComponentAndInitialize<NumberInputControl>();

            #region 挂载按钮
            var btnFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityButton");
            // A null factory becomes NotFoundComponentException naming the missing factory.
            if (btnFactory == null)
                throw new NotFoundComponentException("btnFactory");
            // The mounted control is cast, so the "UnityButton" factory must return a UnityButton
            // or the cast throws.
            control.BtnPlus = (UnityButton.UnityButton)btnFactory.Mount(control.NumberInput.PlusGo);
            control.BtnMinus = (UnityButton.UnityButton)btnFactory.Mount(control.NumberInput.MinusGo);
            #endregion

            #region 挂载输入框
            var inputFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityInputField");
            if (inputFactory == null)
                throw new NotFoundComponentException("inputFactory");
            control.Input = (UnityInputField.UnityInputField)inputFactory.Mount(control.NumberInput.InputGo);
            #endregion

            return control;
        }
    }
}
