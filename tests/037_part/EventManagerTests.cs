/*
 * Tests the EventManager singleton from the part037 assembly, selected through the extern alias.
 * Each test creates a Wiring, which resets the manager and registers five recording handlers. A
 * test may then override entries in ConditionDic, calls RegisterEvent, publishes events on a
 * handler's subject and checks which handler recorded which action. Wiring saves each ConditionDic
 * key's original entry before its first change and restores it on Dispose, so the shared table is
 * left as it was found. The last test covers JsonHelper's file writer and typed value readers.
 */
extern alias part037;
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UniRx;
using Xunit;

namespace Tests.EventManagerTests
{
    using EventArgBase = part037::EventArgBase;
    using EventAction = part037::EventAction;
    using EventManager = part037::EventManager;
    using IEventHandler = part037::IEventHandler;
    using JsonHelper = part037::JsonHelper;

    /// <summary>A handler that publishes on its subject and records what it receives.</summary>
    public class Handler : IEventHandler
    {
        /// <summary>
        /// Each delivered event becomes one line: handler name, colon, target/name, then the
        /// comma-joined params. For example, Param { "hi" } gives "uiModule: BubbleDialogue/Show
        /// hi", and the tests compare these whole strings.
        /// </summary>
        public readonly List<string> Received = new List<string>();
        public string Name { get; set; }
        public Subject<EventArgBase> EventHandler { get; set; }
        public Handler(string name) { Name = name; EventHandler = new Subject<EventArgBase>(); }
        /// <summary>
        /// Returns the subject itself, so any subscriber sees every event passed to Publish on this
        /// handler.
        /// </summary>
        public UniRx.IObservable<EventArgBase> GetHandler() { return EventHandler; }
        public void Publish(EventArgBase args) { EventHandler.OnNext(args); }
        public void OnRecieveEvent(EventArgBase args)
        {
            // The prefix comes from the event's HandlerName, not from this handler's Name. The
            // tests expect it to name the handler that received the event.
            Received.Add(args.HandlerName + ": " + args.Action.Target + "/" + args.Action.Name +
                         (args.Action.Param != null ? " " + string.Join(",", args.Action.Param) : ""));
        }
        public void Destroy() { }
    }

    /// <summary>The app's handlers added to EventManager (cleared after); conditions set or removed here are put back as shipped.</summary>
    public sealed class Wiring : IDisposable
    {
        public readonly Dictionary<string, Handler> Handlers = new Dictionary<string, Handler>();
        private readonly Dictionary<string, KeyValuePair<string, int>?> _shipped = new Dictionary<string, KeyValuePair<string, int>?>();

        public Wiring()
        {
            // Destroy runs before registration, so every Wiring starts the manager from its reset
            // state.
            EventManager.Instance.Destroy();
            // Each name gets one recording Handler, stored under the same key in Handlers and in
            // the manager.
            foreach (var name in new[] { "roleModule", "animModule", "uiModule", "msgHandlerFactory", "equipmodule" })
            {
                Handlers[name] = new Handler(name);
                EventManager.Instance.AddHandler(name, Handlers[name]);
            }
        }

        public void Condition(string key, string handler, int index)
        {
            Keep(key);
            EventManager.Instance.ConditionDic[key] = new KeyValuePair<string, int>(handler, index);
        }

        public void NoCondition(string key)
        {
            Keep(key);
            EventManager.Instance.ConditionDic.Remove(key);
        }

        private void Keep(string key)
        {
            KeyValuePair<string, int> shipped;
            // Only the first change to a key saves a value. Repeated Condition or NoCondition
            // calls on one key therefore still restore the original entry, not an intermediate
            // one. A key that was absent is saved as null.
            if (!_shipped.ContainsKey(key))
                _shipped[key] = EventManager.Instance.ConditionDic.TryGetValue(key, out shipped) ? shipped : (KeyValuePair<string, int>?)null;
        }

        public void Dispose()
        {
            // A null entry means the key was absent before the test, so it is removed again; any
            // other key gets its original pair back. Destroy then clears the handlers.
            foreach (var kv in _shipped)
            {
                if (kv.Value == null) EventManager.Instance.ConditionDic.Remove(kv.Key);
                else EventManager.Instance.ConditionDic[kv.Key] = kv.Value.Value;
            }
            EventManager.Instance.Destroy();
        }
    }

    public class EventManagerTests
    {
        [Fact]
        public void CharacterEventGoesToTheHandlerAndActionItsConditionNames()
        {
            using (var wiring = new Wiring())
            {
                // roleModule_0 now points at uiModule's action 0 and roleModule_1 at equipmodule's
                // action 3. The expected output shows model/show going through the first and
                // model/hide through the second. The param "hi" is passed along only where the
                // event carried one.
                wiring.Condition("roleModule_0", "uiModule", 0);
                wiring.Condition("roleModule_1", "equipmodule", 3);
                EventManager.Instance.RegisterEvent();

                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "show", new object[] { "hi" }));
                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "hide"));

                Assert.Equal(new[] { "uiModule: BubbleDialogue/Show hi" }, wiring.Handlers["uiModule"].Received);
                Assert.Equal(new[] { "equipmodule: book/UnEquip" }, wiring.Handlers["equipmodule"].Received);
                // Once the conditions redirect its events, the source handler receives none of
                // them itself.
                Assert.Empty(wiring.Handlers["roleModule"].Received);
            }
        }

        [Fact]
        public void ShippedTableSendsTheCharactersShowAndHideToItsOwnHandler()
        {
            using (var wiring = new Wiring())
            {
                // With no overrides, the test expects the original table to send show and hide
                // back to roleModule with target, name and param unchanged.
                EventManager.Instance.RegisterEvent();

                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "show", new object[] { "hi" }));
                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "hide"));

                Assert.Equal(new[] { "roleModule: model/show hi", "roleModule: model/hide" }, wiring.Handlers["roleModule"].Received);
            }
        }

        [Fact]
        public void EventsWithoutActionOrConditionEntriesAreDropped()
        {
            using (var wiring = new Wiring())
            {
                wiring.NoCondition("roleModule_0");
                wiring.Condition("roleModule_1", "uiModule", 9);
                EventManager.Instance.RegisterEvent();

                // roleModule_0 has no condition, model/dance no action, roleModule_1 an index beyond uiModule's
                // actions, and animModule no actions at all.
                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "show"));
                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "dance"));
                wiring.Handlers["roleModule"].Publish(new EventArgBase("roleModule", "model", "hide"));
                wiring.Handlers["animModule"].Publish(new EventArgBase("animModule", "BubbleDialogue", "Show"));

                // Every handler, sources included, must stay empty: a dropped event is neither
                // redirected nor sent back.
                foreach (var handler in wiring.Handlers.Values) Assert.Empty(handler.Received);
            }
        }

        [Fact]
        public void ActionCalledStraightReachesTheNamedHandler()
        {
            using (var wiring = new Wiring())
            {
                // No RegisterEvent here, yet the action still arrives, so CallAction reaches the
                // named handler without using the event or condition tables.
                EventManager.Instance.CallAction("msgHandlerFactory", new EventAction("Message", "switchRole", new object[] { 2 }));

                Assert.Equal(new[] { "msgHandlerFactory: Message/switchRole 2" }, wiring.Handlers["msgHandlerFactory"].Received);
            }
        }

        [Fact]
        public void JsonFilesAndValuesAreReadBack()
        {
            // A GUID-named temp folder that the finally block removes even when an assertion
            // fails.
            string folder = Path.Combine(Path.GetTempPath(), "json037-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // count is written as the string "3", so the int reader below has to accept a
                // numeric string. The line checked at the end joins "book", 3, x = 1 and the
                // list's count of 2.
                JsonHelper.WriteToJsonFile(folder, "a.json", new { name = "book", count = "3", pos = new { x = 1 }, list = new[] { 1, 2 } });
                JObject obj;
                Assert.True(JsonHelper.TryReadJsonFromFile(Path.Combine(folder, "a.json"), out obj));
                string name;
                int count;
                JObject pos;
                JArray list;
                Assert.True(JsonHelper.TryGetJObjStrValByKey(obj, "name", out name));
                Assert.True(JsonHelper.TryGetJObjIntValByKey(obj, "count", out count));
                Assert.True(JsonHelper.TryGetJObjByKey(obj, "pos", out pos));
                Assert.True(JsonHelper.TryGetJArrayByKey(obj, "list", out list));
                Assert.Equal("book 3 1 2", name + " " + count + " " + pos["x"] + " " + list.Count);
                Assert.False(JsonHelper.TryGetJObjStrValByKey(obj, "missing", out name));
                // Both reads return false: 1.5 because it has a fractional part, and "many"
                // because it is not numeric.
                Assert.False(JsonHelper.TryGetJObjIntValByKey(JObject.Parse("{\"n\":1.5}"), "n", out count));
                Assert.False(JsonHelper.TryGetJObjIntValByKey(JObject.Parse("{\"n\":\"many\"}"), "n", out count));
                // A type mismatch returns false instead of throwing: the number 5 is not an object
                // and the string "many" is not an array.
                Assert.False(JsonHelper.TryGetJObjByKey(JObject.Parse("{\"n\":5}"), "n", out pos));
                Assert.False(JsonHelper.TryGetJArrayByKey(JObject.Parse("{\"n\":\"many\"}"), "n", out list));

                // Writing into a folder that does not exist must neither throw nor create the
                // file.
                JsonHelper.WriteToJsonFile(Path.Combine(folder, "none"), "b.json", obj);
                Assert.False(File.Exists(Path.Combine(folder, "none", "b.json")));
                // Malformed JSON read from memory returns false.
                Assert.False(JsonHelper.TryReadJsonFromMemory("{", out obj));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
