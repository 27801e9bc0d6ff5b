/*
 * Exposes double-click interaction on a part of an agent to Lua in three steps. AddDoubleClick
 * registers a double-click component for the agent's object and path and returns its interactive
 * id. OnDoubleClick attaches a Lua callback to that id for one axis key, and DeleteDoubleClick
 * removes the component.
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

    //双击Agent交互设置
    public class AgentComponent_InteractiveDoubleClickEx : AgentComponent_InteractiveBase
    {

        //获取 双击 Prefab

        //  id   特性对象id
        //objpath  路径

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int AddDoubleClick(ulong id, string objpath, string strParam)
        {
            // The ulong id is narrowed to int for the agent lookup, so it must fit in the int
            // range.
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)id);

            ILuaInteractiveInfo _interactInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

            _interactInfo.root = target.agentObj;
            _interactInfo.objPath = objpath;
            _interactInfo.strParam = strParam;
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRDoubleClickComponent>(_interactInfo);
        }


        //添加双击回调
        public void OnDoubleClick(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            ILuaInteractiveInfo _interactInfo = base.GetInteractiveInfo(nInterativeObjId);

            // Assignment replaces any handler set earlier. The callback gets the owner's insTable,
            // then the path, screen position and world position, and a nil callback is skipped.
            _interactInfo.OnDbClick = (objPath, ScreenPos, WorldPos) =>
            {
                callback?.Call(Owner.insTable, objPath, ScreenPos, WorldPos);
            };

            // The info must already exist for this id, so OnDoubleClick only works on an id
            // returned by AddDoubleClick.
            base.GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRDoubleClickComponent>(nInterativeObjId, _interactInfo, strAxisKeyName);
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void DeleteDoubleClick(int nInterativeObjId)
        {
            RemoveComponent<ISRDoubleClickComponent>(nInterativeObjId);
        }
    }
}
