/*
 * Lets Lua scripts attach shake detection to an object under an agent and receive its shake
 * events. AddShake fills an interactive-info object resolved from the container, registers an
 * ISRShakeComponent with the interactive manager and returns the interactive id. OnShakeBegin,
 * OnShake and OnShakeEnd take that id, set one event delegate on the info from GetInteractiveInfo
 * and register the info again for an axis key. Each delegate passes Owner.insTable as the first
 * Lua argument. DeleteShakeListener removes the component through the base class.
 */
using UnityEngine;
using AgentSystem;
using SRInputInteractiveLib;
using ASEInteractive;
using Autofac;

using AgentAttributeInCSharp;

namespace AgentSystemExtension
{
	/// <summary>
	/// 晃动互动芯片
	/// </summary>
	internal class AgentComponent_InteractiveShake : AgentComponent_InteractiveBase
	{
		/// <summary>
		/// 增加晃动碰撞体
		/// </summary>
		/// <param name="id">智能体id</param>
		/// <param name="objpath">在智能体上的相对路径</param>
		/// <param name="strParam">备用扩展字段</param>
		/// <returns>互动id</returns>
		[AgentAttriInFunction]
		public int AddShake(ulong id, string objpath, string strParam)
		{
			// The ulong agent id is cast to int before the lookup, so only ids in int range map to
			// themselves.
			var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
			var param = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
			param.root = agent.agentObj;
			param.objPath = objpath;
			param.strParam = strParam;
			return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRShakeComponent>(param);
		}

		[AgentAttriInFunction]
		public void OnShakeBegin(int nInterativeObjId, string strAxisKeyName, NLua.LuaFunction callback)
		{
			var param = GetInteractiveInfo(nInterativeObjId);
			// The null check runs only when the event fires, so a nil Lua callback still registers
			// a handler that does nothing. The event's strParam is not passed on to Lua.
			param.OnShakeBegin = delegate(string objPath, string eventType, Vector3 value, Vector3 offset, float process, bool isFocuse, string strParam)
			{
				if (callback == null) return;
				callback.Call(Owner.insTable, objPath, eventType, value, offset, process, isFocuse);
			};
			GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRShakeComponent>(nInterativeObjId, param, strAxisKeyName);
		}

		[AgentAttriInFunction]
		public void OnShake(int nInterativeObjId, string strAxisKeyName, NLua.LuaFunction callback)
		{
			var param = GetInteractiveInfo(nInterativeObjId);
			param.OnShake  = delegate(string objPath, string eventType, Vector3 value, Vector3 offset, float process, bool isFocuse, string strParam)
			{
				if (callback == null) return;
				callback.Call(Owner.insTable, objPath, eventType, value, offset, process, isFocuse);
			};
			// Each On* method changes one delegate and then registers the whole info again with
			// SetCallBack for the given axis key.
			GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRShakeComponent>(nInterativeObjId, param, strAxisKeyName);
		}

		[AgentAttriInFunction]
		public void OnShakeEnd(int nInterativeObjId, string strAxisKeyName, NLua.LuaFunction callback)
		{
			var param = GetInteractiveInfo(nInterativeObjId);
			param.OnShakeEnd = delegate(string objPath, string eventType, Vector3 value, Vector3 offset, float process, bool isFocuse, string strParam)
			{
				if (callback == null) return;
				callback.Call(Owner.insTable, objPath, eventType, value, offset, process, isFocuse);
			};
			GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRShakeComponent>(nInterativeObjId, param, strAxisKeyName);
		}

		[AgentAttriInFunction]
		public void SetShakeAngleLimit(int nInterativeObjId, float angle)
		{
			DependencyInjection.Container.Resolve<IInteractiveMgr>().SetShakeAngleLimit(nInterativeObjId, angle);
		}

		/// <summary>
		/// 删除晃动检测
		/// </summary>
		/// <param name="nInterativeObjId"></param>
		[AgentAttriInFunction]
		public void DeleteShakeListener(int nInterativeObjId)
		{
			this.RemoveComponent<ISRShakeComponent>(nInterativeObjId);
		}
	}

}
