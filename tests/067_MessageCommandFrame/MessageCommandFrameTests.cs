/*
 * Tests the message command framework using hand-built actions that log their steps in Steps. Hold
 * is a coroutine action that counts frames, Work actions sleep 30 ms on a worker thread, and Note
 * logs at once. Every action puts its command on the queue named in Steps.Queue. Each test opens a
 * Hooks scope that picks the queue and clears the log; on dispose it removes the external parse,
 * order and pre-build hooks from the manager singletons that all tests share. The tests drive the
 * player loop frame by frame and compare the logged order with what the queue rules require.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using MessageCommandFrame;
using UnityEngine;
using Xunit;

namespace Tests.MessageCommandFrameTests
{
    /// <summary>The steps the actions take, in order; actions go to the queue named by the test.</summary>
    public static class Steps
    {
        /// <summary>
        /// Written from the test thread, worker threads and coroutines, so every access locks the
        /// list.
        /// </summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>
        /// BuildCommand reads this, so it must be set before a command is built.
        /// </summary>
        public static string Queue = "default";
        public static void Add(string step) { lock (Log) Log.Add(step); }
        /// <summary>
        /// Returns a copy, so callers can read it while actions keep adding steps.
        /// </summary>
        public static List<string> Taken() { lock (Log) return new List<string>(Log); }
    }

    /// <summary>A coroutine action of Frames frames; Interruptable false makes its command not interruptable.</summary>
    public class Hold : IActionCoroutine
    {
        public string Name;
        public int Frames = 3;
        public bool Interruptable = true;
        /// <summary>
        /// Interruptable is written only when false; otherwise the command keeps its own default.
        /// </summary>
        public void BuildCommand(ref MessageCommand command)
        {
            command.QueueName = Steps.Queue;
            if (!Interruptable) command.Interruptable = false;
        }
        public IEnumerator DoCoroutine()
        {
            Steps.Add(Name + " begins");
            // Each yield null waits one frame, so the action ends after Frames frames.
            for (int i = 0; i < Frames; i++) yield return null;
            Steps.Add(Name + " ends");
        }
        public void OnCancel() { Steps.Add(Name + " cancelled"); }
        /// <summary>
        /// The parameter is logged after the name, e.g. "keyed aborted 7".
        /// </summary>
        public void AbortAction(object param) { Steps.Add(Name + " aborted " + param); }
    }

    /// <summary>
    /// Hold subclasses with these names, used by the test on hiding and showing the app.
    /// </summary>
    public class AppHideAction : Hold { }
    public class AppShowAction : Hold { }

    /// <summary>Plain actions (run on a worker thread, as UniRx's Observable.Start): 30 ms each.</summary>
    public abstract class Work : IAction
    {
        public string Name;
        public void BuildCommand(ref MessageCommand command) { command.QueueName = Steps.Queue; }
        public void Do()
        {
            Steps.Add(Name + " begins");
            // The 30 ms sleep makes overlap visible: two actions running together would interleave
            // their begin and end steps.
            Thread.Sleep(30);
            Steps.Add(Name + " ends");
        }
        public void OnCancel() { Steps.Add(Name + " cancelled"); }
        public void AbortAction(object param) { }
    }
    public class Speak : Work { }

    /// <summary>A plain action that takes no time.</summary>
    public class Note : IAction
    {
        public string Name;
        public void BuildCommand(ref MessageCommand command) { command.QueueName = Steps.Queue; }
        public void Do() { Steps.Add(Name); }
        public void OnCancel() { }
        public void AbortAction(object param) { }
    }
    public class Smile : Work { }
    public class Wave : Work { }
    public class Menu : Work { }

    /// <summary>
    /// Scope for one test: the constructor sets the queue and clears the log, and disposal resets
    /// the hooks and the queue.
    /// </summary>
    public sealed class Hooks : IDisposable
    {
        public Hooks(string queue)
        {
            Steps.Queue = queue;
            lock (Steps.Log) Steps.Log.Clear();
        }

        public void Dispose()
        {
            // Clearing the hooks keeps one test's parse and order callbacks from reaching the next
            // test through the shared singletons.
            MessageCommandManager.Instance.ParseMessageCommandExternal = null;
            MessageCommandManager.Instance.GetActionOrderExternal = null;
            MessageCommandManager.Instance.PreBuildExternal = null;
            MessageCommandListManager.Instance.ParseMessageCommandListExternal = null;
            Steps.Queue = "default";
        }
    }

    public class MessageCommandFrameTests
    {
        /// <summary>
        /// Two speech intents (Hello with role Tom, then Bye), one act intent with face, state and
        /// menu slots, and one switch intent naming Amy; param holds an answer intent with a
        /// question slot.
        /// </summary>
        const string Reply = "{\"rc\":0,\"text\":\"hi\",\"service\":\"NDAI\",\"param\":{\"intent\":\"answer\",\"slots\":[{\"key\":\"question\",\"normValue\":\"hi\"}]}," +
            "\"semantic\":[{\"intent\":\"3D_Character_Speech\",\"slots\":[{\"key\":\"speechText\",\"normValue\":\"Hello\"},{\"key\":\"roleName\",\"normValue\":\"Tom\"}]}," +
            "{\"intent\":\"3D_Character_Act\",\"slots\":[{\"key\":\"faceType\",\"normValue\":\"smile\"},{\"key\":\"state\",\"normValue\":\"wave\"},{\"key\":\"additionalMenu\",\"normValue\":\"more\"}]}," +
            "{\"intent\":\"3D_CharacterEx_Switch\",\"slots\":[{\"key\":\"roleName\",\"normValue\":\"Amy\"}]}," +
            "{\"intent\":\"3D_Character_Speech\",\"slots\":[{\"key\":\"speechText\",\"normValue\":\"Bye\"}]}],\"answer\":{\"text\":\"Hello\"}}";

        static void RunFramesUntil(Func<bool> done)
        {
            // Gives up after 300 frames, at least 1.5 s given the 5 ms sleeps, so a hang fails the
            // assert instead of blocking; the sleep also gives worker threads time to run.
            for (int i = 0; i < 300 && !done(); i++)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
        }

        static MessageCommand Command(params IActionCoroutine[] actions)
        {
            var command = new MessageCommand();
            foreach (var action in actions) command.AddAction(action);
            // Build runs only after every action has been added to the command.
            command.Build();
            return command;
        }

        [Fact]
        public void ReplyRunsAsACommandWhoseActionsFollowTheAppsOrder()
        {
            using (new Hooks("reply"))
            {
                // The parse hook turns the reply into four Work actions; Speak joins both sayings,
                // giving "say Hello+Bye".
                MessageCommandManager.Instance.ParseMessageCommandExternal = (ref MessageCommand command, Command reply) =>
                {
                    command.AddAction(new Speak { Name = "say " + string.Join("+", reply.GetSayings()) });
                    command.AddAction(new Smile { Name = "face " + reply.GetFaceTypes()[0] });
                    command.AddAction(new Wave { Name = "state " + reply.GetStates()[0] });
                    command.AddAction(new Menu { Name = "menu " + reply.GetAdditionalMenus()[0] });
                };
                // Smile and Wave are listed under Speak. The assertions expect Speak to end before
                // Smile begins and Smile to end before Wave begins, while Menu has no place in the
                // order.
                MessageCommandManager.Instance.GetActionOrderExternal = (ref Dictionary<string, List<string>> order) =>
                    order["Speak"] = new List<string> { "Smile", "Wave" };
                var events = new List<string>();

                MessageCommandManager.Instance.BuildAndRunCommand(Reply, "t",
                    c => { lock (events) events.Add("start " + c.Tag); }, c => { lock (events) events.Add("complete " + c.Tag); });
                // The callbacks run on other threads, so the list is locked both when it is added
                // to and when it is counted.
                RunFramesUntil(() => { lock (events) return events.Count == 2; });

                Assert.Equal(new[] { "start t", "complete t" }, events);
                var steps = Steps.Taken();
                // Four actions, each logging a begin and an end, give 8 steps.
                Assert.Equal(8, steps.Count);
                Assert.True(steps.IndexOf("say Hello+Bye ends") < steps.IndexOf("face smile begins"));
                Assert.True(steps.IndexOf("face smile ends") < steps.IndexOf("state wave begins"));
                Assert.Contains("menu more ends", steps);
            }
        }

        [Fact]
        public void ReplyIsParsedIntoSayingsSlotsRolesAndTheRequest()
        {
            var command = new Command();
            command.CreateFromMemory(Reply);

            Assert.Equal(new[] { "Hello", "Bye" }, command.GetSayings());
            Assert.Equal(new[] { "smile" }, command.GetFaceTypes());
            Assert.Equal(new[] { "wave" }, command.GetStates());
            Assert.Equal(new[] { "more" }, command.GetAdditionalMenus());
            Assert.Equal("Tom", command.GetRoleName());
            Assert.Equal("Amy", command.GetSwitchRole());
            Assert.True(command.ContainsIntent("3D_CharacterEx_Switch"));
            Assert.False(command.ContainsIntent("answer"));
            // Values and keys are gathered from every intent with that name, in order; Tom falls
            // between the two sayings because it is the first intent's second slot.
            Assert.Equal(new[] { "Hello", "Tom", "Bye" }, command.GetSlotValues("3D_Character_Speech"));
            Assert.Equal(new[] { "speechText", "roleName", "speechText" }, command.GetSlotKeys("3D_Character_Speech"));
            Assert.Equal("wave", command.GetSlotValueByKey("3D_Character_Act", "state"));
            // A key the intent lacks gives an empty string, not null.
            Assert.Equal("", command.GetSlotValueByKey("3D_Character_Speech", "state"));
            Assert.Equal("hi", command.GetSlotValueFromParamByIntent("answer", "question"));
            // Param lookups match only the intent in param, so asking for a semantic intent gives
            // an empty string.
            Assert.Equal("", command.GetSlotValueFromParamByIntent("3D_Character_Speech", "question"));
            Assert.Equal("Hello", command.CommandMsg.Answer.Text);

            var broken = new Command();
            // Invalid JSON does not throw; the getters then return empty results.
            broken.CreateFromMemory("not json");
            Assert.Empty(broken.GetSayings());
            Assert.Equal("", broken.GetRoleName());
        }

        [Fact]
        public void QueueCancelsAnInterruptableCommandAndKeepsAHiddenAppUntilShown()
        {
            using (new Hooks("intelligent"))
            {
                var invoker = MessageCommandInvoker.Instance;
                // first is interruptable, so the second enqueue cancels it and second begins at
                // once; all three steps are logged during the enqueue calls, before any frame
                // runs.
                invoker.CommandEnqueue(Command(new Hold { Name = "first", Frames = 50 }));
                invoker.CommandEnqueue(Command(new Hold { Name = "second", Frames = 50, Interruptable = false }));
                // second is not interruptable, so waits queues behind it and begins only after
                // second ends.
                invoker.CommandEnqueue(Command(new Hold { Name = "waits", Frames = 1 }));
                Assert.Equal(new[] { "first begins", "first cancelled", "second begins" }, Steps.Taken());
                RunFramesUntil(() => Steps.Taken().Contains("waits ends"));
                Assert.Equal(new[] { "second ends", "waits begins", "waits ends" }, Steps.Taken().Skip(3));

                lock (Steps.Log) Steps.Log.Clear();
                // While the hide action runs, the plain command is dropped and never begins, and
                // the show command cancels hide and then runs.
                invoker.CommandEnqueue(Command(new AppHideAction { Name = "hide", Frames = 50 }));
                invoker.CommandEnqueue(Command(new Hold { Name = "dropped", Frames = 1 }));
                invoker.CommandEnqueue(Command(new AppShowAction { Name = "show", Frames = 1 }));
                RunFramesUntil(() => Steps.Taken().Contains("show ends"));
                Assert.Equal(new[] { "hide begins", "hide cancelled", "show begins", "show ends" }, Steps.Taken());

                // A command waiting behind the hiding one stays; the one dropped is the new one.
                lock (Steps.Log) Steps.Log.Clear();
                // busy runs first, hide waits behind it, and queued waits behind hide.
                invoker.CommandEnqueue(Command(new Hold { Name = "busy", Frames = 1, Interruptable = false }));
                invoker.CommandEnqueue(Command(new AppHideAction { Name = "hide", Frames = 5 }));
                invoker.CommandEnqueue(Command(new Hold { Name = "queued", Frames = 1 }));
                RunFramesUntil(() => Steps.Taken().Contains("hide begins"));
                // new arrives while hide is running and is dropped, while queued, already waiting,
                // still runs once hide ends.
                invoker.CommandEnqueue(Command(new Hold { Name = "new", Frames = 1 }));
                // Waits for the first end step logged by any action other than busy or hide.
                RunFramesUntil(() => Steps.Taken().Any(s => s.EndsWith(" ends") && !s.StartsWith("busy") && !s.StartsWith("hide")));
                Assert.Equal(new[] { "busy begins", "busy ends", "hide begins", "hide ends", "queued begins", "queued ends" }, Steps.Taken());
            }
        }

        [Fact]
        public void InterruptionQueueLocksDisablingAndCancellingTheCurrentCommand()
        {
            using (new Hooks("interruption"))
            {
                var invoker = MessageCommandInvoker.Instance;
                var cancelled = new List<string>();
                // first is not interruptable, yet it is cancelled once the queue is set to
                // Interruption and second arrives.
                invoker.CommandEnqueue(Command(new Hold { Name = "first", Frames = 50, Interruptable = false }));
                invoker.SetMessageQueueExecutiveType("interruption", CommandExecuteType.Interruption);
                invoker.CommandEnqueue(Command(new Hold { Name = "second", Frames = 50, Interruptable = false }));
                Assert.Equal(new[] { "first begins", "first cancelled", "second begins" }, Steps.Taken());

                // Unlocking with "other" leaves the queue locked by "key": "no key" never begins,
                // while "keyed", enqueued with that key, gets through and cancels second.
                MessageCommandManager.Instance.LockCommandInvoker("interruption", true, "key");
                MessageCommandManager.Instance.LockCommandInvoker("interruption", false, "other");
                invoker.CommandEnqueue(Command(new Hold { Name = "no key", Frames = 1 }));
                invoker.CommandEnqueue(Command(new Hold { Name = "keyed", Frames = 50 }), "key");
                MessageCommandManager.Instance.LockCommandInvoker("interruption", false, "key");
                var current = invoker.GetCurrentCommnad("interruption");
                current.OnCommandCancel += c => cancelled.Add("keyed");
                // Aborts the current command's Hold coroutines with parameter 7, then cancels the
                // command, which fires both the action's OnCancel and the command's
                // OnCommandCancel.
                MessageCommandManager.Instance.AbortActionCorotineInCurrentCommand<Hold>("interruption", 7);
                MessageCommandManager.Instance.CancelCurrentCommand("interruption");
                Assert.Equal(new[] { "second cancelled", "keyed begins", "keyed aborted 7", "keyed cancelled" }, Steps.Taken().Skip(3));
                Assert.Equal(new[] { "keyed" }, cancelled);

                lock (Steps.Log) Steps.Log.Clear();
                // A disabled queue keeps its commands: held does not start during five frames,
                // then runs once the queue is enabled again.
                invoker.SetMessageQueueEnable("interruption", false);
                invoker.CommandEnqueue(Command(new Hold { Name = "held", Frames = 1 }));
                PlayerLoopRunner.RunFrames(5);
                Assert.Empty(Steps.Taken());
                invoker.SetMessageQueueEnable("interruption", true);
                RunFramesUntil(() => Steps.Taken().Contains("held ends"));
                Assert.Equal(new[] { "held begins", "held ends" }, Steps.Taken());
            }
        }

        [Fact]
        public void CommandListRunsItsCommandsOneAfterAnother()
        {
            using (new Hooks("list"))
            {
                MessageCommandListManager.Instance.ParseMessageCommandListExternal = (ref List<MessageCommand> commands, Command reply) =>
                {
                    var first = new MessageCommand();
                    first.AddAction(new Hold { Name = "first", Frames = 2 });
                    commands.Add(first);
                    // The list holds three commands, one of them empty; the test expects two
                    // completion calls, both tagged "list".
                    commands.Add(new MessageCommand());
                    var second = new MessageCommand();
                    second.AddAction(new Note { Name = "second" });
                    commands.Add(second);
                };
                var completed = new List<string>();
                MessageCommandListManager.Instance.BuildAndRunCommandList(Reply, "list", null, c => { lock (completed) completed.Add(c.Tag); });
                RunFramesUntil(() => { lock (completed) return completed.Count == 2; });
                // The extra 100 ms gives any late completion or step time to appear before the
                // asserts.
                Thread.Sleep(100);

                Assert.Equal(new[] { "list", "list" }, completed);
                Assert.Equal(new[] { "first begins", "first ends", "second" }, Steps.Taken());
            }
        }

        [Fact]
        public void JsonHelperReadsAndWritesJson()
        {
            Newtonsoft.Json.Linq.JObject obj;
            // LoadJsonFromString returns false on malformed input instead of throwing, as the "{"
            // case below shows.
            Assert.True(MessageCommandFrame.JsonHelper.LoadJsonFromString("{\"a\":{\"b\":2},\"c\":[1,2]}", out obj));
            // A missing key gives an empty string.
            Assert.Equal("", MessageCommandFrame.JsonHelper.GetJObjStrValByKey(obj, "x"));
            Assert.Equal(2, MessageCommandFrame.JsonHelper.GetJObjIntValByKey(MessageCommandFrame.JsonHelper.GetJObjByKey(obj, "a"), "b"));
            Assert.Equal(2, MessageCommandFrame.JsonHelper.GetJArrayByKey(obj, "c").Count);
            Assert.False(MessageCommandFrame.JsonHelper.LoadJsonFromString("{", out obj));
            // ToJson writes the property names as declared, Key and NormValue.
            Assert.Equal("{\"Key\":\"k\",\"NormValue\":\"v\"}", MessageCommandFrame.JsonHelper.ToJson(new CommandSlot { Key = "k", NormValue = "v" }));
        }
    }
}
