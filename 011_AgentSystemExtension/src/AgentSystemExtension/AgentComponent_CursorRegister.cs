/*
 * Exposes laser-cursor interaction to Lua for an agent. Bind builds an interactive description for
 * an object path under the agent's root. It wraps a Lua callback into that description's click
 * handler, registers it as a cursor performance with the interactive manager, and returns the
 * manager's id. The other methods keep no state of their own and forward straight to an
 * IInteractiveMgr resolved from the container on each call.
 */
using AgentAttributeInCSharp;
using ASEInteractive;
using AgentSystem;
using SRInputPerformanceLib;
using SRInputInteractiveLib;
using SRInputDeviceLib;
using UnityEngine;
using NLua;
using Autofac;

namespace AgentSystemExtension
{
    /// <summary>
    /// 适配激光交互数据
    /// </summary>
    public class AgentComponent_CursorRegister : AgentComponentBase
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public int Bind(ulong id,string objpath,LuaFunction callback)
        {
            // The ulong id is narrowed to int for the agent lookup, and the agent's object becomes
            // the root that objpath is resolved under.
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var info = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            info.root = agent.agentObj;
            info.objPath = objpath;
            info.OnClick = delegate (string objPath, string eventType, Vector3 ScreenPos, Vector3 WorldPos, string strParam)
            {
                // The null check runs at click time, so binding with a nil callback still
                // registers the interactive, but clicks then do nothing.
                if (callback == null)
                    return;
                // Owner.insTable is passed first so the Lua function receives the owning instance
                // as self.
                callback.Call(Owner.insTable, objPath, eventType, ScreenPos, WorldPos, strParam);
            };
            var interactiveMgr = DependencyInjection.Container.Resolve<IInteractiveMgr>();
            int nInterativeObjId = interactiveMgr.AddPerformanceInteractive<ISRCursorComponent>(info);
            // Bound to the left button, the one the cursor's manipulates take when none is bound.
            interactiveMgr.SetCallBack<ISRCursorComponent>(nInterativeObjId, info, "mastercontrol0");
            return nInterativeObjId;
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void Set(int id, string type, string name)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RegisterComponentCursor(id, type,name);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public int GetHandIndex(int id)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetHandIndex(id);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public SRPerformanceCursorViewModel GetViewModel(int id)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetViewModel(id);
        }
    }
}
