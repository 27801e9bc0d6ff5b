/*
 * Builds switch controls. Create makes a new game object through SwitchCreator and passes it to
 * Mount. Mount mounts the toggle control on the template, then adds the switch component and gives
 * it that toggle. The toggle factory is resolved by key from the dependency-injection container on
 * each Mount call.
 */
using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using UnityText;
using UnityToggle;

namespace SwitchControl
{
    #region RegisterAttribute
    /// <summary>
    /// 开关控件构建器
    /// </summary>
    [Register(typeof(IControlFactory), "SwitchControl")]
    #endregion
    public class SwitchControlFactory : IControlFactory
    {
        #region IControlFactory接口

        #region 控件创建
        public IControl Create()
        {
            SwitchCreator factory = new SwitchCreator();
            GameObject controlObject = factory.Create();
            return Mount(controlObject);
        }
        #endregion

        #region 控件挂载
        /// <summary>
        /// 控件挂载
        /// </summary>
        /// <param name="controlTemplate">控件模板，这个对象必须是从模板上实例化的。</param>
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }

            #region 构建并初始化控件
            IControlFactory toggleFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityToggle");
            // A null factory raises NotFoundComponentException here instead of failing at the cast
            // below.
            if (toggleFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            // The cast assumes the toggle factory's Mount returns a UnityToggle; any other control
            // type throws InvalidCastException.
            UnityToggle.UnityToggle toggle = (UnityToggle.UnityToggle)toggleFactory.Mount(controlTemplate);
            // Marks the toggle's label as internal to this composite control.
            toggle.Label.IsInternalControl = true;

            SwitchControl control = controlTemplate.AddComponentAndInitialize<SwitchControl>();
            control.UnityToggle = toggle;
            #endregion

            return control;
        }
        #endregion

        #endregion
    }
}
