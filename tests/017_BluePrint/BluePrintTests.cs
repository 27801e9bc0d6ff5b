/*
 * Checks the blueprint pool and its nodes as a host uses them. Each test gets a fresh scene, a
 * fresh default manager (reset by reflection), and the registered node templates, and it collects
 * what print nodes send through "Debug_Print2Console". Graphs are given as JSON built by Print,
 * Graph and Start. The tests play, pause or stop the pool, then assert on the printed order, the
 * nodes' values and the JSON saved into the scene. TestServerPart's static flag decides whether
 * server-context nodes are kept when a graph is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BluePrint;
using GUISceneManager;
using UnityEngine;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.BluePrintTests
{
    // A server host's platform part, found by 017's serializer when it loads a graph from the scene.
    public class TestServerPart : IPlatformPart
    {
        /// <summary>
        /// Static and read through every instance; it outlives a test, so the constructor sets it
        /// back each time.
        /// </summary>
        public static bool IsServer;
        /// <summary>
        /// The setter ignores its value: the platform follows IsServer only.
        /// </summary>
        public PlantformType PlantformType { get { return IsServer ? PlantformType.Server : PlantformType.Client; } set { } }
    }

    /// <summary>
    /// 017's pool with 018's nodes as a host joins them: a default scene, the pool's templates registered, a fresh
    /// default manager each test, and what the nodes print collected.
    /// </summary>
    public class BluePrintTests : IDisposable
    {
        /// <summary>
        /// Text from the nodes' print calls, in the order it arrives.
        /// </summary>
        private readonly List<string> printed = new List<string>();
        /// <summary>
        /// Kept so that Dispose removes the very delegate that was added.
        /// </summary>
        private readonly MessageHandler<string> onPrint;
        private readonly Scene scene;
        private readonly BluePrintManagerPool pool = BluePrintManagerPool.Instance;
        private readonly BPManager manager;

        public BluePrintTests()
        {
            // The scene state is rebuilt for each test: cleared, then one package and one default
            // scene, which Serilization writes to.
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            SceneManager.Instance.CreatePackage();
            scene = SceneManager.Instance.CreateScene(true);
            // Every test starts as a client host.
            TestServerPart.IsServer = false;
            // Touching BPMath loads its assembly, so it is among those GetAssemblies returns
            // below.
            GC.KeepAlive(typeof(BPMath));
            // AssemblyMgr scans only the assemblies added to it once any are (073's DynamicLoader adds plug-ins):
            // the host adds the loaded ones, as 036's ResLoader does, so 018's nodes and this host's parts are found.
            AssemblyManager.AssemblyMgr.Instance.AddAssembly(AppDomain.CurrentDomain.GetAssemblies().ToList());
            // The pool keeps its first default manager for good; each test starts with a new one.
            typeof(BluePrintManagerPool).GetField("_defaultBpManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool, null);
            // Init registers the node templates found in the added assemblies;
            // InitRegistersTheNodeMethodsOf018ByTheirIds reads them from TemplateDic.
            pool.Init();
            manager = pool.CreateBPMananger("BluePrintManager", true);
            // The pool's object outlives the tests, so the component is added only once.
            if (pool.gameObject.GetComponent<BPCoroutineManager>() == null) pool.gameObject.AddComponent<BPCoroutineManager>();
            onPrint = s => printed.Add(s);
            // Print nodes report through this message, which fills printed.
            MessageHelper.AddListener("Debug_Print2Console", onPrint);
        }

        public void Dispose()
        {
            // Stop runs the exit chains and empties the manager, as the play test shows; the
            // listener goes last so nothing is collected after the test.
            pool.Stop();
            MessageHelper.RemoveListener("Debug_Print2Console", onPrint);
        }

        private static string Print(string id, string text, string next = null)
        {
            // Builds a type 2 node that calls print with the text as its first input; a text equal
            // to a node id becomes a link to that node, and nextNodeID is added only when a next
            // node is given.
            return "{\"nodeID\":\"" + id + "\",\"type\":2,\"mehtodID\":\"print\",\"inputParams\":[\"" + text + "\",false,true]" + (next == null ? "" : ",\"nextNodeID\":\"" + next + "\"") + "}";
        }

        /// <summary>
        /// Joins the node JSON into the array form that DeserializationByJson reads.
        /// </summary>
        private static string Graph(params string[] nodes) { return "[" + string.Join(",", nodes) + "]"; }

        /// <summary>
        /// An onstart entry whose chain begins at the node named first, so each graph using it
        /// needs a node with that id.
        /// </summary>
        private const string Start = "{\"nodeID\":\"start\",\"type\":1,\"mehtodID\":\"onstart\",\"inputParams\":[null],\"nextNodeID\":\"first\"}";

        [Fact]
        public void InitRegistersTheNodeMethodsOf018ByTheirIds()
        {
            // Keys are indexed by MethodId, mapping each id to the type that declares the method.
            var byId = pool.TemplateDic.ToDictionary(p => p.Key.MethodId, p => p.Value);
            Assert.Equal(typeof(BPMath), byId["intaddint"]);
            Assert.Equal(typeof(BPOnStart), byId["onstart"]);
            // An id need not be the method's name: onkeydown maps to OnKeyDown.
            Assert.Equal("OnKeyDown", pool.TemplateDic.Keys.First(k => k.MethodId == "onkeydown").MethodInfoCache.Name);
            Assert.Contains("asyncreategameobject", byId.Keys);
            // The server start entry is registered under the server context.
            Assert.Equal(BPContextType.Server, pool.TemplateDic.Keys.First(k => k.MethodId == "OnStart_Server").context);
        }

        [Fact]
        public void ManagerCreatesFindsAndDeletesNodes()
        {
            var node = (ActionNode)manager.CreateBPNode(BluePrintType.Action, "intaddint");
            Assert.Same(node, manager.GetBPNode(node.NodeId));
            // intaddint takes two inputs, and Process stores their sum in Data: 2 + 5 = 7.
            Assert.Equal(2, node.InputParameters.Count);
            node.InputParameters[0].ObjectProperty = 2;
            node.InputParameters[1].ObjectProperty = 5;
            node.Process();
            Assert.Equal(7, node.Data.ObjectProperty);
            node.InputParameters[1].ObjectProperty = "five"; // a wrong-typed input only warns
            node.Process();
            // Data keeps the earlier 7 after the warning.
            Assert.Equal(7, node.Data.ObjectProperty);

            // One OnUpdate entry per manager; other entries may repeat.
            Assert.NotNull(manager.CreateBPNode(BluePrintType.Entry, "onupdate"));
            // A second onupdate entry in the same manager comes back null.
            Assert.Null(manager.CreateBPNode(BluePrintType.Entry, "onupdate"));
            Assert.NotNull(manager.CreateBPNode(BluePrintType.Entry, "onstart"));
            Assert.NotNull(manager.CreateBPNode(BluePrintType.Entry, "onstart"));

            manager.DeleteBPNode(node.NodeId);
            Assert.Null(manager.GetBPNode(node.NodeId));
            // An unknown method id gives null for action and entry nodes alike.
            Assert.Null(manager.CreateBPNode(BluePrintType.Action, "no-such-method"));
            Assert.Null(manager.CreateBPNode(BluePrintType.Entry, "no-such-method"));
        }

        [Fact]
        public void EntryNodesBuildWithoutAManager()
        {
            // The target slot starts empty, and stays so when the method is set.
            var entry = new CEntryNode("entry") { Method = typeof(BPOnStart).GetMethod("OnStart") };
            var extended = new CResExtendEntryNode("extended") { Method = typeof(BPOnMessageReceiver).GetMethod("OnMessageReceiverPro") };
            var res = new ResEntryNode("res") { Method = typeof(BPOnStart).GetMethod("OnStart") };
            // The extended entry's method gives two input slots, both null; the other two entries
            // have a null first slot.
            Assert.Null(entry.InputParameters[0].ObjectProperty);
            Assert.Equal(new object[] { null, null }, extended.InputParameters.Select(p => p.ObjectProperty));
            Assert.Null(res.InputParameters[0].ObjectProperty);
        }

        [Fact]
        public void PlayedGraphRunsItsChainsInOrderWithLinkedValues()
        {
            // Trace: first prints text, which links to int2string of product = (2 + 3) * 4 = 20,
            // so "20"; the loop of 3 then runs greet, strcat of "loop " and "body", printing it
            // three times; after that, check reads big = 20 > 10, true, so say_big runs.
            manager.DeserializationByJson(Graph(Start,
                "{\"nodeID\":\"sum\",\"type\":18,\"mehtodID\":\"intaddint\",\"inputParams\":[2,3],\"outputParams\":[0]}",
                "{\"nodeID\":\"product\",\"type\":18,\"mehtodID\":\"intmultiplyint\",\"inputParams\":[\"sum\",4],\"outputParams\":[0]}",
                "{\"nodeID\":\"text\",\"type\":19,\"mehtodID\":\"int2string\",\"inputParams\":[\"product\"],\"outputParams\":[\"\"]}",
                Print("first", "text", "loop"),
                "{\"nodeID\":\"loop\",\"type\":6,\"inputParams\":[3],\"outputParams\":[\"greet\",\"check\"]}",
                "{\"nodeID\":\"greet\",\"type\":2,\"mehtodID\":\"strcat\",\"inputParams\":[\"loop \",\"body\"],\"nextNodeID\":\"say_greet\"}",
                Print("say_greet", "greet"),
                "{\"nodeID\":\"big\",\"type\":14,\"mehtodID\":\"intgreaterthan\",\"inputParams\":[\"product\",10],\"outputParams\":[false]}",
                "{\"nodeID\":\"check\",\"type\":4,\"inputParams\":[\"big\"],\"outputParams\":[\"say_big\",\"say_small\"]}",
                Print("say_big", "more than 10"), Print("say_small", "10 or less"),
                "{\"nodeID\":\"exit\",\"type\":1,\"mehtodID\":\"onexit\",\"inputParams\":[null],\"nextNodeID\":\"say_bye\"}", Print("say_bye", "bye"),
                "{\"nodeID\":\"server_start\",\"type\":1,\"mehtodID\":\"OnStart_Server\",\"inputParams\":[null],\"context\":1}"));
            pool.Play();
            Assert.Equal(new[] { "20", "loop body", "loop body", "loop body", "more than 10" }, printed);
            // Linked nodes keep their computed values after play: sum holds 5.
            Assert.Equal(5, ((DataControlNode)manager.GetBPNode("sum")).Data.ObjectProperty);
            Assert.Null(manager.GetBPNode("server_start")); // a server node, and this host has no server part

            // Stopping runs the onexit entry, which prints bye, and afterwards the manager has no
            // nodes.
            pool.Stop();
            Assert.Equal("bye", printed.Last());
            Assert.Empty(manager.BPNodes);
        }

        [Fact]
        public void GraphSavedToTheSceneLoadsBackAndPlaysTheSame()
        {
            manager.DeserializationByJson(Graph(Start,
                "{\"nodeID\":\"sum\",\"type\":18,\"mehtodID\":\"intaddint\",\"inputParams\":[40,2],\"outputParams\":[0]}",
                "{\"nodeID\":\"text\",\"type\":19,\"mehtodID\":\"int2string\",\"inputParams\":[\"sum\"],\"outputParams\":[\"\"]}",
                Print("first", "text")));
            // Serilization writes client nodes under the scene root's BluePrint info and server
            // nodes under BluePrint_Server, which holds an empty array when there are none.
            pool.Serilization();
            string saved = scene.Root.GetInfo("BluePrint");
            Assert.Contains("\"nodeID\":\"sum\"", saved);
            Assert.Equal("[]", scene.Root.GetInfo("BluePrint_Server"));

            // Loading an empty array clears the manager before the graph is reloaded from the
            // scene.
            manager.DeserializationByJson("[]");
            Assert.Empty(manager.BPNodes);
            manager.Deserialization();
            // Nodes come back in the order they were saved.
            Assert.Equal(new[] { "start", "sum", "text", "first" }, manager.BPNodes.Select(n => n.NodeId));
            pool.Play();
            // 40 + 2 gives 42, printed through int2string.
            Assert.Equal(new[] { "42" }, printed);

            // A data node's Vector2, as the converters save it, loads back as a Vector2.
            manager.DeserializationByJson(Graph("{\"nodeID\":\"pos\",\"type\":7,\"value\":{\"type\":\"UnityEngine.Vector2\",\"x\":1.5,\"y\":2.0}}"));
            // A value object with a type field is loaded as that Unity type.
            Assert.Equal(new Vector2(1.5f, 2f), ((DataNode)manager.GetBPNode("pos")).Data.ObjectProperty);
            // A table's number key, as the converters save it, loads back as that number.
            manager.DeserializationByJson(Graph("{\"nodeID\":\"ids\",\"type\":7,\"value\":{\"{ type = System.Int32, value = 3 }\":\"three\"}}"));
            // The key text names Int32 and 3, so the table is indexed by the int 3.
            Assert.Equal("three", ((HashList)((DataNode)manager.GetBPNode("ids")).Data.ObjectProperty)[3]);

            // A table's Vector2 and Color keys, saved as their dot-decimal text, load back alike where the culture uses a comma.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma; the key texts are made and read under it, and
            // finally restores the thread's culture even if loading throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { manager.DeserializationByJson(Graph("{\"nodeID\":\"table\",\"type\":7,\"value\":{\"" + new Vector2(1.5f, 2f) + "\":1,\"" + new Color(1f, 0.5f, 0f, 1f) + "\":2}}")); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            // Keys come back as Vector2 and Color, in the order written.
            Assert.Equal(new object[] { new Vector2(1.5f, 2f), new Color(1f, 0.5f, 0f, 1f) }, ((HashList)((DataNode)manager.GetBPNode("table")).Data.ObjectProperty).Keys.Cast<object>());
        }

        [Fact]
        public void DataNodeListOfSceneObjectsLoadsBackAsTheObjects()
        {
            // Two empty scene nodes whose guids are listed as the data node's value.
            var cup = scene.CreateSceneNode("", SceneNodeType.Empty);
            var table = scene.CreateSceneNode("", SceneNodeType.Empty);
            manager.DeserializationByJson(Graph("{\"nodeID\":\"list\",\"type\":7,\"value\":[\"" + cup.Guid + "\",\"" + table.Guid + "\"]}"));
            // Each guid resolves to its node's RealObject; the as-cast yields null when the value
            // is not an ArrayList, which fails the comparison.
            Assert.Equal(new object[] { cup.RealObject, table.RealObject }, (((DataNode)manager.GetBPNode("list")).Data.ObjectProperty as System.Collections.ArrayList)?.ToArray());

            // A list whose first object was no scene node keeps the scene objects after it.
            manager.DeserializationByJson(Graph("{\"nodeID\":\"mixed\",\"type\":7,\"value\":[\"Loose" + BPUtils.GameObjectTag + "\",\"" + cup.Guid + "\"]}"));
            // The first element ends with the GameObject tag but names no scene node; the guid
            // after it still resolves, at index 1.
            Assert.Same(cup.RealObject, (((DataNode)manager.GetBPNode("mixed")).Data.ObjectProperty as System.Collections.ArrayList)[1]);
        }

        [Fact]
        public void ServerNodesAreKeptOnlyForAServerPartAndSavedUnderTheServerKey()
        {
            string json = Graph(Start, Print("first", "client"),
                "{\"nodeID\":\"server\",\"type\":1,\"mehtodID\":\"OnStart_Server\",\"inputParams\":[null],\"context\":1}");
            // The graph is put in the scene info, so Deserialization reads it from there rather
            // than from a JSON argument.
            scene.SetInfo("BluePrint", json);
            manager.Deserialization();
            // With IsServer false, the server-context node is left out.
            Assert.Null(manager.GetBPNode("server"));

            TestServerPart.IsServer = true;
            // Reloading after IsServer is set keeps it.
            manager.Deserialization();
            Assert.NotNull(manager.GetBPNode("server"));
            // Console output is captured to check that the server start entry ran, and it is
            // restored even if Play throws.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { pool.Play(); } finally { Console.SetOut(console); }
            Assert.Contains("OnStart_Server", output.ToString());

            pool.Serilization();
            string server = scene.Root.GetInfo("BluePrint_Server");
            Assert.Contains("\"nodeID\":\"server\"", server);
            // The server key holds the server node only; the client print stays under BluePrint.
            Assert.DoesNotContain("\"nodeID\":\"first\"", server);
        }

        [Fact]
        public void KeyMessageAndUpdateEntriesRunTheirChains()
        {
            // Four entries: key A, message hello, update (with true as its second input) and key
            // Space, each leading to one print.
            manager.DeserializationByJson(Graph(
                "{\"nodeID\":\"on_key\",\"type\":1,\"mehtodID\":\"onkeydown\",\"inputParams\":[null,\"A\"],\"nextNodeID\":\"k\"}", Print("k", "key"),
                "{\"nodeID\":\"on_msg\",\"type\":1,\"mehtodID\":\"onmessagereceiver\",\"inputParams\":[null,\"hello\"],\"nextNodeID\":\"m\"}", Print("m", "message"),
                "{\"nodeID\":\"on_update\",\"type\":1,\"mehtodID\":\"onupdate\",\"inputParams\":[null,true],\"nextNodeID\":\"u\"}", Print("u", "update"),
                "{\"nodeID\":\"on_space\",\"type\":1,\"mehtodID\":\"onkeydown\",\"inputParams\":[null,\"Space\"],\"nextNodeID\":\"s\"}", Print("s", "space")));
            pool.Play();
            PlayerLoopRunner.RunFrame();
            // One frame after Play, only the update chain has run.
            Assert.Equal(new[] { "update" }, printed);
            Input.SimulateKeyPress(KeyCode.A);
            PlayerLoopRunner.RunFrame();
            MessageHelper.BroadcastMsg("hello");
            // In the frame after A is pressed, the key chain prints before that frame's update;
            // the broadcast runs the message chain at once, without a frame.
            Assert.Equal(new[] { "update", "key", "update", "message" }, printed);
            Input.SimulateKeyPress(KeyCode.Space);
            PlayerLoopRunner.RunFrame();
            // The four outputs already asserted are skipped, since updates interleave with the key
            // output.
            Assert.Contains("space", printed.Skip(4)); // a key name of several letters

            // After Stop, neither messages nor frames print anything.
            pool.Stop();
            printed.Clear();
            MessageHelper.BroadcastMsg("hello");
            PlayerLoopRunner.RunFrame();
            Assert.Empty(printed);
        }

        [Fact]
        public void PausedPoolRunsNoChainsUntilPlayedAgain()
        {
            // A plain message entry, and a type 16 entry listening for news with an argument.
            manager.DeserializationByJson(Graph(
                "{\"nodeID\":\"on_msg\",\"type\":1,\"mehtodID\":\"onmessagereceiver\",\"inputParams\":[null,\"hello\"],\"nextNodeID\":\"m\"}", Print("m", "message"),
                "{\"nodeID\":\"on_news\",\"type\":16,\"mehtodID\":\"onmessagereceiverpro\",\"inputParams\":[null,\"news\"],\"nextNodeID\":\"n\"}", Print("n", "news")));
            pool.Play();
            pool.Pause();
            // After Pause and then Resume, the broadcasts below run no chain; the second Play
            // makes both entries respond.
            pool.Resume();
            MessageHelper.BroadcastMsg("hello");
            MessageHelper.BroadcastMsg("news", "today"); // a listener taking the message's text
            Assert.Empty(printed);
            pool.Play();
            MessageHelper.BroadcastMsg("hello");
            MessageHelper.BroadcastMsg("news", "today");
            // Each entry fires once per broadcast.
            Assert.Equal(new[] { "message", "news" }, printed);
        }

        [Fact]
        public void AsyncNodeContinuesWhenItsWorkFinishes()
        {
            // The node after the async one prints its result through the link to first.
            manager.DeserializationByJson(Graph(Start,
                "{\"nodeID\":\"first\",\"type\":3,\"mehtodID\":\"asyncreategameobject\",\"inputParams\":[\"Cube\",\"0.05\"],\"nextNodeID\":\"after\"}",
                "{\"nodeID\":\"after\",\"type\":2,\"mehtodID\":\"printanything\",\"inputParams\":[\"first\",false,true]}"));
            pool.Play();
            // Play returns before the async work ends, so nothing is printed yet.
            Assert.Empty(printed);
            var until = DateTime.Now.AddSeconds(5);
            // Frames are run 10 ms apart, for at most 5 seconds, until the chain goes on.
            while (printed.Count == 0 && DateTime.Now < until) { PlayerLoopRunner.RunFrame(); System.Threading.Thread.Sleep(10); }
            // The expected text is the async node's result as it comes back.
            Assert.Equal(new[] { "这是一个异步模板范例" }, printed);
        }

        [Fact]
        public void ControlNodesPickTheirBranches()
        {
            // The loop count is 0, so body never runs; check then reads small = 3 < 2, false, and
            // takes its second output.
            manager.DeserializationByJson(Graph(Start,
                "{\"nodeID\":\"first\",\"type\":6,\"inputParams\":[0],\"outputParams\":[\"body\",\"check\"]}", Print("body", "body"),
                "{\"nodeID\":\"small\",\"type\":14,\"mehtodID\":\"intlessthan\",\"inputParams\":[3,2],\"outputParams\":[false]}",
                "{\"nodeID\":\"check\",\"type\":4,\"inputParams\":[\"small\"],\"outputParams\":[\"yes\",\"no\"]}",
                Print("yes", "true branch"), Print("no", "false branch")));
            pool.Play();
            Assert.Equal(new[] { "false branch" }, printed);
        }

        [Fact]
        public void StringInputEqualToANodeIdIsALinkToThatNode()
        {
            // word concatenates wo and rd; no chain reaches it.
            manager.DeserializationByJson(Graph(Start,
                "{\"nodeID\":\"word\",\"type\":2,\"mehtodID\":\"strcat\",\"inputParams\":[\"wo\",\"rd\"]}",
                Print("first", "word", "second"), Print("second", "words")));
            // Run by hand so that its Data is "word" before the print reads it.
            manager.GetBPNode("word").Process();
            pool.Play();
            // first's input matches the node id word and prints that node's value; second's input
            // words matches no id and is printed as written.
            Assert.Equal(new[] { "word", "words" }, printed);
            // The link is to the node itself, kept as the input's LinkedObject.
            Assert.Same(manager.GetBPNode("word"), manager.GetBPNode("first").InputParameters[0].LinkedObject);
        }
    }
}
