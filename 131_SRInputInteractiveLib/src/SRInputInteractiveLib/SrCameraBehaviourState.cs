/*
 * Two camera roaming states; IDLE is the default value (0) and Active is 1.
 */
using SRInputDeviceLib;
using SRInputPerformanceLib;
using SRPerformance.Core;
using UnityEngine;

namespace SRInputInteractiveLib
{
    /// <summary>
    /// 摄像机转换漫游的状体
    /// </summary>
    public enum SrCameraBehaviourState
    {
        IDLE,
        Active
    }
}
