using System;
using System.Collections.Generic;
using StateMachineComponent;

namespace Examples
{
    // mono out/Examples.exe 041 GREETING WAVEHAND! READ_POEM
    // Switches to each state in turn (printing the enter/update/leave events), then queues them all
    // and plays the queue, marking each state done once it has played a frame, as a caller does when
    // its animation ends; a name ending in '!' is marked done beforehand.
    public static class Example041
    {
        public static int Run(string[] args)
        {
            var sm = new StateMachine();
            sm.EnterEvent = s => Console.WriteLine("enter  " + s);
            sm.UpdateEvent = s => Console.WriteLine("update " + s);
            sm.LeaveEvent = s => Console.WriteLine("leave  " + s);
            var states = new List<StateEnum>();
            foreach (var arg in args)
            {
                var state = (StateEnum)Enum.Parse(typeof(StateEnum), "STATE_" + arg.TrimEnd('!'), true);
                states.Add(state);
                Console.WriteLine("-- Switch " + state);
                sm.Switch(state);
                sm.UpdateState();
            }
            for (int i = 0; i < args.Length; i++)
                sm.SetStateDone(states[i], args[i].EndsWith("!"));
            Console.WriteLine("-- PlayStateQueue");
            states.ForEach(sm.AddState);
            var queue = sm.PlayStateQueue();
            while (queue.MoveNext())
            {
                Console.WriteLine("playing " + sm.CurState.Type);
                sm.SetStateDone(sm.CurState.Type, true);
            }
            Console.WriteLine("stopped at " + sm.CurState.Type + (sm.CurState.IsDone ? " (done)" : ""));
            sm.Reset();
            Console.WriteLine("-- Reset: " + sm.CurState.Type);
            return 0;
        }
    }
}
