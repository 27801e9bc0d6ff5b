extern alias part037;
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Examples
{
    using EventArgBase = part037::EventArgBase;
    using EventAction = part037::EventAction;
    using EventManager = part037::EventManager;
    using IEventHandler = part037::IEventHandler;
    using JsonHelper = part037::JsonHelper;

    // 037's event routing as the AI-character app wires it: handlers "roleModule" (the character), "uiModule" (the
    // bubble dialogue), "msgHandlerFactory" and "equipmodule" are added to EventManager and RegisterEvent subscribes to
    // the character's events. The shipped condition table sends roleModule's show and hide back to roleModule; the app
    // sets roleModule_0 -> uiModule 0 (a shown model shows the bubble) and roleModule_1 -> uiModule 1 (hidden: hides it).
    //   mono out/Examples.exe 037 [TARGET/NAME[=PARAM]...]   events the character publishes (default: model/show=hi model/hide)
    // prints each event published and each one a handler receives; then CallAction straight to equipmodule, and a
    // JSON round trip through JsonHelper (a file in the temp folder).
    public static class Example037
    {
        class Handler : IEventHandler
        {
            public string Name { get; set; }
            public Subject<EventArgBase> EventHandler { get; set; }
            public Handler(string name) { Name = name; EventHandler = new Subject<EventArgBase>(); }
            public UniRx.IObservable<EventArgBase> GetHandler() { return EventHandler; }
            public void Publish(EventArgBase args)
            {
                Console.WriteLine(Name + " publishes " + Describe(args));
                EventHandler.OnNext(args);
            }
            public void OnRecieveEvent(EventArgBase args) { Console.WriteLine(Name + " receives " + Describe(args)); }
            public void Destroy() { EventHandler.OnCompleted(); }
        }

        static string Describe(EventArgBase args)
        {
            return args.HandlerName + ": " + args.Action.Target + "/" + args.Action.Name +
                   (args.Action.Param != null ? " [" + string.Join(",", args.Action.Param) + "]" : "");
        }

        public static int Run(string[] args)
        {
            var manager = EventManager.Instance;
            var role = new Handler("roleModule");
            foreach (var handler in new[] { "uiModule", "msgHandlerFactory", "equipmodule" }) manager.AddHandler(handler, new Handler(handler));
            manager.AddHandler("roleModule", role);
            manager.ConditionDic["roleModule_0"] = new System.Collections.Generic.KeyValuePair<string, int>("uiModule", 0);
            manager.ConditionDic["roleModule_1"] = new System.Collections.Generic.KeyValuePair<string, int>("uiModule", 1);
            manager.RegisterEvent();

            foreach (var e in args.Length > 0 ? args : new[] { "model/show=hi", "model/hide" })
            {
                string[] parts = e.Split(new[] { '=' }, 2), what = parts[0].Split('/');
                role.Publish(new EventArgBase("roleModule", what[0], what.Length > 1 ? what[1] : "", parts.Length > 1 ? new object[] { parts[1] } : null));
            }
            manager.CallAction("equipmodule", new EventAction("book", "Equip", new object[] { 1 }));

            string folder = Path.GetTempPath(), file = "example037.json";
            JsonHelper.WriteToJsonFile(folder, file, new { name = "book", count = 2 });
            JObject read;
            JsonHelper.TryReadJsonFromFile(Path.Combine(folder, file), out read);
            string name;
            int count;
            JsonHelper.TryGetJObjStrValByKey(read, "name", out name);
            JsonHelper.TryGetJObjIntValByKey(read, "count", out count);
            Console.WriteLine("json " + name + " " + count);
            manager.Destroy();
            return 0;
        }
    }
}
