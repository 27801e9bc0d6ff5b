/*
 * Forwards two global interaction settings from Lua to the IInteractiveMgr, which is resolved from
 * the container on each call: whether climbing is enabled, and a performance mode given by name.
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

    public class AgentComponent_InteractiveConfig  : AgentComponent_InteractiveBase
    {

        //是否开启攀爬系统
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void SetGlobalClimbEnable(bool enable)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetGlobalClimbEnable(enable);   
        }

		[AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.ENABLE)]
        public void TransformPerformanceMode(string mode)
		{
			DependencyInjection.Container.Resolve<IInteractiveMgr>().TransformPerformanceMode(mode);
		}
    }
}
