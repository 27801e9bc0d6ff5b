using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Common;
using MessageCommandFrame;
using UnityEngine;

namespace Examples
{
    // 067's command frame as an AI-character app uses it: each REPLY (a file, or the JSON text of the semantic
    // service's reply) becomes a command whose actions the app's hook makes from it: a Say per saying ("speechText"
    // slot), a Face per face ("faceType"), a Motion per state ("state", a coroutine of 3 frames). The app's order runs
    // Face after Say; Motion runs beside them. Commands go to the "default" queue (a later one interrupts the running
    // one, which is interruptable); with `list`, all REPLYs form one list run one after another.
    //   mono out/Examples.exe 067 [list] REPLY...
    // prints each command's start, each action's steps with the frame and each command's end or cancellation.
    public static class Example067
    {
        public static int Run(string[] args)
        {
            bool list = args.Length > 0 && args[0] == "list";
            var replies = new List<string>();
            for (int i = list ? 1 : 0; i < args.Length; i++)
                replies.Add(File.Exists(args[i]) ? File.ReadAllText(args[i]) : args[i]);

            MessageCommandManager.Instance.ParseMessageCommandExternal = (ref MessageCommand command, Command reply) => AddActions(command, reply);
            MessageCommandListManager.Instance.ParseMessageCommandListExternal = (ref List<MessageCommand> commands, Command reply) =>
            {
                foreach (var text in replies)
                {
                    var one = new Command();
                    one.CreateFromMemory(text);
                    var command = new MessageCommand();
                    AddActions(command, one);
                    commands.Add(command);
                }
            };
            MessageCommandManager.Instance.GetActionOrderExternal = (ref Dictionary<string, List<string>> order) =>
                order["Say"] = new List<string> { "Face" };

            int ended = 0, expected = list ? replies.Count : 1;
            UnityEngine.Events.UnityAction<MessageCommand> start = c => Print("command " + c.Tag + " starts");
            UnityEngine.Events.UnityAction<MessageCommand> end = c => { Print("command " + c.Tag + " ends"); ended++; };
            if (list)
            {
                MessageCommandListManager.Instance.BuildAndRunCommandList(replies.Count > 0 ? replies[0] : "", "list", start, end);
            }
            else
            {
                for (int i = 0; i < replies.Count; i++)
                {
                    MessageCommandManager.Instance.BuildAndRunCommand(replies[i], "reply" + (i + 1), start, end);
                    PlayerLoopRunner.RunFrame();
                }
            }
            for (int i = 0; i < 100 && ended < expected; i++)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(10);
            }
            return ended == expected ? 0 : 1;
        }

        static void AddActions(MessageCommand command, Command reply)
        {
            foreach (var saying in reply.GetSayings()) command.AddAction(new Say { Text = saying });
            foreach (var face in reply.GetFaceTypes()) command.AddAction(new Face { Type = face });
            foreach (var state in reply.GetStates()) command.AddAction(new Motion { State = state });
            command.OnCommandCancel += c => Print("command " + c.Tag + " cancelled");
        }

        static void Print(string line)
        {
            Console.WriteLine("frame " + Time.frameCount + ": " + line);
        }

        class Say : IAction
        {
            public string Text;
            public void BuildCommand(ref MessageCommand command) { }
            public void Do() { Print("say " + Text); }
            public void OnCancel() { Print("say cancelled"); }
            public void AbortAction(object param) { }
        }

        class Face : IAction
        {
            public string Type;
            public void BuildCommand(ref MessageCommand command) { }
            public void Do() { Print("face " + Type); }
            public void OnCancel() { Print("face cancelled"); }
            public void AbortAction(object param) { }
        }

        class Motion : IActionCoroutine
        {
            public string State;
            public void BuildCommand(ref MessageCommand command) { }
            public IEnumerator DoCoroutine()
            {
                Print("motion " + State + " begins");
                for (int i = 0; i < 3; i++) yield return null;
                Print("motion " + State + " ends");
            }
            public void OnCancel() { Print("motion " + State + " cancelled"); }
            public void AbortAction(object param) { }
        }
    }
}
