/*
 * Builds and mounts scrollbar controls. Create gets a GameObject from ScrollBarCreator and hands
 * it to Mount. Mount finds the handle, the up and down buttons and their arrow images by fixed
 * child paths, mounts image and button controls on them through factories resolved from the
 * container, and then adds ScrollBarControl. The children are mounted before ScrollBarControl is
 * added, so the UnityButton and UnityImage components it looks up already exist.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace ScrollBarControl
{
    /// <summary>
    /// 滚动条控件工厂
    /// </summary>
    [Autofac.Register(typeof(IControlFactory), "ScrollBarControl")]
    public class ScrollBarFactory: IControlFactory
    {
        /// <summary>
        /// 创建控件
        /// </summary>
        /// <returns>创建成功的控件对象</returns>
        public IControl Create()
        {
            ScrollBarCreator creator = new ScrollBarCreator();
            GameObject controlobj = creator.Create();
            // Mount returns the added ScrollBarControl, so the cast passes it through as the
            // IControl result.
            return Mount(controlobj) as ScrollBarControl;
        }

        /// <summary>
        /// 安装控件
        /// </summary>
        /// <param name="controlTemplate">控件模板</param>
        /// <returns>安装成功的控件</returns>
        public IControl Mount(GameObject controlTemplate)
        {
            // A template that lacks any of the named children makes Find return null, and the
            // .gameObject access then throws before anything is mounted.
            if (controlTemplate == null)
            {
                throw new ArgumentNullException(nameof(controlTemplate));
            }
            //控件模板
            var handlegb = controlTemplate.transform.Find("Sliding Area/Handle").gameObject;
            var upbtngb = controlTemplate.transform.Find("up").gameObject;
            var downbtngb = controlTemplate.transform.Find("down").gameObject;
            var leftimggb = upbtngb.transform.Find("LeftImage").gameObject;
            var rightimggb = downbtngb.transform.Find("RightImage").gameObject;

            #region 安装控件
            // The root gets an image control because ScrollBarControl reads its background image
            // from its own GameObject.
            MountImage(controlTemplate);
            MountImage(handlegb);
            
            // The arrow buttons are mounted before their inner LeftImage and RightImage children.
            MountButton(upbtngb);
            MountButton(downbtngb);

            MountImage(leftimggb);
            MountImage(rightimggb);
            #endregion

            // 创建控件
            return controlTemplate.AddComponentAndInitialize<ScrollBarControl>();
        }

        private IControl MountImage(GameObject controlTemplate)
        {
            // This resolves the factory registered under the key "UnityImage" on each call, and
            // MountButton does the same with "UnityButton".
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityImage");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }

            return controlFactory.Mount(controlTemplate);
        }
        private IControl MountButton(GameObject controlTemp)
        {
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("UnityButton");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException(nameof(controlFactory));
            }

            return controlFactory.Mount(controlTemp);
        }
    }
}
