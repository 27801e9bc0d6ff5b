/*
 * Registers click interactives for a path under an agent's object and attaches Lua callbacks to
 * them by id. AddClickComponent builds and registers the description and returns the manager's id.
 * OnClick then binds a callback for one input key name, caching info and manager per id through
 * the base class, and DeleteClickComponent removes both.
 */
using Autofac;
using AgentAttributeInCSharp;
using ASEInteractive;
using AgentSystem;
using SRInputInteractiveLib;
using SRInputPerformanceLib;
using UnityEngine;
using NLua;

namespace AgentSystemExtension
{
    /// <summary>
    /// Click交互事件执行模块 InteractiveMgrEx 方式
    /// </summary>
    public class AgentComponent_InteractiveClickEx : AgentComponent_InteractiveBase
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public int AddClickComponent(ulong id, string objpath,string strParam)
        {
            // The ulong id is narrowed to int for the lookup; the info and manager used here are
            // not stored in the base-class caches.
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
            var info = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            info.root = agent.agentObj;
            info.objPath = objpath;
            info.strParam = strParam;
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRClickComponent>(info);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void OnClick(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            // This is the per-id cached info, so a second OnClick for the same id replaces its
            // handler.
            ILuaInteractiveInfo info = GetInteractiveInfo(nInterativeObjId);
            info.OnClick = delegate (string objPath, string eventType, Vector3 ScreenPos, Vector3 WorldPos, string strParam)
            {
                if (callback == null)
                    return;

                callback.Call(Owner.insTable, objPath, eventType, ScreenPos, WorldPos, strParam);

            };

            GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRClickComponent>(nInterativeObjId, info, strAxisKeyName);
        }
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.READWRITE, FuncNetPro = FUNCNETPRO.NONE)]
        public void DeleteClickComponent(int nInterativeObjId)
        {
            this.RemoveComponent<ISRClickComponent>(nInterativeObjId);
        }




    }
}
