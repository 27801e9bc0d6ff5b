/*
 * Exposes part-slider interaction to Lua. AddSlider registers an ISRPartSliderComponent at a path
 * under an agent's object and returns its interactive id. The other methods take that id to set
 * the Lua slide callback, an axis range, the enabled state and multi-handle support, or to remove
 * the component. OnSlider wraps the Lua function in the info's OnSlider delegate and registers the
 * info with the manager for an axis key.
 */
using UnityEngine;
using AgentSystem;
using AgentAttributeInCSharp;
using SRInputInteractiveLib;
using ASEInteractive;
using Autofac;

namespace AgentSystemExtension
{
    public class AgentComponent_InteractiveSliderEx : AgentComponent_InteractiveBase
	{
		/// <summary>
		/// 增加滑动碰撞体
		/// </summary>
		/// <param name="id">智能体id</param>
		/// <param name="objpath">在智能体上的相对路径</param>
		/// <param name="strParam">备用扩展字段</param>
		/// <returns>互动id</returns>
		[AgentAttriInFunction]
		public int AddSlider(ulong id, string objpath, string strParam)
		{
			// As in the shake variant, the ulong agent id is cast to int, and strParam is stored
			// on the info but not read here.
			var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentById((int)id);
			var param = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
			param.root = agent.agentObj;
			param.objPath = objpath;
			param.strParam = strParam;
			return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRPartSliderComponent>(param);
		}

		[AgentAttriInFunction]
		public void OnSlider(int nInterativeObjId, string strAxisKeyName, NLua.LuaFunction callback)
		{
			var param = GetInteractiveInfo(nInterativeObjId);
			// The event's strParam is dropped. Lua receives the path, position, percent, status
			// and focus flag after the instance table.
			param.OnSlider = delegate (string strPath, Vector3 pos, float percent, string sliderStatus, bool isFocus, string strParam) {
				//注意此处需要使用table实例化，否则修改user会报错，导致后续的callback不会继续调用
				callback?.Call(Owner.insTable, strPath, pos, percent, sliderStatus, isFocus);
			};
			GetInteractiveMgr(nInterativeObjId).SetCallBack<ISRPartSliderComponent>(nInterativeObjId, param, strAxisKeyName);
		}

		[AgentAttriInFunction]
		public void SetPartSliderRange(int nInterativeObjId, int axisIndex, float max, float min)
		{
			// Note the argument order: max comes before min, both here and in the manager call.
			DependencyInjection.Container.Resolve<IInteractiveMgr>().SetPartSliderRange(nInterativeObjId, axisIndex, max, min);
		}

		[AgentAttriInFunction]
		public void SetEnable(int nInterativeObjId, bool bEnable)
		{
			DependencyInjection.Container.Resolve<IInteractiveMgr>().SetInteractiveComponentControl<ISRPartSliderComponent>(nInterativeObjId, bEnable);
		}
		/// <summary>
		/// 删除滑动组件
		/// </summary>
		/// <param name="nInterativeObjId">互动id</param>
		[AgentAttriInFunction]
		public void DeletePartSliderComponent(int nInterativeObjId)
		{
			this.RemoveComponent<ISRPartSliderComponent>(nInterativeObjId);
		}

		[AgentAttriInFunction]
		public void SetMutilHandleControlSupport(int nInterativeObjId, bool isSupport)
		{
			DependencyInjection.Container.Resolve<IInteractiveMgr>().SetMutilHandleControlSupport<ISRPartSliderComponent>(nInterativeObjId, isSupport);
		}
	}

}
