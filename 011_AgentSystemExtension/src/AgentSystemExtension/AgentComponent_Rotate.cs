/*
 * Gives an agent a rotate performance and lets Lua configure it. OnRotate creates an
 * ISRRotateComponent on the agent's object, sets a null callback for the "mastercontrol0" axis key
 * and sets the rotate axes to RotateType.Camera. Every other method looks the performance up by
 * Owner.agentObj, so they depend on OnRotate having created it. RemoveRotate and OnDestroy both
 * delete it.
 */
using UnityEngine;
using AgentSystem;
using AgentAttributeInCSharp;
using SRInputPerformanceLib;
using SRInputInteractiveLib;

namespace AgentSystemExtension
{
    /// <summary>
    /// AgentComponent_Rotate
    /// </summary>
    public class AgentComponent_Rotate : AgentComponentBase
    {
        /// <summary>
        /// 转动
        /// </summary>
        [AgentAttriInFunction]
        public void OnRotate()
        {
            int performanceId = 0;
            // The out id is used only for the next two lookups in this method; later calls find
            // the performance by the agent object.
            SRPerformanceFacade.CreatePerformance<ISRRotateComponent>(Owner.agentObj, "", out performanceId);
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(performanceId).SetCallBack("mastercontrol0", null);
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(performanceId).SetRotateAxies(RotateType.Camera);
        }

        [AgentAttriInFunction]
        public void SetRotateCallBack(string strAxisKeyName, NLua.LuaFunction callback)
        {
            // The data argument from the performance is ignored, so Lua receives only the instance
            // table.
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(Owner.agentObj).SetCallBack(strAxisKeyName, data => {
                callback.Call(Owner.insTable);
            });
        }

        [AgentAttriInFunction]
        public void SetRotateRange(int RotatePlane, float min, float max) {

            // RotatePlane comes from Lua as an int and is cast to RotateType, the same way
            // SetRotateAxies casts its argument.
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(Owner.agentObj).SetAngleRange((RotateType)RotatePlane, min, max);
        }
        [AgentAttriInFunction]
        public void RemoveRotate()
        {
            SRPerformanceFacade.DelPerformance<ISRRotateComponent>(Owner.agentObj);
        }

        [AgentAttriInFunction]
        public void SetEnable(bool bEnable) {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(Owner.agentObj).SetEnableCtrl(bEnable);
        }

        [AgentAttriInFunction]
        public void SetRotateAxies(int rotateAxies)
        {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(Owner.agentObj).SetRotateAxies((RotateType)rotateAxies);
        }

        [AgentAttriInFunction]
        public void SetPlaneRotateEnable()
        {
            SRPerformanceFacade.GetPerformance<ISRRotateComponent>(Owner.agentObj).SetPlaneRotateEnable();
        }

        public override void OnDestroy()
        {
            // The performance is deleted after the base teardown has run, whether or not
            // RemoveRotate was already called.
            base.OnDestroy();
            SRPerformanceFacade.DelPerformance<ISRRotateComponent>(Owner.agentObj);
        }
    }
}
