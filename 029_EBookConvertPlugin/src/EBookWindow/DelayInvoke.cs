/*
 * Runs callbacks later on the main loop: after some frames, after some milliseconds, or once a
 * condition holds. New requests wait in a pending list until LateUpdate moves them into the active
 * list, so each is first checked in the next Update. Update invokes every active entry and removes
 * those that fired or threw. Time-based entries use the static frameTime delta and a timeNow stamp
 * taken once per Update, so all of them compare against the same instant in a frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EBookWindow
{
    public class DelayInvoke : MonoBehaviourSingleton<DelayInvoke>
    {
        /// <summary>
        /// While true, each time-based entry adds the last frame's delta to its wait, so paused
        /// frames don't count down; frame and condition entries are unaffected.
        /// </summary>
        public static bool isPause = false;
        static TimeSpan deltaTime;
        /// <summary>
        /// Starting at MaxValue makes the first frameTime call see lastTime later than now, reset
        /// it, and report a zero delta.
        /// </summary>
        static DateTime curTime = DateTime.MaxValue;
        static DateTime lastTime = DateTime.MaxValue;

        public static void frameTime()
        {
            curTime = DateTime.Now;
            if (lastTime > curTime)
            {
                lastTime = DateTime.Now;
            }

            deltaTime = curTime - lastTime;
            lastTime = curTime;
        }

        abstract class DelayAction
        {
            public Action action;
            public abstract bool Invoke();
        }

        class DelayFrameAction : DelayAction
        {
            public int delayFrames;

            public DelayFrameAction(int delayFrames, Action action)
            {
                this.delayFrames = delayFrames;
                this.action = action;
            }
            public override bool Invoke()
            {
                // The decrement comes first, so a count of 1 fires on the first Update that sees
                // the entry, and 0 or a negative count fires there too.
                --delayFrames;
                if (delayFrames <= 0)
                {
                    action();
                    return true;
                }

                return false;
            }
        }

        class DelayTimeAction : DelayAction
        {
            public DateTime initTime;
            public TimeSpan delayTime;
            public static DateTime timeNow;

            public DelayTimeAction(int delayTime, Action action)
            {
                initTime = DateTime.Now;
                // One millisecond is 10000 ticks of 100 ns, so 250 ms becomes 2,500,000 ticks.
                this.delayTime = new TimeSpan(delayTime * 10000L);//1毫秒
                this.action = action;
            }

            public override bool Invoke()
            {
                if (isPause)
                    delayTime += deltaTime;

                if (timeNow - initTime > delayTime)
                {
                    action();
                    return true;
                }

                return false;
            }
        }

        class DelayConditionAction : DelayAction
        {
            public Func<bool> condition;

            public DelayConditionAction(Func<bool> condition, Action action)
            {
                this.condition = condition;
                this.action = action;
            }

            public override bool Invoke()
            {
                // A null condition counts as met, so the action runs at its first check.
                if (condition == null || condition())
                {
                    action();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only Update iterates this list; additions and removals go through the two lists below,
        /// so a callback that schedules more work never changes it mid-iteration.
        /// </summary>
        List<DelayAction> delayActionList = new List<DelayAction>();
        List<DelayAction> delayActionAddList = new List<DelayAction>();
        List<DelayAction> delayActionRemoveList = new List<DelayAction>();

        public void InvokeNextFrame(Action action)
        {
            this.InvokeDelayFrames(1, action);
        }

        /// <summary>
        /// 延迟几帧触发
        /// </summary>
        /// <param name="delayFrames">延迟多少帧</param>
        /// <param name="action">触发事件</param>
        public void InvokeDelayFrames(int delayFrames, Action action)
        {
            if (action == null)
                return;

            delayActionAddList.Add(new DelayFrameAction(delayFrames, action));
        }

        /// <summary>
        /// 延迟时间触发
        /// </summary>
        /// <param name="delayTime">延迟时间，单位毫秒</param>
        /// <param name="action">触发事件</param>
        public void InvokeDelayTime(int delayTime, Action action)
        {
            if (action == null)
                return;

            delayActionAddList.Add(new DelayTimeAction(delayTime, action));
        }

        /// <summary>
        /// 条件满足时执行事件
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="action">触发事件</param>
        public void InvokeDelayUntil(Func<bool> condition, Action action)
        {
            if (action == null)
                return;

            DelayConditionAction delayConditionAction = new DelayConditionAction(condition, action);
            // Checked at once: if the condition already holds, the action runs synchronously here
            // and nothing is queued.
            if (delayConditionAction.Invoke())
                return;

            delayActionAddList.Add(delayConditionAction);
        }

        void Update()
        {
            frameTime();
            DelayTimeAction.timeNow = DateTime.Now;

            foreach (var action in delayActionList)
            {
                try
                {
                    if (action.Invoke())
                        delayActionRemoveList.Add(action);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    // A throwing action is logged and dropped rather than retried every frame.
                    delayActionRemoveList.Add(action);
                }
            }
            foreach (var action in delayActionRemoveList)
            {
                delayActionList.Remove(action);
            }
            delayActionRemoveList.Clear();
        }

        void LateUpdate()
        {
            // Entries queued during this frame become active here and get their first check in the
            // next Update.
            delayActionList.AddRange(delayActionAddList);
            delayActionAddList.Clear();
        }
    }
}
