/*
 * Builds a PopoverControl either on a newly created popover GameObject or on an existing one, and
 * both paths go through Mount.
 */
using Common._3dpControl;
using Autofac;
using UnityEngine;
using MeldeLor.UI;
using UICommon._3dpControl;
using MeldeLor;
using System;

namespace PopoverControl
{
    /// <summary>
    /// 气泡提示控件工厂
    /// </summary>
    [Register(typeof(IControlFactory), "PopoverControl")]
    public class PopoverFactory : IControlFactory {
        public IControl Create() {
            var popover = new PopoverCreator().Create();
            return Mount(popover);
        }

        public IControl Mount(GameObject popover)
        {
            // A null object throws ArgumentNullException before any component is added.
            if(popover == null) {
                throw new ArgumentNullException(nameof(popover));
            }
            return popover.AddComponentAndInitialize<PopoverControl>();
        }
    }
}
