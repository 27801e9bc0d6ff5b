/*
 * Lists three ray-cast kinds for object selection; as a plain enum, CastElement is 0,
 * CastElementByPart is 1 and DropElement is 2.
 */
using UnityEngine;
using System.Xml.Serialization;
using SRInputDeviceLib;
using SRInputPerformanceLib;
using SRPerformance.Core;
using UnityEngine.Profiling;
using SRInputEventSystemLib;
using SRPerformance.Common;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 对象选中的时候发生的射线类型
    /// </summary>
    public enum RaycastType
    {
        CastElement,
        CastElementByPart,
        DropElement
    }
}
