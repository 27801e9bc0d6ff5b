/*
 * Path-moving follow behaviour. A path is given as a global or local point list with a duration
 * and optional easing (Unset by default). StartMove and StopMove run it, and plain Action
 * properties hold the start, update and finish hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRRpgCameraControlLib
{
    /// <summary>
    /// 路径行走行为
    /// </summary>
    public interface ISRCameraOrbitAction : ISRCameraFollow
    {
        void SetGlobalPath(List<Vector3> globalPos, float duringTime, Ease animationType = Ease.Unset);

        void SetLocalPath(List<Vector3> localPos, float duringTime, Ease animationType = Ease.Unset);

        void StartMove();

        void StopMove();

        Action OnStartAction { get; set; }
        Action OnUpdateAction { get; set; }
        Action OnFinishAction { get; set; }
    }
}
