/*
 * Mounts a UnityToggleComponent on an existing item template. It is used by
 * DropDownFactory.MountToggle, since Create always throws NotSupportedException. Mount adds the
 * component to the template root. It then mounts the "Item Background" child through the
 * "UnityImage" factory and the "Item Label" child through the "UnityText" factory, both resolved
 * by key from the DependencyInjection container. Finally it stores the two results on the new
 * component.
 */
using System;
using Autofac;
using Common;
using UICommon._3dpControl;
using Common._3dpControl;
using Tomato.Exceptions;
using DropDownControl;
using UnityImage;
using UnityEngine;
using UnityEngine.UI;
using Inspector.UI;
using UnityText;

namespace DropDownControl
{
    [Autofac.Register(typeof(IControlFactory), "UnityToggleComponent")]
    public class UnityToggleComponentFactory : IControlFactory
    {
        #region Method

        /** 创建一个新控件 */
        public IControl Create()
        {
            // A toggle item exists only inside a dropdown template, so there is no standalone
            // creation path.
            throw new NotSupportedException();
        }

        /** 基于模板安装一个已经创建的控件 */
        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new ArgumentNullException("controlTemplate");
            }
            //初始化节点变量的声明
            GameObject goBackgroundImage = controlTemplate.transform.Find("Item Background").gameObject;
            GameObject goLabel = controlTemplate.transform.Find("Item Label").gameObject;

            //给当前节点挂载相应的组件
            UnityToggleComponent goControl = controlTemplate.AddComponentAndInitialize<UnityToggleComponent>();
            //挂载Image
            var imageControl = MountImage(goBackgroundImage);
            //挂载Text
            IControl textControl = MountText(goLabel);

            //依附节点挂载相应节点的组件用于UI赋值
            goControl.BackgroundImageControl = (UnityImage.UnityImage)imageControl;
            // The casts throw InvalidCastException if a keyed factory returns another control
            // type.
            goControl.Label = (UnityText.UnityText)textControl;

            return goControl;
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            // A null factory is reported as NotFoundComponentException. MountText does the same.
            if (factory == null)
                throw new NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemplate);
        }

        private IControl MountText(GameObject controlTemplate)
        {
            var factory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityText");
            if (factory == null)
                throw new NotFoundComponentException("controlFactory");
            return factory.Mount(controlTemplate);
        }
    }
    #endregion
}
