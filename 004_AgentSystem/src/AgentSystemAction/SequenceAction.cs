/*
 * Plays child actions one after another, waiting on each handle until that child leaves Running.
 * Stopping the sequence also stops the child currently running, and an empty list finishes at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AgentSystemAction
{
    /// <summary>
    /// 执行一系列异步方法
    /// </summary>
    public class SequenceAction : AsyncActionBase
    {
        protected List<IAsyncAction> mActionList = new List<IAsyncAction>();

        public SequenceAction(List<IAsyncAction> actionList) : base()
        {
            // Keeps the caller's list itself, not a copy.
            mActionList = actionList;
        }

        protected override void OnStart()
        {
            base.OnStart();
            RunActionCoroutine(SequenceRoutine());
        }

        protected virtual IEnumerator SequenceRoutine()
        {
            foreach (var action in mActionList)
            {
                yield return action.Play();
            }
        }
    }
}
