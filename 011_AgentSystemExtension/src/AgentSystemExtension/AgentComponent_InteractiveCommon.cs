/*
 * Lets Lua scripts react to input that is not tied to a particular object: clicks and double
 * clicks on blank space, and generic interactive work events. All of these are registered on the
 * manager fetched through GetInteractiveMgr(1000). Blank-click callbacks are held in one field per
 * gesture and reached through the Action and DBAction wrappers, which call Lua with the owner's
 * insTable as the first argument. Each work callback gets its own wrapper lambda, kept in _works
 * so the same lambda can be removed later. Two helpers also report the pointer's world and screen
 * position.
 */
namespace AgentSystemExtension
{
    using AgentAttributeInCSharp;
    using Autofac;
    using NLua;
    using SRInputDeviceLib;
    using System.Collections.Generic;
    using UnityEngine;

    public class AgentComponent_InteractiveCommon : AgentComponent_InteractiveBase
    {
        /// <summary>
        /// A single slot shared by every blank-click binding. Each call to BindClickBlank or
        /// RemoveClickBlank overwrites it, so every key bound through Action calls the Lua function
        /// stored last.
        /// </summary>
        private LuaFunction _callback;
        /// <summary>
        /// The same single-slot arrangement for double clicks, read by DBAction.
        /// </summary>
        private LuaFunction _dBCallback;
        // Each bound function with the listener made for it, so RemoveInteractiveWork removes that listener.
        private List<KeyValuePair<LuaFunction, System.Action<ulong, string, string, string>>> _works = new List<KeyValuePair<LuaFunction, System.Action<ulong, string, string, string>>>();


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int BindClickBlank(string strAxisKeyName, LuaFunction callback)
        {
            var interactiveObj = GetInteractiveMgr(1000);
            _callback = callback;
            // Action is passed as a method group, so a delegate built from it later, as in
            // RemoveClickBlank, equals this one because both have the same target and method.
            interactiveObj.AddClickBlank(strAxisKeyName, Action);
            // The returned 1000 is the same id used to fetch the manager.
            return 1000;
        }
        private void Action()
        {
            if (_callback == null)
                return;

            _callback.Call(Owner.insTable);
        }
        private void  DBAction()
        {
            if (_dBCallback == null)
                return;
            _dBCallback.Call(Owner.insTable);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveClickBlank(string strAxisKeyName, LuaFunction callback)
        {
            var interactiveObj = GetInteractiveMgr(1000);

            // This overwrites the stored callback before unbinding; the handler to remove is
            // matched through Action, not through this function.
            _callback = callback;

            interactiveObj.DelClickBlank(strAxisKeyName, Action);
        }

        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void BindDoubleClickBlank(string strAxisKeyName, LuaFunction callback)
        {
            var interactvieObj = GetInteractiveMgr(1000);
            _dBCallback = callback;
            interactvieObj.AddDoubleClickBlank(strAxisKeyName, DBAction);

        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveDoubleClickBlank(string strAxisKeyName, LuaFunction callback)
        {
            var interactiveObj = GetInteractiveMgr(1000);

            _dBCallback = callback;
            interactiveObj.DelDoubleClickBlank(strAxisKeyName, DBAction);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public bool GetPointWorldPosition(LuaTable table)
        {

            Vector3 world;
            bool ret = DependencyInjection.Container.Resolve<ILuaInteractiveUtilcs>().GetMousePointWorldPosition(out world);


            // worldPos is written whatever ret says, so Lua has to check the returned flag before
            // trusting it.
            table["worldPos"] = world;
            return ret;
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public Vector3 GetMouseScreenPosition()
        {
            return SRVLInputManager.mousePosition.Value;

        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int BindInteractiveWork(LuaFunction callback)
        {
            var interactiveObj = GetInteractiveMgr(1000);
            System.Action<ulong, string, string, string> work = (id, path, type,interactParam) =>
            {
                if (callback == null)
                    return;
                callback.Call(Owner.insTable, id, path, type, interactParam);
            };
            // Binding the same Lua function twice adds two entries and two listeners; each
            // RemoveInteractiveWork call removes only the first match.
            _works.Add(new KeyValuePair<LuaFunction, System.Action<ulong, string, string, string>>(callback, work));
            interactiveObj.AddInteractiveWork(work);
            return 1000;
        }

		[AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveInteractiveWork(LuaFunction callback)
		{
            var interactiveObj = GetInteractiveMgr(1000);
            // Lua hands over a new LuaFunction object on each call; Equals compares the Lua functions.
            int index = _works.FindIndex(w => Equals(w.Key, callback));
            // A callback that was never bound is ignored.
            if (index < 0)
                return;
            interactiveObj.RemoveInteractiveWork(_works[index].Value);
            _works.RemoveAt(index);
        }





    }
}
