using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Autofac;
using GarreLor;
using GUISceneManager;
using ResTransfer;
using ResTransfer.UserCenter;
using UnityEngine;

namespace Examples
{
    // 073's scene documents (and 074's player), doing the editor's part:
    //   mono out/Examples.exe 073 pack OUT NODE... [+ NODE...]
    //       a package with two scenes (the nodes before and after "+"), scene 1 saved to OUT.ui, the package zipped
    //       to OUT.zip; then OUT.zip loaded into a new package and OUT.ui into a new scene, each printed as a node tree,
    //       and the loaded scenes played (074) and stopped.
    //       NODE: TYPE:NAME[@PARENT][=x,y,z][~SCRIPT]  TYPE empty, camera or gui (a control the program's node factory
    //       makes from its factory key NAME, e.g. UnityButton); PARENT a NAME given before; x,y,z its place; SCRIPT
    //       the Lua agent script bound on it.
    //   mono out/Examples.exe 073 SERVER save FILE.ui [TITLE]   the scene in FILE.ui saved as a new resource (Scene.SaveAs)
    //   mono out/Examples.exe 073 SERVER load ID [--load MODULE]...  the scene resource ID loaded (Scene.Load), printed; the
    //       on-demand modules named with --load are loaded first, as the player's start does (Main's Startup.Run)
    // SERVER: the resource platform's stand-in (mono out/LocalServer.exe 8084 DATA &, its res and cs services).
    // The resource cache is ./SceneCache.
    public static class Example073
    {
        public static int Run(string[] args)
        {
            if (args.Length < 2) return Usage();
            Start();
            if (args[0] == "pack") return Pack(args[1], args.Skip(2).ToArray());
            string server = args[0].TrimEnd('/') + "/";
            ResFactory.Instance.Init(new Uri(server).Authority + "/cs", server + "res", Path.GetFullPath("SceneCache"), false, "example073");
            var facade = ResTransferCompontent.Instance;
            string initError = null;
            facade.Init(server + "res", server + "cs", server + "uc", "", "", Path.GetFullPath("SceneCache/transfer"), (user, error) => initError = error);
            if (!string.IsNullOrEmpty(initError)) return Fail(initError);
            facade.SetMacToken(new UcMacToken("example-token", DateTime.Now, "example-key", "example"));
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            bool? ok = null;
            if (args[1] == "save" && args.Length > 2)
            {
                scene.LoadFromLocalFile(Path.GetFullPath(args[2]));
                var info = new ResourceInfoData { title = args.Length > 3 ? args[3] : Path.GetFileName(args[2]) };
                // The GUI-scene category, as 073's QuanonexResNetService queries them.
                info.categoryInfo["RC"] = new List<CategoryItem> { new CategoryItem("RC11020000000000") };
                info.lifeCycle = new LifeCycleItem("v0.1", "example");
                info.coverages.Add(new CoverageItem("nd"));
                scene.SaveAs(info, (s, success) => ok = success);
                if (!Frames(() => ok != null) || ok != true) return Fail("not saved " + info.ErrorMsg);
                Console.WriteLine("saved as resource " + scene.ResID);
                return 0;
            }
            if (args[1] == "load" && args.Length > 2)
            {
                scene.Load(args[2], LoadMode.Default, (s, success) => ok = success,
                    s => Console.WriteLine("progress " + s.Root.Progress.ToString("0.00")));
                if (!Frames(() => ok != null) || ok != true) return Fail("not loaded");
                Print(scene);
                return 0;
            }
            return Usage();
        }

        static int Pack(string output, string[] nodes)
        {
            string cache = Path.GetFullPath("SceneCache");
            ResFactory.Instance.Init("localhost:1/cs", "http://localhost:1/res", cache, false, "example073");
            var manager = SceneManager.Instance;
            string packageId = manager.CreatePackage();
            var package = manager.GetPackageInst(packageId);
            var scenes = new[] { manager.CreateScene(true, LoadMode.Default, "Scene1"), manager.CreateScene(false, LoadMode.Default, "Scene2") };
            int index = 0;
            var byName = new Dictionary<string, GameObject>();
            foreach (string spec in nodes)
            {
                if (spec == "+") { index = 1; continue; }
                if (!AddNode(scenes[index], spec, byName)) return Usage();
            }
            string uiFile = Path.GetFullPath(output + ".ui"), zipFile = Path.GetFullPath(output + ".zip");
            scenes[0].SaveToLocalFile(uiFile);
            Console.WriteLine("saved " + uiFile);
            bool? packed = null;
            package.SavePackage(zipFile, ok => packed = ok, p => { });
            if (!Frames(() => packed != null) || packed != true) return Fail("not packed");
            Console.WriteLine("packed " + zipFile + " (" + new FileInfo(zipFile).Length + " bytes)");

            // What the editor does to open a package: a new package, the zip loaded into it.
            manager.DeleteScenePackage(packageId);
            var loaded = manager.GetPackageInst(manager.CreatePackage());
            bool? unpacked = null;
            loaded.LoadPackage(zipFile, ok => unpacked = ok, p => { });
            if (!Frames(() => unpacked != null) || unpacked != true) return Fail("not unpacked");
            Console.WriteLine("loaded " + zipFile + ": " + loaded.SceneInfoList.Count + " scenes");
            foreach (var info in loaded.SceneInfoList) Print(loaded.GetScene(info.SceneID), info.SceneName);

            var fromFile = manager.CreateScene(false);
            fromFile.LoadFromLocalFile(uiFile);
            Console.WriteLine("loaded " + uiFile);
            Print(fromFile);

            // The editor's view camera, which a scene's play camera drives while the scene plays.
            var view = new GameObject("Main Camera");
            view.AddComponent<Camera>();
            view.tag = "MainCamera";
            ScenePlayer.Instance.SceneStateChangedEvent += (s, state) => Console.WriteLine("scene " + s.Name + " " + state);
            ScenePlayer.Instance.Play();
            PlayerLoopRunner.RunFrame();
            foreach (var info in loaded.SceneInfoList) Console.WriteLine("scripts on: " + Scripts(loaded.GetScene(info.SceneID).Root));
            Console.WriteLine("main camera at " + view.transform.position + " after one frame");
            ScenePlayer.Instance.Stop();
            return 0;
        }

        // As the program starts in the player: every assembly of out/ loaded, then the container built from their
        // [Register]s (the GUI nodes' ISceneNodeFactory among them) and the modules started by Main's start.
        internal static void Start()
        {
            foreach (var dll in Directory.GetFiles(Path.GetDirectoryName(typeof(Example073).Assembly.Location), "*.dll"))
            {
                try { System.Reflection.Assembly.LoadFrom(dll); } catch (Exception) { }
            }
            global::Main.Startup.Run(Environment.GetCommandLineArgs());
        }

        static bool AddNode(Scene scene, string spec, Dictionary<string, GameObject> byName)
        {
            string script = Cut(ref spec, '~'), place = Cut(ref spec, '='), parent = Cut(ref spec, '@');
            int colon = spec.IndexOf(':');
            if (colon < 0) return false;
            string kind = spec.Substring(0, colon).ToLowerInvariant(), name = spec.Substring(colon + 1);
            var type = kind == "camera" ? SceneNodeType.Camera : kind == "gui" ? SceneNodeType.GUI : kind == "empty" ? SceneNodeType.Empty : SceneNodeType.Unknown;
            if (type == SceneNodeType.Unknown) return false;
            var node = scene.CreateSceneNode(type == SceneNodeType.GUI ? name : "", type);
            var go = node.RealObject;
            go.name = name;
            if (parent != null) scene.SetHierarchy(byName[parent], go, true);
            if (place != null)
            {
                var v = place.Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                go.transform.position = new Vector3(v[0], v[1], v[2]);
            }
            if (script != null) ActionSystemShell.AgentScriptBinder.AddBinder(go, script);
            byName[name] = go;
            return true;
        }

        static string Cut(ref string spec, char mark)
        {
            int at = spec.IndexOf(mark);
            if (at < 0) return null;
            string rest = spec.Substring(at + 1);
            spec = spec.Substring(0, at);
            return rest;
        }

        static void Print(Scene scene, string title = null)
        {
            Console.WriteLine("scene " + (title ?? scene.Name ?? "") + " " + scene.SceneID + ": " + scene.Root.SceneNodes.Count + " nodes, " + scene.Root.RealObject.name);
            foreach (var child in scene.Root.Children) Print(child, "  ");
        }

        static void Print(SceneNodeDescriptor node, string indent)
        {
            var go = node.RealObject;
            var binder = go.GetComponent<ActionSystemShell.AgentScriptBinder>();
            Console.WriteLine(indent + node.Type + " " + go.name + " " + node.Guid + " at " + go.transform.position
                + (string.IsNullOrEmpty(node.BuildParam) ? "" : " build " + node.BuildParam) + (binder == null ? "" : " script " + binder.luaScript));
            foreach (var child in node.Children) Print(child, indent + "  ");
        }

        static string Scripts(SceneDescriptor root)
        {
            var on = root.RealObject.GetComponentsInChildren<ActionSystemShell.AgentScriptBinder>(true).Where(b => b.enabled).Select(b => b.gameObject.name);
            return string.Join(", ", on);
        }

        internal static bool Frames(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 20)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return done();
        }

        internal static int Fail(string message)
        {
            Console.WriteLine("error: " + message);
            return 1;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono out/Examples.exe 073 pack OUT TYPE:NAME[@PARENT][=x,y,z][~SCRIPT]... [+ NODE...] | SERVER save FILE.ui [TITLE] | SERVER load ID");
            return 2;
        }
    }
}
