/*
 * Exposes mouse-to-world position lookups through ILuaInteractiveUtilcs by passing both overloads
 * unchanged to SRInteractiveUtils. The bool result and the out position come straight from that
 * call.
 */
namespace ASEInteractive
{
    using Autofac;
    using SRInputInteractiveLib;
    using UnityEngine;
    [RegisterAttribute(Singleton = true)]
    public class CInteractiveUtil : ILuaInteractiveUtilcs
    {
        public bool GetMousePointWorldPosition(out Vector3 WorldPosition)
        {
            return SRInteractiveUtils.GetMousePointWorldPosition(out WorldPosition);
        }

        public bool GetMousePointWorldPosition(Vector3 point1, Vector3 point2, Vector3 point3, out Vector3 WorldPosition)
        {
            return SRInteractiveUtils.GetMousePointWorldPosition(point1, point2, point3, out WorldPosition);
        }
    }
}
