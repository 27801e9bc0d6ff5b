/*
 * Handle for one play of an action that can be used as a Unity yield instruction: a coroutine that
 * yields it waits while the owner's status is Running. It carries the result and progress. Its
 * Then methods chain follow-up work by starting a RoutineAction that first waits on this handle.
 */
using System;
using System.Collections;
using UnityEngine;
using NLua;

namespace AgentSystemAction
{
    /* ActionOperation
     * 代表一个Action在执行过程中的状态
     * 可以获取部分执行结果
     * 通过 CustomYieldInstruction 接口支持在协程里执行并等待
     **/
    public class ActionOperation : CustomYieldInstruction
    {
        /// <summary>
        /// 要执行到操作的Action
        /// </summary>
        public IAsyncAction Owner { get; private set; }

        public object result { get; set; }

        public float progress { get; set; }

        public override bool keepWaiting
        {
            // Reads the owner's live status, so a handle from an earlier Play keeps waiting if the
            // action is replayed before it stops.
            get { return Owner.Status == ActionStatus.Running; }
        }

        public ActionOperation(IAsyncAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            Owner = action;
        }

        /// <summary>
        /// 终止Action的执行
        /// </summary>
        public void Stop()
        {
            Owner.Stop();
        }

        /// <summary>
        /// 当Action执行完毕后调用callback
        /// </summary>
        /// <param name="callback"></param>
        /// <returns></returns>
        public ActionOperation ThenDo(Action callback)
        {
            var routine = new RoutineAction(ThenRoutine(callback));
            // Returns the new routine's handle, so chains like a.Play().ThenDo(b).ThenDo(c) wait
            // for each step in turn.
            return routine.Play();
        }
        public ActionOperation Then(LuaFunction callback)
        {
            var routine = new LuaFunctionAction();
            routine.GetParam<LuaFunctionAction.Param>().luaFunction = callback;
            var routine2 = new RoutineAction(ThenRoutine(routine));
            return routine2.Play();
        }

        /// <summary>
        /// 当Action执行完毕后执行下一个Action
        /// </summary>
        /// <param name="nextAction"></param>
        /// <returns></returns>
        public ActionOperation ThenDo(IAsyncAction nextAction)
        {
            var routine = new RoutineAction(ThenRoutine(nextAction));
            return routine.Play();
        }

        IEnumerator ThenRoutine(IAsyncAction nextAction)
        {
            yield return this;
            yield return nextAction.Play();
        }

        IEnumerator ThenRoutine(LuaFunctionAction nextAction)
        {
            yield return this;

            // Passes this action's result as the single Lua argument, or no arguments when the
            // result is null.
            nextAction.GetParam<LuaFunctionAction.Param>().luaParams = result != null ? new object[] { result } : null;
            yield return nextAction.Play();
        }

        IEnumerator ThenRoutine(Action nextAction)
        {
            yield return this;
            // Runs once this action leaves Running, whether it finished or was stopped.
            nextAction?.Invoke();
        }

    }
}
