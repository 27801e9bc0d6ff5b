/*
 * Checks the state machine's callback order and its state queue. Create routes the enter, update
 * and leave events into one string list. Each test then drives Switch, UpdateState, SetStateDone,
 * Reset or PlayStateQueue and compares either the whole list or the states seen, in order.
 */
using System;
using System.Collections.Generic;
using StateMachineComponent;
using Xunit;

namespace Tests.StateMachineComponent
{
    public class StateMachineTests
    {
        /// <summary>
        /// Each event appends its kind and the state's name, so the log records the exact order of
        /// callbacks across calls.
        /// </summary>
        private static StateMachine Create(List<string> log)
        {
            var sm = new StateMachine();
            sm.EnterEvent = s => log.Add("enter " + s);
            sm.UpdateEvent = s => log.Add("update " + s);
            sm.LeaveEvent = s => log.Add("leave " + s);
            return sm;
        }

        [Fact]
        public void SwitchThenUpdateFiresEnterUpdateLeave()
        {
            var log = new List<string>();
            var sm = Create(log);
            sm.UpdateState();
            sm.Switch(StateEnum.STATE_GREETING);
            sm.UpdateState();
            // Trace: the first UpdateState enters and updates the starting STATE_NONE, and the
            // leave of STATE_NONE comes before the next UpdateState enters and updates
            // STATE_GREETING. The list fixes the whole sequence, including its last entry.
            Assert.Equal(new[] { "enter STATE_NONE", "update STATE_NONE", "leave STATE_NONE",
                "enter STATE_GREETING", "update STATE_GREETING", "leave STATE_NONE" }, log);
        }

        [Fact]
        public void SameStateReentersOnlyWhenInterrupted()
        {
            var log = new List<string>();
            var sm = Create(log);
            sm.Switch(StateEnum.STATE_SPEAK);
            sm.UpdateState();
            log.Clear();
            // Switching to the current state without the second argument only updates it. Passing
            // true re-enters it once, and the following update does not enter again.
            sm.Switch(StateEnum.STATE_SPEAK);
            sm.UpdateState();
            sm.Switch(StateEnum.STATE_SPEAK, true);
            sm.UpdateState();
            sm.UpdateState();
            Assert.Equal(new[] { "update STATE_SPEAK", "enter STATE_SPEAK", "update STATE_SPEAK", "update STATE_SPEAK" }, log);
        }

        [Fact]
        public void QueuePlaysInOrderEachStateUntilItIsDone()
        {
            var sm = new StateMachine();
            foreach (var s in new[] { StateEnum.STATE_WAVEHAND, StateEnum.STATE_READ_POEM, StateEnum.STATE_TAKE_EARTH })
            {
                sm.Switch(s);
                sm.AddState(s);
            }
            var seen = new List<StateEnum>();
            var run = sm.PlayStateQueue();
            while (run.MoveNext())
            {
                seen.Add(sm.CurState.Type);
                // Marking the current state done on every second step keeps each state current for
                // two steps, so each appears twice before the queue moves on.
                if (seen.Count % 2 == 0)
                    sm.SetStateDone(sm.CurState.Type, true);
            }
            Assert.Equal(new List<StateEnum> { StateEnum.STATE_WAVEHAND, StateEnum.STATE_WAVEHAND, StateEnum.STATE_READ_POEM,
                StateEnum.STATE_READ_POEM, StateEnum.STATE_TAKE_EARTH, StateEnum.STATE_TAKE_EARTH }, seen);
        }

        [Fact]
        public void QueueWaitsOnItsLastStateAndEndsWhenItIsDone()
        {
            var sm = new StateMachine(StateEnum.STATE_CLAP);
            sm.AddState(StateEnum.STATE_CLAP);
            var run = sm.PlayStateQueue();
            Assert.True(run.MoveNext());
            Assert.True(run.MoveNext());
            // The queue keeps yielding while its last state is not done; once that state is done,
            // the next MoveNext ends the run.
            sm.SetStateDone(StateEnum.STATE_CLAP, true);
            Assert.False(run.MoveNext());
        }

        [Fact]
        public void ResetKeepsDoneFlagsAndFiresEnterAgain()
        {
            var log = new List<string>();
            var sm = Create(log);
            sm.Switch(StateEnum.STATE_LIKE);
            sm.UpdateState();
            sm.SetStateDone(StateEnum.STATE_LIKE, true);
            sm.SetStateDone(StateEnum.STATE_HELLO, true); // never created: ignored
            log.Clear();
            // The done flag set before Reset survives it, yet the next update fires enter again.
            sm.Reset(StateEnum.STATE_LIKE);
            sm.UpdateState();
            Assert.True(sm.CurState.IsDone);
            Assert.Equal("enter STATE_LIKE", log[0]);
        }
    }
}
