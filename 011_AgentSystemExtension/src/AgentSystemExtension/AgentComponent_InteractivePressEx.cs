/*
 * Lets Lua respond to presses on an agent's object. AddPress fills an interactive-info record with
 * the agent's object, a path and a caller string, then registers a click-down component and
 * returns its int id. OnPress takes that id and an axis key name, sets a press delegate on the
 * fetched record and registers it. The Lua function then gets the owner's instance table, the
 * object path, a screen position and a world position. DeleteClick removes the component.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractivePressEx : AgentComponent_InteractiveBase {
        
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddPress(ulong id, string objpath, string strParam) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            interactiveInfo.strParam = strParam;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRClickDownComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnPress( int nInterativeObjId, string strAxisKeyName, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            // ScreenPos is a Vector2 and WorldPos a Vector3; both go to Lua in that order after
            // the path.
            interactiveInfo.OnPress = (string objPath, UnityEngine.Vector2 ScreenPos, UnityEngine.Vector3 WorldPos) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, objPath, ScreenPos, WorldPos );
            };
            // The caller's axis key name is passed here, whereas the key, move-over and scroll
            // listeners pass an empty string.
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRClickDownComponent>(nInterativeObjId, interactiveInfo, strAxisKeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteClick(int nInterativeObjId) {
            RemoveComponent<ISRClickDownComponent>(nInterativeObjId);
        }
    }
}
