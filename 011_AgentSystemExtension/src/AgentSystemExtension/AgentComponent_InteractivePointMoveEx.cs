/*
 * Reports pointer enter and exit on an agent's object to Lua. AddPointEnter roots an
 * interactive-info record at the agent's object and path, adds a caller string, and registers a
 * point-enter component that returns an int id. OnMoveEnter and OnMoveExit each fetch the record
 * for that id, set their own delegate and call SetCallBack again for the same component type. The
 * Lua function receives the owner's instance table and a bool. DeleteDrop removes the point-enter
 * component by id.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractivePointMoveEx : AgentComponent_InteractiveBase {

        private ILuaInteractiveInfo InteractiveInfoPointEnter = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddPointEnter(ulong id, string objpath, string strParam) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            // strParam is stored on the record before registration; the plain listener classes set
            // only root and path.
            interactiveInfo.strParam = strParam;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRPointEnterComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnMoveEnter( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            // The bool from the event is forwarded unchanged as the second Lua argument.
            interactiveInfo.OnMoveEnter = (bool enter) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, enter );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRPointEnterComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnMoveExit( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            interactiveInfo.OnMoveExit = (bool enter) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, enter );
            };
            // Both enter and exit handlers register under ISRPointEnterComponent and use the id
            // returned by AddPointEnter.
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRPointEnterComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteDrop(int nInterativeObjId) {
            RemoveComponent<ISRPointEnterComponent>(nInterativeObjId);
        }
    }
}
