/*
 * Lua-facing wrappers over the interactive manager's ray-casting features for gamepads. Almost
 * every method resolves IInteractiveMgr from the container on each call and forwards its
 * arguments, keyed by an interactive id. BindGuideLineComponent instead registers a guide-line
 * view component rooted on a gamepad's object and returns the new id. PadInitFinish subscribes to
 * gamepad creation rather than calling the manager. The getters return the mode, gravity, velocity
 * and first hit. The setters cover layers, colours, line width, segment length and line
 * visibility.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using AgentSystem;
using SRInputInteractiveLib;
using ASEInteractive;
using Autofac;
using NLua;
using SRInputEventSystemLib;
using SRInputDeviceLib;

using AgentAttributeInCSharp;

namespace AgentSystemExtension
{
    public class AgentComponent_PadRaycaster : AgentComponent_InteractiveBase
    {
        [AgentAttriInFunction]
        public void AddRaycastMethod(int nInterativeObjId, string mode, string method)
        {
            // Mode and method are strings that the manager interprets; RemoveRaycastMethod takes
            // the same pair.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().AddRaycastMethod(nInterativeObjId, mode, method);
        }

        [AgentAttriInFunction]
        public int BindGuideLineComponent(int padID)
        {
            // The pad's own object is the root and the path is empty, so the component is
            // registered on the pad object itself; strParam is left empty as well.
            GameObject obj = SRVLInputManager.GetGamePad(padID).gameobject;
            var param = DependencyInjection.Container.Resolve<ILuaInteractiveInfo>();
            param.root = obj;
            param.objPath = "";
            param.strParam = "";
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().AddPerformanceInteractive<ISRGuideLineViewComponent>(param);
        }

        [AgentAttriInFunction]
        public Vector3 GetFirstHitPoint(int nInterativeObjId)
        {
            // The manager's result is read through .Value. If that result is a nullable with no
            // value, this throws instead of returning a default point.
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetFirstHitPoint(nInterativeObjId).Value;
        }

        [AgentAttriInFunction]
        public RaycastResult GetFirstResult(int nInterativeObjId)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetFirstResult(nInterativeObjId);
        }

        [AgentAttriInFunction]
        public Vector3 GetRaycastGravity(int nInterativeObjId)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetRaycastGravity(nInterativeObjId);
        }

        [AgentAttriInFunction]
        public SRRaySegmentGeneratorMode GetRaycastMode(int nInterativeObjId)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetRaycastMode(nInterativeObjId);
        }

        [AgentAttriInFunction]
        public float GetRaycastVelocity(int nInterativeObjId)
        {
            return DependencyInjection.Container.Resolve<IInteractiveMgr>().GetRaycastVelocity(nInterativeObjId);
        }

        [AgentAttriInFunction]
        public void PadInitFinish(LuaFunction callback)
        {
            // Each call adds another handler to a static event, so calling PadInitFinish twice
            // makes the Lua callback run twice for each gamepad created. The handler receives the
            // hand id of the new pad.
            MinoLixInputListener.OnAfterCreateGamePadFinish += (int handid)=> {
               
                Debug.Log("init gamepad");
                // A nil Lua function is allowed: the log line still prints, but nothing is called.
                if (callback != null)
                {
                    callback.Call(handid);
                }

            };
        }

        [AgentAttriInFunction]
        public void RemoveAllMethod(int nInterativeObjId)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RemoveAllMethod(nInterativeObjId);
        }

        [AgentAttriInFunction]
        public void RemoveModelMethod(int nInterativeObjId, string type)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RemoveModelMethod(nInterativeObjId, type);
        }

        [AgentAttriInFunction]
        public void RemoveRaycastMethod(int nInterativeObjId, string mode, string method)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().RemoveRaycastMethod(nInterativeObjId, mode, method);
        }

        [AgentAttriInFunction]
        public void SetBarrierLayerMask(int nInterativeObjId, int layerMask)
        {
            // The int from Lua becomes a LayerMask through Unity's implicit conversion, so it is a
            // bit mask and not a layer index. For example, 1 << 8 = 256 selects only layer 8.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetBarrierLayerMask(nInterativeObjId, (LayerMask)layerMask);
        }

        /// <summary>
        /// Alpha defaults to 1, so Lua can pass only r, g and b for an opaque barrier colour.
        /// SetDefaultLineColor has no such default.
        /// </summary>
        [AgentAttriInFunction]
        public void SetBarrierLineColor(int nInterativeObjId, float r, float g, float b, float a = 1f)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetBarrierLineColor(nInterativeObjId, r, g, b, a);
        }

        [AgentAttriInFunction]
        public void SetDefaultLineColor(int nInterativeObjId, float r, float g, float b, float a)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetDefaultLineColor(nInterativeObjId, r, g, b, a);
        }

        [AgentAttriInFunction]
        public void SetLineWidth(int nInterativeObjId, float wide)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetLineWidth(nInterativeObjId, wide);
        }

        [AgentAttriInFunction]
        public void SetRaycastGravity(int nInterativeObjId, Vector3 gravity)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetRaycastGravity(nInterativeObjId, gravity);
        }

        /// <summary>
        /// Unlike the two int mask setters, this method takes a LayerMask directly. oppositeLayer
        /// is passed through for the manager to interpret.
        /// </summary>
        [AgentAttriInFunction]
        public void SetRaycastLayer(int nInterativeObjId, LayerMask layer, bool oppositeLayer)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetRaycastLayer(nInterativeObjId, layer, oppositeLayer);
        }

        /// <param name="mode">direct、parabola</param>
        [AgentAttriInFunction]
        public void SetRaycastMode(int nInterativeObjId, string mode)
        {
            // The string is passed on as is. GetRaycastMode returns the manager's
            // SRRaySegmentGeneratorMode value, not this string.
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetRaycastMode(nInterativeObjId, mode);
        }

        [AgentAttriInFunction]
        public void SetRaycastVelocity(int nInterativeObjId, float speed)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetRaycastVelocity(nInterativeObjId, speed);
        }

        [AgentAttriInFunction]
        public void SetSegmentLength(int nInterativeObjId, float length)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetSegmentLength(nInterativeObjId, length);
        }

        [AgentAttriInFunction]
        public void SetShowLineEnable(int nInterativeObjId, bool enable)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetShowLineEnable(nInterativeObjId, enable);
        }

        [AgentAttriInFunction]
        public void SetShowLineOnHit(int nInterativeObjId, bool bHit)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetShowLineOnHit(nInterativeObjId, bHit);
        }

        [AgentAttriInFunction]
        public void SetTargetLayerMask(int nInterativeObjId, int layerMask)
        {
            DependencyInjection.Container.Resolve<IInteractiveMgr>().SetTargetLayerMask(nInterativeObjId, (LayerMask)layerMask);
        }
    }

}
