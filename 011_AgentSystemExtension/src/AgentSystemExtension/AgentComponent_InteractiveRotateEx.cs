/*
 * Exposes rotate interaction on an agent's object to Lua. AddRotate builds an interactive-info
 * record from the agent's object, a path and a caller string, registers a rotate component and
 * returns its int id. That id is the key for everything else. Three handlers set the begin,
 * ongoing and end delegates on the fetched record. Most setters resolve the interactive manager
 * from the container and forward range, axis, mode, device, offset, ignore-path, target-object and
 * enable settings for that id. DeleteRotate removes the component.
 */
using AgentSystem;
using ASEInteractive;
using AgentAttributeInCSharp;
using NLua;
using Autofac;
using SRInputInteractiveLib;

namespace AgentSystemExtension {
    public class AgentComponent_InteractiveRotateEx : AgentComponent_InteractiveBase {
        private ILuaInteractiveInfo InteractiveInfoRote = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public int AddRotate(ulong id, string objpath, string strParam) {
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var interactiveInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            interactiveInfo.root = entity.agentObj;
            interactiveInfo.objPath = objpath;
            interactiveInfo.strParam = strParam;
            IInteractiveMgr interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            return interactiveMgr.AddPerformanceInteractive<ISRRotateComponent>(interactiveInfo);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnRotateBegin( int nInterativeObjId, string strAxisKeyName, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            // The delegate receives strParam but passes only six values after the instance table:
            // path, event type, value, offset, process and the focus flag.
            interactiveInfo.OnRotateBegin = ( string objPath, string eventType, UnityEngine.Vector3 value, UnityEngine.Vector3 offset, float process, bool isFocuse, string strParam ) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, objPath, eventType, value, offset, process, isFocuse );
            };
            // Each of the three rotate handlers calls SetCallBack again with its own axis key
            // name, so the last call made carries the name in effect at that point.
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRRotateComponent>(nInterativeObjId, interactiveInfo, strAxisKeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnRotating( int nInterativeObjId, string strAxisKeyName, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            interactiveInfo.OnRotate = ( string objPath, string eventType, UnityEngine.Vector3 value, UnityEngine.Vector3 offset, float process, bool isFocuse, string strParam ) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, objPath, eventType, value, offset, process, isFocuse );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRRotateComponent>(nInterativeObjId, interactiveInfo, strAxisKeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void OnRotateEnd( int nInterativeObjId, string strAxisKeyName, LuaFunction callback ) {
            var interactiveInfo = GetInteractiveInfo(nInterativeObjId);
            interactiveInfo.OnRotateEnd = ( string objPath, string eventType, UnityEngine.Vector3 value, UnityEngine.Vector3 offset, float process, bool isFocuse, string strParam ) => {
                if (callback == null)
                    return;
                callback.Call( Owner.insTable, objPath, eventType, value, offset, process, isFocuse );
            };
            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRRotateComponent>(nInterativeObjId, interactiveInfo, strAxisKeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateRange(int nInterativeObjId, int RotatePlane, float Max, float min) {
            // The manager is resolved straight from the container here, not through
            // GetInteractiveMgr as the handlers do.
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // RotatePlane, Max and min are forwarded as given; this method does no ordering or
            // range check.
            iminstance.SetRotateRange(nInterativeObjId, RotatePlane, Max, min);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void DeleteRotate(int nInterativeObjId) {
            // Removes by the id returned from AddRotate.
            RemoveComponent<ISRRotateComponent>(nInterativeObjId);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetEnable(int nInterativeObjId,bool bEnable) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // Toggles the rotate component for this id through the manager's generic component
            // control.
            iminstance.SetInteractiveComponentControl<ISRRotateComponent>(nInterativeObjId, bEnable);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateAxies(int nInterativeObjId, int rotateAxies) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            iminstance.SetRotateAxies(nInterativeObjId, rotateAxies);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetIgnoreGameObjectPaths(int nInterativeObjId, LuaTable pathTable) {
            // The Lua table is converted to a string array first, because the manager takes paths
            // as string[].
            string[] paths = LuaConvertEx.LuaTable2Array<string>( pathTable )  ;
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            iminstance.SetIgnoreGameObjects(nInterativeObjId, paths);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateOffsetAngle(ulong nInterativeObjId, string objpath, int rotateAxies, UnityEngine.Vector3 v3Offeset) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            iminstance.SetRotateOffsetAngle(nInterativeObjId, objpath, rotateAxies, v3Offeset);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateObject(ulong entityid,int nInterativeObjId, string objpath) {
            // The agent is looked up by entityid so that its object, plus objpath, can become the
            // rotate target; a null result throws here.
            var entity = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)entityid);
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            iminstance.SetRotateObject(nInterativeObjId, entity.agentObj, objpath);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateMode(int nInterativeObjId, int Mode) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // The int becomes a RotateMode by a plain C# enum cast, which accepts values outside
            // the declared members, so no range is enforced here.
            iminstance.SetRotateMode(nInterativeObjId, ( RotateMode )Mode);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetSupportDevice(int nInterativeObjId, int support) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // The same unchecked enum cast applies for SupportDevice.
            iminstance.SetSupport(nInterativeObjId, (SupportDevice)support);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetPlaneRotateEnable(int nInterativeObjId) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // Only the id is passed; no flag or plane is given by the caller.
            iminstance.SetPlaneRotateEnable( nInterativeObjId );
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetRotateOffset(int nInterativeObjId, float angel) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            iminstance.SetRotateOffset(nInterativeObjId, angel);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.Access, FuncNetPro = FUNCNETPRO.Local)]
        public void SetMutilHandleControlSupport(int nInterativeObjId,bool isSupport) {
            var iminstance = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            // The multi-handle setting is applied to the rotate component type for this id.
            iminstance.SetMutilHandleControlSupport<ISRRotateComponent>( nInterativeObjId, isSupport );
        }


    }
}
