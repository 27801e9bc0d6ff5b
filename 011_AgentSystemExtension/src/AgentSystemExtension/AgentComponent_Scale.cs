/*
 * Gives an agent a scale performance and exposes its settings to Lua. OnScale creates an
 * ISRScaleComponent on the agent's object and sets a null callback for the "mastercontrol0" axis
 * key. The other methods find that performance by Owner.agentObj, so OnScale must run first.
 * RemoveScale deletes it on demand, and OnDestroy deletes it when the component is destroyed.
 */
using UnityEngine;
using AgentSystem;
using AgentAttributeInCSharp;
using SRInputPerformanceLib;
using SRInputInteractiveLib;


namespace AgentSystemExtension
{
    /// <summary>
    /// AgentComponent_Scale
    /// </summary>
    public class AgentComponent_Scale : AgentComponentBase
    {
        /// <summary>
        /// OnScale
        /// </summary>
        [AgentAttriInFunction]
        public void OnScale()
        {
            int performanceId;
            // The out id is not used; the new performance is configured directly through the
            // return value.
            SRPerformanceFacade.CreatePerformance<ISRScaleComponent>(Owner.agentObj, "", out performanceId).SetCallBack("mastercontrol0", null);
        }

        [AgentAttriInFunction]
        public void SetScaleCallBack(string strAxisKeyName, NLua.LuaFunction callback)
        {
            SRPerformanceFacade.GetPerformance<ISRScaleComponent>(Owner.agentObj).SetCallBack(strAxisKeyName, data => {
                // The performance's data argument is ignored, and the Lua callback gets only the
                // instance table.
                callback.Call(Owner.insTable);
            });
        }


        [AgentAttriInFunction]
        public void SetScaleRange(Vector3 min, Vector3 max) {
            // Here min comes before max, unlike the argument order of the slider range setter.
            SRPerformanceFacade.GetPerformance<ISRScaleComponent>(Owner.agentObj).SetScaleRange(min, max);
        }

        [AgentAttriInFunction]
        public void SetScaleSpeed(float speed)
        {
            SRPerformanceFacade.GetPerformance<ISRScaleComponent>(Owner.agentObj).SetScaleSpeed(speed);
        }

        [AgentAttriInFunction]
        public void RemoveScale()
        {
            SRPerformanceFacade.DelPerformance<ISRScaleComponent>(Owner.agentObj);
        }

        [AgentAttriInFunction]
        public void SetEnable(bool bEnable) {
            SRPerformanceFacade.GetPerformance<ISRScaleComponent>(Owner.agentObj).SetEnableCtrl(bEnable);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            SRPerformanceFacade.DelPerformance<ISRScaleComponent>(Owner.agentObj);
        }
    }

}
