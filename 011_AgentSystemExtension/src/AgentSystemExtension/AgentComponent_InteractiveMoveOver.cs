/*
 * Forwards pointer movement over an agent's object to Lua. AddMoveOverListener builds an
 * interactive-info record from the agent's object and a path, and registers a move-over component
 * that yields an int id. OnMoveOver fetches the record by that id, attaches a delegate and
 * registers it with an empty axis key name. Each event then calls the Lua function with the
 * owner's instance table, the path, the mouse delta and the screen position.
 * DeleteMoveOverListener removes the component.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractiveMoveOver : AgentComponent_InteractiveBase {
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddMoveOverListener(ulong id, string objpath) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRMoveOverComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnMoveOver( int nInterativeObjId, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            // Both vectors are Unity Vector2 values passed through to Lua as they arrive, with no
            // conversion in between.
            interactiveInfo.OnMoveOver = (string strPath, UnityEngine.Vector2 mouseDelta, UnityEngine.Vector2 m_v2ScreenPosition ) => {
                if (callback == null)
                    return;
                // The callback is checked for null on every event rather than at registration.
                callback.Call( Owner.insTable, strPath, mouseDelta, m_v2ScreenPosition  );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRMoveOverComponent>(nInterativeObjId, interactiveInfo, "");
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteMoveOverListener(int nInterativeObjId) {
            RemoveComponent<ISRMoveOverComponent>(nInterativeObjId);
        }
    }
}
