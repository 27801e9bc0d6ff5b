/*
 * Lets Lua script code react to key presses on one object under an agent. AddKeyDownListener looks
 * up the agent by id and fills an interactive-info record with the agent's object as root plus a
 * path below it. It then registers a key-down component with the interactive manager and returns
 * that manager's int id. OnKeyDown needs that id to attach a Lua function. DeleteKeyDownListener
 * takes the same id to remove the component.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractiveKeyDown : AgentComponent_InteractiveBase {
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddKeyDownListener(ulong id, string objpath) {
            // If this lookup yields null, reading agentObj below throws before any component is
            // registered.
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRKeyDownComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnKeyDown( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            interactiveInfo.OnKeyDown = (string strPath, string keyCode) => {
                if (callback == null)
                    return;
                // The owner's instance table goes first, where a colon-declared Lua method expects
                // self, followed by the object path and key code.
                callback.Call( Owner.insTable, strPath, keyCode );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRKeyDownComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteKeyDownListener(int nInterativeObjId) {
            RemoveComponent<ISRKeyDownComponent>(nInterativeObjId);
        }
    }
}
