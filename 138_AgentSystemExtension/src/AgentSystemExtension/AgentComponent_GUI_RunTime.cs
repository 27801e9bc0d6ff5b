/*
 * Finds GUI controls by scene guid and shows or hides them. The constructor registers the delegate
 * types that NLua must convert Lua functions into, which the listener methods in the other partial
 * files depend on. FindControl is the shared lookup: it maps the guid to a GameObject through the
 * scene manager and reads the control from it. FindControl<T> adds a typed cast on top of that
 * lookup. ActionDebug is the trace hook that most accessors call before their work.
 */
using System;
using AgentAttributeInCSharp;
using Common._3dpControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using AgentSystem;

namespace AgentSystemExtension
{
    public partial class AgentComponent_GUI : AgentComponentBase
    {
        /// <summary>
        /// This flag gates ActionDebug, and while it is false every trace call does nothing.
        /// </summary>
        private bool _debug = false;

        public AgentComponent_GUI()
        {
            // Each callback signature accepted by a method is paired with LuaDelegateHandler, so a
            // Lua function passed as that argument can be turned into the delegate. The
            // constructor dereferences AgentSystem.singleton._lua, so that instance must exist
            // before this component is created.
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(Func<bool, string>),
                typeof(LuaDelegateHandler));
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(UnityAction),
                typeof(LuaDelegateHandler));
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(UnityAction<BaseEventData>),
                typeof(LuaDelegateHandler));
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(UnityAction<int>),
                typeof(LuaDelegateHandler));
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(UnityAction<float>),
                typeof(LuaDelegateHandler));
            AgentSystem.AgentSystem.singleton._lua.RegisterLuaDelegateType(typeof(UnityAction<string>),
                typeof(LuaDelegateHandler));

            // NLua's CLR package lets Lua scripts import .NET namespaces and types.
            AgentSystem.AgentSystem.singleton._lua.LoadCLRPackage();
        }

        /// <summary>
        /// 根据GUID查询Control
        /// </summary>
        /// <param name="guid">GUID</param>
        /// <returns>IControl</returns>
        public IControl FindControl(string guid)
        {
            // A null guid and an empty guid are both rejected here, before any scene lookup.
            if (string.IsNullOrEmpty(guid))
                throw new ArgumentNullException("guid");

            var go = GUISceneManager.SceneManager.Instance.FindGameObject(guid);
            // A missing GameObject throws instead of returning null, so callers' null checks never
            // see this case.
            if (go == null)
            {
                throw new NullReferenceException(string.Format("没有发现GameObject，guid:{0}", guid));
            }

            // The returned control is not checked for null here.
            return ControlUtility.Get3DpControl<IControl>(go);
        }

        private T FindControl<T>(string guid) where T : IControl
        {
            var control = FindControl(guid);

            // When the control is of another type, the direct cast throws InvalidCastException. A
            // null control passes the cast as null when T is a class.
            T result = (T)control;

            // This turns a null control into an exception whose message names both the guid and
            // the expected type.
            if (result == null)
                throw new NullReferenceException(string.Format("guid:{0}: Failed to find type {1}", guid, typeof(T)));

            return result;
        }

        ///  <summary>
        /// 显示控件
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void Show(string guid)
        {
            var control = FindControl(guid);
            // Only the GameObject's active flag changes, so the control and its state stay as they
            // are.
            control.gameObject.SetActive(true);
        }

        ///  <summary>
        /// 显示控件
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void Show(IControl control)
        {
            // This overload skips the lookup, so a null control throws right here.
            control.gameObject.SetActive(true);
        }

        ///  <summary>
        /// 隐藏控件
        /// 
        /// </summary>
        ///  <param name="guid">挂载控件的GUID</param>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void Hide(string guid)
        {
            var control = FindControl(guid);
            control.gameObject.SetActive(false);
        }

        ///  <summary>
        /// 隐藏控件
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void Hide(IControl control)
        {
            control.gameObject.SetActive(false);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public GameObject CreateGameObject()
        {
            // Each call creates another GameObject with the same name.
            return new GameObject("TestGameObject");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TestGameObject(GameObject go)
        {
            Debug.LogError(string.Format("1. game object name:{0}", go.name));
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void TestGameObject(string name)
        {
            Debug.LogError(string.Format("2. game object name:{0}", name));
        }

        private void ActionDebug(string log)
        {
            // Every trace line begins with a row of asterisks.
            if (_debug) Debug.Log("*********" + log);
        }
    }
}
