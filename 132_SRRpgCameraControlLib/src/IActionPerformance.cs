/*
 * Fluent contract for an action's callbacks: each registration returns the performance, so start,
 * update and finish hooks chain.
 */
using System;

namespace SRRpgCameraControlLib
{
    public interface IActionPerformance
    {
        Type GetEventComponent();
        IActionPerformance OnStartAction(ActionCallBack callBack);
        IActionPerformance OnUpdateAction(ActionCallBack callBack);
        IActionPerformance OnFinishAction(ActionCallBack callBack);
    }
}
