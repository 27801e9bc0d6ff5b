/*
 * Fluent trajectory setup: the path, duration, delay and target setters each return
 * ITrajectoryExtern so they can be chained.
 */
using SRInteractiveBaseLib;
using System.Collections.Generic;
using UnityEngine;

namespace SRTransitionsLib
{
    public interface ITrajectoryExtern
    {
        ITrajectoryExtern SetPath(List<Vector3> path);

        ITrajectoryExtern SetDuringtime(float duringtime);

        ITrajectoryExtern SetDelay(float delayTime);

        ITrajectoryExtern SetTarget(Transform target);
    }
}
