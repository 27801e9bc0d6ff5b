/*
 * Sets the IsInternalControl flag on Control components. It works either on one GameObject, which
 * must carry a Control, or on every Control beneath it.
 */
using System;
using Autofac;
using Common._3dpControl;
using UnityEngine;

namespace UICommon._3dpControl
{
    [Register(Singleton = true)]
    public class DynamicControlSetter : IDynamicControlSetter
    {
        public void SetInternal(GameObject objControl, bool iinternal)
        {
            if (objControl == null) throw new ArgumentNullException("objControl");
            var control = objControl.GetComponent<Control>();
            if (control == null) throw new NotSupportedException("设置对象必须是Control!");
            control.IsInternalControl = iinternal;
        }

        public void SetAllChildInternal(GameObject objControl, bool iinternal)
        {
            if (objControl == null) throw new ArgumentNullException("objControl");
            // Passing true includes inactive objects, and Unity also returns the root's own
            // Control. Finding no Control changes nothing and throws nothing.
            var controls = objControl.GetComponentsInChildren<Control>(true);
            foreach (var control in controls)
            {
                control.IsInternalControl = iinternal;
            }
        }
    }
}
