/*
 * Mirrors the key-down bridge for key releases. AddKeyUpListener roots a new interactive-info
 * record at the agent's object and path, then registers a key-up component, returning its int id.
 * OnKeyUp uses that id to fetch the record, set its release delegate and re-register it. The Lua
 * function then gets the owner's instance table, the path and the key code. DeleteKeyUpListener
 * removes the component by id.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractiveKeyUp : AgentComponent_InteractiveBase {
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddKeyUpListener(ulong id, string objpath) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRKeyUpComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnKeyUp( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            interactiveInfo.OnKeyUp = (string strPath, string keyCode) => {
                // The null test runs on each release, so a null callback keeps the registration
                // but drops every event.
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, strPath, keyCode );
            };
            // An empty string is passed as the axis key name, as the other key and scroll
            // listeners do.
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRKeyUpComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteKeyUpListener(int nInterativeObjId) {
            RemoveComponent<ISRKeyUpComponent>(nInterativeObjId);
        }
    }
}
