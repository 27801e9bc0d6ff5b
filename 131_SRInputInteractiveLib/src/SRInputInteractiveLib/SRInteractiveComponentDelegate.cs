using MinoLix.VLEventSystems;
using SRInputPerformanceLib;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 单击
    /// </summary>
    public delegate void OnClickHandle(SRVLCustomEventData data);

    /// <summary>
    /// 双击
    /// </summary>
    public delegate void OnDoubleClickHandle(SRVLCustomEventData data);
}
