/*
 * Wraps an enumerator as an action. Play runs it on the controller, and when it ends the action
 * stops with the last yielded value as its result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AgentSystemAction
{
    public class RoutineAction : AsyncActionBase
    {
        new public class Param:ParamBase
        {
            public Param()
            {
            }
        }

        public RoutineAction(IEnumerator routine) : base()
        {
            mRoutine = routine;
        }

        protected IEnumerator mRoutine;

        /// <summary>
        /// A finished iterator yields nothing more, so give a fresh one before playing again.
        /// </summary>
        public void SetRoutine(IEnumerator routine)
        {
            mRoutine = routine;
        }

        protected override void OnStart()
        {
            base.OnStart(); 
            RunActionCoroutine(mRoutine);
        }
    }
}
