/*
 * Builds the dropdown control on a GameObject tree. Create takes a fresh tree from DropdownCreator
 * and passes it to Mount, which finds the named child objects, adds DropDownControl to the root,
 * and mounts each part through a factory looked up by key in the DependencyInjection container.
 * Mount then stores the part controls in the public fields of DropDownControl and marks every
 * control under the input field as internal. Each mount helper throws NotFoundComponentException
 * when its factory resolves to null.
 */
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UnityEngine;
using UnityImage;

namespace DropDownControl
{
    /// <summary>
    /// Registered under the same "DropDownControl" key as DropDownControl and
    /// DropDownInfo.ControlType.
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), "DropDownControl")]
    public class DropDownFactory : IControlFactory, IDynamicControlSetter
    {
        #region Method

        /** 创建一个新控件 */
        public IControl Create()
        {
            // Create builds the tree here and then runs the same path as mounting an existing
            // template.
            DropdownCreator creator = new DropdownCreator();
            var controlTemplate = creator.Create();
            return Mount(controlTemplate);
        }

        /** 基于模板安装一个已经创建的控件 */
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            // The template must have children named Arrow, InputField, Template and
            // Template/Viewport/Content/ItemTemplate. Transform.Find returns null for a missing
            // child, so the .gameObject access then throws NullReferenceException.
            GameObject Arrow = controlTemplate.transform.Find("Arrow").gameObject;
            GameObject InputField = controlTemplate.transform.Find("InputField").gameObject;
            Transform template = controlTemplate.transform.Find("Template");
            // The Template subtree is made active before any components are added, so the item
            // template under it is active when its toggle is mounted.
            template.gameObject.SetActive(true);
            GameObject item = controlTemplate.transform.Find("Template/Viewport/Content/ItemTemplate").gameObject;
            DropDownControl goControl = controlTemplate.AddComponentAndInitialize<DropDownControl>();
            //挂载Image
            IControl css = MountImage(controlTemplate);
            // Arrow and InputField are activated before their controls are mounted.
            SetActiveObj(Arrow, InputField);
            IControl imageArrowControl = MountImage(Arrow);
            IControl inputFiled = MountInputfield(InputField);
            IControl itemControl = MountToggle(item);

            // Each cast throws InvalidCastException if the keyed factory returns a different
            // control type.
            goControl.ArrowImageControl = (UnityImage.UnityImage)imageArrowControl;
            goControl.TempScrollviewControl = (UnityImage.UnityImage)css;
            goControl.ToggleComponent = (UnityToggleComponent)itemControl;
            goControl.InputFiled = (UnityInputField.UnityInputField)inputFiled;

            // This runs after SetActiveObj because GetComponentsInChildren, with its default
            // arguments, skips inactive objects.
            SetInternal(InputField, true);
            return goControl;
        }
        void SetActiveObj(GameObject obj1, GameObject obj2)
        {
            obj1.SetActive(true);
            obj2.SetActive(true);
        }
        private IControl MountImage(GameObject controlTemplate)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            if (factory == null)
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemplate);
        }
        private IControl MountScrollview(GameObject controlTemp)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ScrollviewControl");
            if (factory == null)
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemp);
        }
        private IControl MountText(GameObject controlTemp)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (factory == null)
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemp);
        }
        private IControl MountInputfield(GameObject controlTemp)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityInputField");
            if (factory == null)
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemp);
        }
        private IControl MountToggle(GameObject item)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityToggleComponent");
            if (factory == null)
                throw new Tomato.Exceptions.NotFoundComponentException("controlFactory");
            return factory.Mount(item);
        }

        /** 设置是否是系统Control */
        public void SetInternal(GameObject objControl, bool iinternal)
        {
            // Sets IsInternalControl on every Control on objControl and on its active descendants.
            // The same logic also exists as DropDownControl.SetInternal.
            if (objControl == null)
                throw new ArgumentNullException("objControl");

            var controls = objControl.GetComponentsInChildren<Control>();
            if (controls == null)
                throw new NotSupportedException("设置对象必须是Control!");

            foreach (Control ctrl in controls)
            {
                ctrl.IsInternalControl = iinternal;
            }
        }
        #endregion
    }
}
