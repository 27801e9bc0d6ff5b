/*
 * Builds a tab control from code. TabControlCreator produces the object hierarchy, a TabControl
 * component is added to it, and the option background and two navigation buttons found under fixed
 * child paths are mounted through keyed factories and stored on the control. Mounting onto an
 * existing template is rejected for this composite control.
 */
using System;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using Tomato.Exceptions;
using UnityEngine;
using UnityImage;
using UnityButton;
using UICommon._3dpControl;
using IControlFactory = Common._3dpControl.IControlFactory;

namespace TabControl
{
    [Register(typeof(Common._3dpControl.IControlFactory), "TabControl")]
    public class TabControlFactory : Common._3dpControl.IControlFactory
    {
        /// <summary>
        /// 底层控件库控件工厂
        /// </summary>
        private IControlFactory _controlFactory;

        private TabControl _tabcontrol;

        public Common._3dpControl.IControl Create()
        {
            // The ContainerControl factory is resolved first, so a missing container factory fails
            // with ArgumentException before any object is built.
            this._controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ContainerControl");
            if (this._controlFactory == null)
            {
                throw new ArgumentException("标签页控件无法加载容器创建工厂");
            }
            var controlCreator = new TabControlCreator();
            var gameObject = controlCreator.Create();
            this._tabcontrol = gameObject.AddComponentAndInitialize<TabControl>();
            // Each path must exist under the created hierarchy and carry an Image. The background
            // is mounted by the "UnityImage" factory and both buttons by the "UnityButton"
            // factory, and each cast has to match the key used.
            this._tabcontrol.OptionBackground = (UnityImage.UnityImage) this.MountImage(gameObject.transform.Find("OptionContainer/Viewport/Option").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityImage");
            this._tabcontrol.PreviousIndexBtn = (UnityButton.UnityButton) this.MountImage(gameObject.transform.Find("OptionContainer/Viewport/Navigation/PreviousBtn").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityButton");
            this._tabcontrol.NextIndexBtn = (UnityButton.UnityButton) this.MountImage(gameObject.transform.Find("OptionContainer/Viewport/Navigation/NextBtn").GetComponent<UnityEngine.UI.Image>().gameObject, "UnityButton");
            return this._tabcontrol;
        }

        public Common._3dpControl.IControl Mount(GameObject controlTemplate)
        {
            // Always throws, so Create is the only way this factory produces the control.
            throw new NotSupportedException("复合控件不支持使用挂载方式创建控件");
        }

        /// <summary>
        /// 挂载图片控件
        /// </summary>
        /// <param name="controlTemplate"></param>
        /// <param name="name">控件工厂名</param>
        /// <returns>控件实例</returns>
        private Common._3dpControl.IControl MountImage(GameObject controlTemplate, string name)
        {
            // Resolves the factory registered under name and mounts it onto the given object; if
            // no factory is found, NotFoundComponentException is thrown.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<Common._3dpControl.IControlFactory>(name);
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }
            return controlFactory.Mount(controlTemplate);
        }
    }
}
