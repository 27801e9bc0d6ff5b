/*
 * Finds methods and types by name through reflection. CallMethod looks up a public method on the
 * given type, invokes it on obj with the given arguments and discards any return value.
 * CreateClassByName builds an instance of a type from the executing assembly and casts it to T.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UIFramework
{
    public class PluginHelper
    {
        public static void CallMethod(object obj, Type type, string funcName, object[] param)
        {
            if (type == null)
            {
                return;
            }

            // GetMethod with only a name matches public methods and throws AmbiguousMatchException
            // when the name is overloaded.
            MethodInfo mInfo = type.GetMethod(funcName);

            if (mInfo != null)
            {
                mInfo.Invoke(obj, param);
            }
            else
            {
                Debug.LogError("error:callMethod error!");
            }
        }

        public static T CreateClassByName<T>(string nameSpace, string clsName, object[] parameters = null)
        {
            string _fullName = string.Empty;
            // Any dot marks the name as already qualified; otherwise "UIFramework" and "UIButton"
            // become "UIFramework.UIButton". Lookup ignores case, and an unknown name gives null,
            // which the cast keeps as null for reference types.
            if (clsName.Contains("."))
            {
                _fullName = clsName;
            }
            else
            {
                _fullName = string.Format("{0}.{1}", nameSpace, clsName);
            }

            object _instance = Assembly.GetExecutingAssembly().CreateInstance(_fullName, true, BindingFlags.Default,
                null, parameters, null, null);
            return (T)_instance;
        }
    }
}
