/*
 * Lets Lua make an agent part a drop target. AddDrop registers a click-up component for the
 * agent's object, path and parameter and returns its interactive id. BindDrop attaches a Lua
 * callback to that id for an axis key, and DeleteDrop removes the component.
 */
namespace AgentSystemExtension
{
    using AgentSystem;
    using ASEInteractive;
    using AgentAttributeInCSharp;
    using Autofac;
    using NLua;
    using SRInputInteractiveLib;
    using UnityEngine;
    using SRInputDeviceLib;

    //拖拽放下Agent
    public class AgentComponent_InteractiveDropEx : AgentComponent_InteractiveBase
    {
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int AddDrop(ulong id, string objpath, string strParam)
        {
            // The ulong id is narrowed to int for the lookup, so it must fit in the int range.
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)id);

            ILuaInteractiveInfo _interactInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

            _interactInfo.root = target.agentObj;
            _interactInfo.objPath = objpath;
            _interactInfo.strParam = strParam;
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRClickUpComponent>(_interactInfo);
        }

        //绑定drop成功后回调
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void BindDrop(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            ILuaInteractiveInfo _interactInfo = base.GetInteractiveInfo(nInterativeObjId);

            // Assignment replaces any earlier drop handler. The callback gets the owner's
            // insTable, the path, the screen position and the world position, and is skipped when
            // nil.
            _interactInfo.OnDrop = (objPath, ScreenPos, WorldPos) =>
            {
                callback?.Call(Owner.insTable, objPath, ScreenPos, WorldPos);
            };

            // This needs the info stored for the id, so BindDrop only works after AddDrop has
            // returned that id.
            base.GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRClickUpComponent>(nInterativeObjId, _interactInfo, strAxisKeyName);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void DeleteDrop(int nInterativeObjId)
        {
            RemoveComponent<ISRClickUpComponent>(nInterativeObjId);
        }

    }
}
