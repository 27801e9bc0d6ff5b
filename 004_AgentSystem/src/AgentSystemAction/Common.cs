/*
 * Reflection and GameObject helpers for the action system: create objects by type name, and find
 * or create actions on the shared controller or on a GameObject's own ActionController. The Get
 * helpers look up first and construct only when nothing matches and autoCreate is true.
 * Constructing an action registers it with its controller, so later lookups find it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace AgentSystemAction
{
    public static class Common
    {
        public static T CreateObjectByClsName<T>(string strFullName, Assembly assembly = null) where T : class
        {
            // Without an assembly argument, the caller's assembly is searched. GetType needs the
            // full name, with '+' for nested types.
            assembly = assembly?? Assembly.GetCallingAssembly();
            object inst = null;
            try
            {
                Type type = assembly.GetType(strFullName);
                if (type == null)
                {
                    Debug.LogErrorFormat("CreateObjectByClsName failed: can not GetType {0}", strFullName);
                    return null;
                }

                // string has no parameterless constructor, so it is special-cased to an empty
                // string.
                if (type == typeof(string))
                {
                    inst = string.Empty;
                }
                else
                {
                    inst = type.Assembly.CreateInstance(strFullName);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("CreateObjectByClsName fail, type name={0}, msg={1}", strFullName, e.ToString());
            }

            // Lookup or construction failures are logged and give null; an object of the wrong
            // type also gives null through the as cast.
            return inst as T;
        }

        public static T AddAction<T>(this GameObject go) where T : GOAsyncActionBase
        {
            // T must have a constructor taking the GameObject, as GOAsyncActionBase does; that
            // constructor attaches the action to the object's controller.
            return (T)System.Activator.CreateInstance(typeof(T), new object[] { go });
        }

        public static T GetAction<T>(this GameObject go, bool autoCreate = true) where T : GOAsyncActionBase
        {
            T action = go.GetComponent<ActionController>()?.GetAction<T>();
            if (action == null && autoCreate)
                action = go.AddAction<T>();
            return action;
        }

        public static GOAsyncActionBase AddAction(this GameObject go, string actionClass)
        {  
            // Type.GetType resolves the string, so types outside this assembly and the core
            // library need an assembly-qualified name. Unknown types, and types not deriving from
            // GOAsyncActionBase, give null.
            Type action = Type.GetType(actionClass, false);
            if (action != null && typeof(GOAsyncActionBase).IsAssignableFrom(action))
            {
                return (System.Activator.CreateInstance(action, new object[] { go })) as GOAsyncActionBase;
            }
            return null;
        }

        public static GOAsyncActionBase GetAction(this GameObject go, string actionClass, bool autoCreate = true)
        {
            GOAsyncActionBase action = go.GetComponent<ActionController>()?.GetAction(actionClass) as GOAsyncActionBase;
            if (action == null && autoCreate)
                action = go.AddAction(actionClass);
            return action;
        }


        public static GOAsyncActionBase GetAction(this GameObject go, string actionClass, int id)
        {
            // Null when the object has no ActionController; otherwise returns the first action of
            // that class with the id, or null.
            return go.GetActions(actionClass)?.FirstOrDefault(x => x.Id == id);
        }

        public static List<GOAsyncActionBase> GetActions(this GameObject go, string actionClass)
        {
            var actionController = go.GetComponent<ActionController>();
            if (actionController == null)
                return null;

            return actionController.GetActions(actionClass).OfType<GOAsyncActionBase>().ToList();
        }

        public static T GetAction<T>(bool autoCreate = true) where T : AsyncActionBase
        {
            T action = ActionController.Instance?.GetAction<T>();
            // Creates the action through its parameterless constructor, which registers it with
            // the shared controller.
            if (action == null && autoCreate)
                action = (T)Activator.CreateInstance(typeof(T));
            return action;
        }

        public static T GetAction<T>(int id) where T : AsyncActionBase
        {
            return GetActions<T>().FirstOrDefault(x => x.Id == id);
        }


        public static T GetAction<T>(this GameObject go, int id) where T : GOAsyncActionBase
        {
            return go.GetActions<T>()?.FirstOrDefault(x => x.Id == id);
        }

        public static List<T> GetActions<T>(this GameObject go) where T:GOAsyncActionBase
        {
            return go.GetComponent<ActionController>()?.GetActions<T>();
        }

        public static List<T> GetActions<T>() where T:AsyncActionBase
        {
            return ActionController.Instance?.GetActions<T>();
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T t = go.GetComponent<T>();
            if (t==null)
            {
                t = go.AddComponent<T>();
            }
            return t;
        }

        
    }
}
