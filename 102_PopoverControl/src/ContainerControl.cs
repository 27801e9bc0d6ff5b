/*
 * Empty Control subclass that PopoverControl attaches to the popover's container object.
 */
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;

namespace PopoverControl
{
    internal class ContainerControl : Control
    {
        protected override void OnAwake()
        {
            base.OnAwake();
        }
    }
}
