using System.Collections.Generic;
using System.Linq;
using Autofac;
using UnityEngine;

namespace Common._3dpControl
{
    /// <summary>Finding controls on objects, and the key a control type is made by.</summary>
    public static class ControlUtility
    {
        /// <summary>The T on the object itself, or null.</summary>
        public static T GetControl<T>(GameObject go)
        {
            if (go == null) return default(T);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// The scene node's control on the object itself (the one marked Is3dpControl, where a control is made of
        /// several, e.g. 140's sketchpad over its image control), else its first control, as T; null when it has none.
        /// </summary>
        public static T Get3DpControl<T>(this GameObject go) where T : IControl
        {
            if (go == null) return default(T);
            var controls = go.GetComponents<T>();
            foreach (var control in controls)
                if (control.Is3dpControl) return control;
            return controls.Length > 0 ? controls[0] : default(T);
        }

        /// <summary>Every control on the object and below it, inactive ones too, in hierarchy order.</summary>
        public static List<IControl> GetAllControls(this GameObject go)
        {
            return go.GetComponentsInChildren<Control>(true).Cast<IControl>().ToList();
        }

        /// <summary>
        /// The key the control's factory is registered under: the key of its own IControl registration, else its type's
        /// name (the controls' factories are keyed so).
        /// </summary>
        public static string GetControlType(IControl control)
        {
            var type = control.GetType();
            var registration = type.GetCustomAttributes(typeof(RegisterAttribute), false).Cast<RegisterAttribute>()
                .FirstOrDefault(r => r.ServiceType == typeof(IControl) && r.Key is string);
            return registration != null ? (string)registration.Key : type.Name;
        }
    }
}
