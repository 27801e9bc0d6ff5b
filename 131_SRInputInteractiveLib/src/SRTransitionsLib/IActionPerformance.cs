/*
 * Declares a parameterless callback and a contract whose start, update and finish hooks each
 * return IActionPerformance, so the calls can be chained.
 */
using System;

namespace SRTransitionsLib
{
    /// <summary>
    /// 相机漫游Action的Callback
    /// </summary>
    public delegate void ActionCallBack();

    public interface IActionPerformance
    {
        Type GetEventComponent();

        IActionPerformance OnStartAction(ActionCallBack callBack);

        IActionPerformance OnUpdateAction(ActionCallBack callBack);

        IActionPerformance OnFinishAction(ActionCallBack callBack);
    }
}
