/*
 * Extends the fluent action contract with a target object, a list of path points, a duration and
 * an easing type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SRRpgCameraControlLib
{
    public interface ICameraActionPreformance : IActionPerformance
    {
        ICameraActionPreformance SetTarget(GameObject target, List<Vector3> paths, float duringtime);
        ICameraActionPreformance SetEase(Ease easetype);
    }
}
