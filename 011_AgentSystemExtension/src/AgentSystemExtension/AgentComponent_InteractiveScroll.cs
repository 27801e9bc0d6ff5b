/*
 * Delivers scroll input on an agent's object to Lua. AddScrollListener roots an interactive-info
 * record at the agent's object and path, then registers a scroll component and returns its int id.
 * OnScroll uses that id to fetch the record, set a scroll delegate and register it with an empty
 * axis key name. After that, the Lua function receives the owner's instance table, the path and
 * the scroll delta. DeleteScrollListener removes the component by id.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractiveScroll : AgentComponent_InteractiveBase {
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddScrollListener(ulong id, string objpath) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRScrollComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnScroll( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            // scrollDelta arrives as a float and is passed to Lua unchanged; nothing here scales
            // or clamps it.
            interactiveInfo.OnScroll = (string strPath, float scrollDelta ) => {
                // A null callback is tested per event, so scrolling still reaches this delegate
                // but nothing is called.
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, strPath, scrollDelta  );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRScrollComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteScrollListener(int nInterativeObjId) {
            RemoveComponent<ISRScrollComponent>(nInterativeObjId);
        }
    }
}
