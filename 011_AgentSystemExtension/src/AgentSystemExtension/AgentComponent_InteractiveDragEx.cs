/*
 * Gives Lua control over dragging agent objects. AddDrag or AddAutoReleaseDrag fills an
 * interactive info with the agent's object, a child path and a parameter string, registers a move
 * component with the IInteractiveMgr, and returns the interactive id. The begin, drag and end
 * methods then hang Lua callbacks on the info stored for that id and pass it back to the manager
 * with an axis key, so they need an id from an earlier Add call. The remaining methods forward
 * per-id settings to the manager, which is resolved from the container on every call: bounds,
 * plane, limit and prison areas, ignore lists and speed sampling.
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

    //拖拽Agent
    internal class AgentComponent_InteractiveDragEx : AgentComponent_InteractiveBase
    {

        //获取 移动 Prefab

        //  id   特性对象id
        //objpath  路径
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int AddDrag(ulong id, string objpath, string strParam)
        {
            // The ulong id is narrowed to int for the lookup, so it must fit in the int range.
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)id);

            ILuaInteractiveInfo _interactInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

            _interactInfo.root = target.agentObj;
            _interactInfo.objPath = objpath;
            _interactInfo.strParam = strParam;
            // The manager's return value goes back to Lua as the id that the nInterativeObjId
            // parameters below expect.
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRMoveComponent>(_interactInfo);
        }

        /// <summary>
        /// As in AddDrag, strParam is copied into the info, so drag callbacks on this kind
        /// receive the supplied parameter.
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int AddAutoReleaseDrag(ulong id, string objpath, string strParam)
        {
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)id);

            ILuaInteractiveInfo _interactInfo = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();

            _interactInfo.root = target.agentObj;
            _interactInfo.objPath = objpath;
            _interactInfo.strParam = strParam;

            // The setup is the same as in AddDrag, but the component is registered through
            // AddPerformanceAutoReleaseInteractive.
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceAutoReleaseInteractive<ISRMoveComponent>(_interactInfo);
        }


        //开始拖拽回调
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void OnBeginDrag(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            ILuaInteractiveInfo _interactInfo = base.GetInteractiveInfo(nInterativeObjId);

            // Assignment replaces any begin handler set earlier for this id. The Lua function
            // receives the owner's insTable followed by the six values the manager passes, and a
            // nil callback makes the handler do nothing.
            _interactInfo.OnDragBegin = (strPath, eventType, pos, offset,isFocus, strParam) =>
            {
                callback?.Call(Owner.insTable, strPath, eventType, pos, offset, isFocus, strParam);
            };

            // Hands the updated info and the axis key to the manager for this id; each of the
            // three callback methods repeats this call after changing its handler.
            base.GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRMoveComponent>(nInterativeObjId, _interactInfo, strAxisKeyName);
        }

        //拖拽时回调
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void OnDrag(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            ILuaInteractiveInfo _interactInfo = base.GetInteractiveInfo(nInterativeObjId);

            // Wired the same way as OnBeginDrag. Only the OnDrag handler is replaced, so handlers
            // set through the other two methods stay on the info.
            _interactInfo.OnDrag = (strPath, eventType, pos, offset, isFocus, strParam) =>
            {
                callback?.Call(Owner.insTable, strPath, eventType, pos, offset, isFocus, strParam);
            };

            base.GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRMoveComponent>(nInterativeObjId, _interactInfo, strAxisKeyName);
        }

        //结束拖拽回调
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void OnEndDrag(int nInterativeObjId, string strAxisKeyName, LuaFunction callback)
        {
            ILuaInteractiveInfo _interactInfo = base.GetInteractiveInfo(nInterativeObjId);

            // Follows the same pattern for the end of a drag, leaving the begin and drag handlers
            // on the info untouched.
            _interactInfo.OnDragEnd = (strPath, eventType, pos, offset, isFocus,strParam) =>
            {
                callback?.Call(Owner.insTable, strPath, eventType, pos, offset, isFocus, strParam);
            };

            base.GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRMoveComponent>(nInterativeObjId, _interactInfo, strAxisKeyName);
        }

        //设置拖拽范围
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetBounds(int nInterativeObjId, Vector3 center, Vector3 size)
        {
            // Unlike the callback methods, this setter and the ones after it do not read the
            // stored info; they pass the id straight to the manager.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMoveBounds(nInterativeObjId, center, size);
        }

        //设置拖拽平面
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetMovePlane(int nInterativeObjId, int planeType, Vector3 point)
        {
            // planeType is an int code passed through unchanged; the other overload takes the
            // plane's normal vector instead.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMovePlane(nInterativeObjId, planeType, point);
        }

        //设置拖拽平面
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetMovePlane(int nInterativeObjId, Vector3 normal, Vector3 point)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMovePlane(nInterativeObjId, normal, point);
        }

        //设置拖拽脚本可用
        //nInterativeObjId  交互Id
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetEnable(int nInterativeObjId, bool bEnable)
        {
            // The generic type argument limits the toggle to the move component of this id.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetInteractiveComponentControl
                <ISRMoveComponent>(nInterativeObjId, bEnable);
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void DeleteDrag(int nInterativeObjId)
        {
            // RemoveComponent is given the move component type, the same type the Add methods
            // registered.
            RemoveComponent<ISRMoveComponent>(nInterativeObjId);
        }

        //拖拽移动是否释放攀爬（适用于中间场景物品拖拽）
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetMoveComponentClimbEnable(int nInterativeObjId, bool enable)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMoveComponentClimbEnable(nInterativeObjId, enable);   
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public int? AddLimitArea(int nInterativeObjId, int type, Vector2 min, Vector2 max)
        {
            // The int? return lets the manager report no area, which reaches Lua as nil.
            // RemoveLimitArea takes an area id to drop a single area, while ClearLimitArea drops
            // all areas for the id.
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddLimitArea(nInterativeObjId, type, min, max);
        }


        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveLimitArea(int nInterativeObjId, int areaId)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RemoveLimitArea(nInterativeObjId, areaId);

        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void ClearLimitArea(int nInterativeObjId)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().ClearLimitArea(nInterativeObjId);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void AddIgnoreObject(int nInterativeObjId, ulong targetId)
        {
            // The target is looked up as in AddDrag, and its agentObj, not the id, is what the
            // manager receives.
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)targetId);
            DependencyInjection.Container.Resolve<IInteractiveMgr>().AddIgnoreObject(nInterativeObjId, target.agentObj);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void RemoveIgnoreObject(int nInterativeObjId, ulong targetId)
        {
            // The lookup must resolve to the same agent as in AddIgnoreObject, so the manager is
            // given the same object to find.
            Agent target = AgentSystem.singleton.manager.GetAgentById((int)targetId);
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RemoveIgnoreObject(nInterativeObjId, target.agentObj);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void ClearIgnoreList(int nInterativeObjId)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().ClearIgnoreList(nInterativeObjId);
        }

        //设置模型移动速度的显示方式数据    0移动方向上的速度   1世界坐标上x方向的速度 2世界坐标上y方向的速度  3世界坐标上z方向的速度
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetTypeOfGetMoveSpeed(int id, int nType)
        {
            // nType follows the codes listed above; this method passes other values on without
            // checking them.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetTypeOfGetMoveSpeed(id, nType);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetIsKeepOriginalOffset(int id, bool isKeep)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetIsKeepOriginalOffset(id, isKeep);
        }

        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetMoveIgnorePartsByPath(int id, LuaTable pathTable)
        {
            // The Lua table of paths is converted to a string array because the manager takes an
            // array.
            var strPathArray = pathTable.LuaTable2Array<string>();

            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMoveIgnorePartsByPath(id, strPathArray);
        }

        //设置获取模型移动速度的时间间隔
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetTimeLengthToGetSpeed(int nInterativeObjId, float length)
        {
            // length is forwarded unchanged, with no range check here.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetTimeLengthToGetSpeed(nInterativeObjId, length);
        }

        //设置是否启用获取模型移动速度
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void EnableTimespeed(int nInterativeObjId, bool enable)
        {
            // Forwards to EnableDragTimespeed, whose name differs from this Lua-facing one.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().EnableDragTimespeed(nInterativeObjId, enable);
        }

		//设置拖拽限制区域
		[AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetPrisonLimit(int nInterativeObjId, Vector3 center, Vector3 size,Vector3 anchor, Vector3 angle)
        {
            // The four vectors are passed through in the order center, size, anchor, angle.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetPrisonLimit(nInterativeObjId,center,size,anchor,angle);
        }

        //清理拖拽限制区域
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void ClearPrisonLimit(int nInterativeObjId)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().ClearPrisonLimit(nInterativeObjId);
        }

        //设置拖拽限制区域开关
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetPrisonLock(int nInterativeObjId, bool isLock)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetPrisonLock(nInterativeObjId, isLock);
        }

        //设置拖拽多指控制模式（适用于中控的某些可交互物品拖拽可以使用两个手柄控制，需要将多指模式打开并且在对应的拖拽代码里加上 拖拽回调后的操作，参考中控转钥匙代码）
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetMutilHandleControlSupport(int nInterativeObjId, bool isSupport)
        {
            // The generic type argument limits the multi-handle setting to the move component of
            // this id.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMutilHandleControlSupport<ISRMoveComponent>(nInterativeObjId, isSupport);
        }
    }
}
