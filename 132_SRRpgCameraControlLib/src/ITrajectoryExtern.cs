/*
 * Declares a fluent trajectory setup: each setter returns ITrajectoryExtern, so the path,
 * duration, delay and target calls can be chained.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SRRpgCameraControlLib {
  public interface ITrajectoryExtern {
    ITrajectoryExtern SetPath(List<Vector3> path);
    ITrajectoryExtern SetDuringtime(float duringtime);
    ITrajectoryExtern SetDelay(float delayTime);
    ITrajectoryExtern SetTarget(Transform target);
  }
}
