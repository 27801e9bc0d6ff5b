using System;
using System.IO;
using System.Linq;
using BluePrint;
using GUISceneManager;
using UnityEngine;
using Welrazo.MessageHelper;

namespace Examples
{
    // mono out/Examples.exe 017 GRAPH.json [scene] [server] [frames=N] [key=KEY]... [send=MESSAGE]... [save]
    // The host's part for the blueprint runtime (017) and its nodes (018): the pool registers the [BluePrint]
    // methods, the default manager loads the graph (from the JSON, or with `scene` from the default scene's
    // "BluePrint" info, as a loaded scene does; `server` makes this host a server part, so server nodes stay),
    // plays it, runs frames (pressing keys), broadcasts messages, prints each node's output, saves the graph
    // into the scene with `save`, and stops (exit entries run). What the nodes print is printed.
    public static class Example017
    {
        public static bool IsServer;

        public static int Run(string[] args)
        {
            if (args.Length == 0) { Console.Error.WriteLine("usage: 017 GRAPH.json [scene] [server] [frames=N] [key=KEY]... [send=MESSAGE]... [save]"); return 2; }
            string json = File.ReadAllText(args[0]);
            IsServer = args.Contains("server");
            GC.KeepAlive(typeof(BPMath)); // 018's node classes are found among the loaded assemblies
            MessageHelper.AddListener<string>("Debug_Print2Console", s => Console.WriteLine("print: " + s));
            MessageHelper.AddListener<string>("Debug_PrintWarning2Console", s => Console.WriteLine("warning: " + s));

            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            var pool = BluePrintManagerPool.Instance;
            pool.gameObject.AddComponent<BPCoroutineManager>(); // the async nodes run their coroutines there
            pool.Init();
            Console.WriteLine("registered nodes: " + pool.TemplateDic.Count);
            var manager = pool.CreateBPMananger("BluePrintManager", true);
            if (args.Contains("scene"))
            {
                scene.SetInfo("BluePrint", json);
                manager.Deserialization();
            }
            else manager.DeserializationByJson(json);
            Console.WriteLine("loaded " + manager.BPNodes.Count + " nodes: " + string.Join(", ", manager.BPNodes.Select(Describe)));

            Console.WriteLine("-- play");
            pool.Play();
            int frames = 0;
            foreach (var arg in args)
            {
                if (arg.StartsWith("frames=")) frames = int.Parse(arg.Substring(7));
                if (arg.StartsWith("key="))
                {
                    Input.SimulateKeyPress((KeyCode)Enum.Parse(typeof(KeyCode), arg.Substring(4), true));
                    PlayerLoopRunner.RunFrame();
                }
                if (arg.StartsWith("send="))
                {
                    Console.WriteLine("-- send " + arg.Substring(5));
                    MessageHelper.BroadcastMsg(arg.Substring(5));
                }
            }
            for (int i = 0; i < frames; i++) PlayerLoopRunner.RunFrame();
            Console.WriteLine("-- outputs");
            foreach (var node in manager.BPNodes.ToList()) Console.WriteLine(node.NodeId + " = " + Output(node));
            if (args.Contains("save"))
            {
                pool.Serilization();
                Console.WriteLine("-- saved BluePrint: " + scene.Root.GetInfo("BluePrint"));
                Console.WriteLine("-- saved BluePrint_Server: " + scene.Root.GetInfo("BluePrint_Server"));
            }
            Console.WriteLine("-- stop");
            pool.Stop();
            Console.WriteLine("nodes after stop: " + manager.BPNodes.Count);
            return 0;
        }

        static string Describe(CBaseBluePrintNode node)
        {
            var method = (node as CEntryNode)?.Method ?? (node as ActionNode)?.Method ?? (node as DataControlNode)?.Method ?? (node as AsynActionNode)?.Method;
            return node.NodeId + ":" + node.type + (method != null ? "(" + method.Name + ")" : "");
        }

        static string Output(CBaseBluePrintNode node)
        {
            var data = node as IBluePrintData;
            if (data == null) return "-"; // entries and control nodes give no value
            var value = data.Data?.ObjectProperty;
            if (value == null || value.GetType() == typeof(object)) return "(none)";
            return value + " (" + value.GetType().Name + ")";
        }
    }

    // A server host's platform part: found by 017's serializer when it loads a graph from the scene.
    public class Example017ServerPart : IPlatformPart
    {
        public PlantformType PlantformType { get { return Example017.IsServer ? PlantformType.Server : PlantformType.Client; } set { } }
    }
}
