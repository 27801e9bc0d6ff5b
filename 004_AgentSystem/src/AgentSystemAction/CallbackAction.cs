/*
 * Action finished from outside. OnStart runs Invoker, which must be set before Play. The action
 * stays Running until SignalStop is called, and SignalStop's argument becomes the operation's
 * result.
 */
using System;
using UnityEngine;

namespace AgentSystemAction
{
    /*
     * 该异步方法用于包装回调可作为中断条件的异步操作
    */
    public class CallbackAction : AsyncActionBase
    {
        new public class Param : ParamBase
        {
            public Param() { }
        }
        protected Action mInvoker;
        public Action Invoker
        {
            set
            {
                mInvoker = value;
            }
            get
            {
                return mInvoker;
            }
        }

        public void SignalStop(object result = null)
        {
            // Ignored unless Running, so a late or repeated signal cannot overwrite the result of
            // a finished play.
            if (Status == ActionStatus.Running)
            {
                mActionOper.result = result;
                Status = ActionStatus.Stop;
            }
        }

        protected override void OnStart()
        {
            if (Invoker == null)
            {
                throw new InvalidOperationException(
                    "Invoker can not be null in CallbackAction");
            }
            base.OnStart();
            Invoker?.Invoke();
        }
    }
}
