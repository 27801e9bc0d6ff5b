/*
 * Runs a Lua function as an action. Lua's Run starts it and returns a status table. The coroutine
 * polls that table's keepWaiting once per frame and ends the action when the flag is false or
 * missing, or when no table came back. Stopping asks Lua's Abort to cancel the run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NLua;

namespace AgentSystemAction
{
    /// <summary>
    /// C# 关于AsyncFunction的实现
    /// </summary>
    public class LuaFunctionAction : AsyncActionBase
    {
        LuaTable mAsyncStatus = null;

        public LuaFunctionAction() : base()
        {
        }

        protected override void OnStart()
        {
            RunActionCoroutine(LuaAction(), true);
        }

        IEnumerator LuaAction()
        {
            mAsyncStatus = AgentContext.Instance.AsyncRun(GetParam<Param>()?.luaFunction, GetParam<Param>()?.luaParams);
            while (mAsyncStatus != null && (mAsyncStatus["keepWaiting"] != null && (bool)mAsyncStatus["keepWaiting"]))
            {
                yield return null;
            }
            yield break;
        }

        protected override void OnStop() 
        {
            AgentContext.Instance.AsyncAbort(mAsyncStatus);
        }

        new public class Param : ParamBase
        {
            public LuaFunction luaFunction;
            public object[] luaParams;
            public Param()
            {
                // With DirectPlay, replaying while running starts another Lua run without aborting
                // the previous one.
                interuptMode = InteruptMode.DirectPlay;
            }
        }
    }
}
