/*
 * Tests the GUI scene manager singleton in the dependency container that the program's own start
 * builds. Each test class derives from SceneTestBase. Its constructor clears the player loop and
 * all scene packages, runs Startup and creates a fresh package. Its Dispose clears everything
 * again and restores the container captured before Startup ran. The tests cover save/load round
 * trips of .ui files, reparenting, replacing and deleting nodes, zipped packages, uploading scenes
 * and loading them by resource id on a fresh cache, and loading plug-in factories from copied
 * assemblies. Asynchronous work completes through Frames, which runs player-loop frames until a
 * condition holds or time runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using ActionSystemShell;
using Autofac;
using CustomTypeInterface;
using GarreLor;
using GUISceneManager;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.GUISceneManagerTests
{
    // A plug-in's custom-type factory, for DynamicLoader to find in a copy of this assembly.
    public class TestCustomTypeFactory : ICustomTypeFactory
    {
        /// <summary>
        /// Empty bodies are enough, because the plug-in test only checks that DynamicLoader finds
        /// this type through its interface.
        /// </summary>
        public void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data = null) { }
        public string GetBuildParam(GameObject obj) { return ""; }
        public List<string> GetDependResourceIDs(GameObject go) { return new List<string>(); }
    }

    /// <summary>A package of 073's scene manager for each test, in the container the program's start builds (GUI nodes by 140's factory).</summary>
    public class SceneTestBase : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this is the container as it
        /// was before Startup.Run replaced it, ready for Dispose to restore.
        /// </summary>
        private readonly IContainer _container = DependencyInjection.Container;
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "scene-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly string PackageId;
        protected readonly ScenePackage Package;

        public SceneTestBase()
        {
            // Clearing first removes scene objects and packages that an earlier test left in these
            // shared singletons.
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            // The controls' parts loaded, as the player loads out/; the container is the one the program's start builds.
            var parts = new[] { typeof(global::UnityButton.UnityButton), typeof(global::UnityText.UnityText), typeof(global::UIEditor.SerializeCenter) };
            // Runs the program's start with no arguments, so GUI nodes are built by the same
            // factory registration the program uses.
            global::Main.Startup.Run(new string[0]);
            Directory.CreateDirectory(Folder);
            // The package id is kept as well as the instance, because some tests delete the
            // package by its id.
            PackageId = SceneManager.Instance.CreatePackage();
            Package = SceneManager.Instance.GetPackageInst(PackageId);
        }

        public virtual void Dispose()
        {
            SceneManager.Instance.ClearAllScenePackages();
            // Restoring the earlier container lets the next test's capture and restore begin from
            // the same state.
            DependencyInjection.Container = _container;
            PlayerLoopRunner.ClearScene();
            // The existence check keeps Dispose from throwing if the folder is already gone.
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        protected static SceneNodeDescriptor Node(Scene scene, SceneNodeType type, string name, Vector3 place, GameObject parent = null)
        {
            // For GUI nodes the name also serves as the control type, e.g. "UnityButton", given to
            // CreateSceneNode. Other node types get an empty build parameter and are only named
            // afterwards.
            var node = scene.CreateSceneNode(type == SceneNodeType.GUI ? name : "", type);
            node.RealObject.name = name;
            // The parent is set before the position, and transform.position is in world space, so
            // place is always the node's final world position whatever its parent.
            if (parent != null) scene.SetHierarchy(parent, node.RealObject, true);
            node.RealObject.transform.position = place;
            return node;
        }

        /// <summary>
        /// Each loop iteration runs one player-loop frame, then sleeps 5 ms. The last done() call
        /// after the loop reports whether the condition held when time ran out, e.g. false after 20
        /// s of frames with no answer.
        /// </summary>
        public static bool Frames(Func<bool> done, double seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                PlayerLoopRunner.RunFrame();
                Thread.Sleep(5);
            }
            return done();
        }

        protected static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors are compared by distance with a 1e-4 tolerance, because positions and Euler
            // angles come back as floats that need not match exactly.
            Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " got " + actual);
        }
    }

    public class SceneTests : SceneTestBase
    {
        [Fact]
        public void UiFileRoundTripKeepsTheTreeTransformsScriptsStateAndInfos()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            var table = Node(scene, SceneNodeType.Empty, "Table", new Vector3(1, 0, 2));
            table.RealObject.transform.rotation = Quaternion.Euler(0, 90, 0);
            var cup = Node(scene, SceneNodeType.Empty, "Cup", new Vector3(1, 1.5f, 2), table.RealObject);
            // Binds the Lua script name cup.lua, which must survive the round trip.
            AgentScriptBinder.AddBinder(cup.RealObject, "cup.lua");
            var eye = Node(scene, SceneNodeType.Camera, "Eye", new Vector3(0, 1, -5));
            // The camera is deactivated so the test can check that loading restores activeSelf as
            // false.
            eye.RealObject.SetActive(false);
            var button = Node(scene, SceneNodeType.GUI, "UnityButton", Vector3.zero);
            // Scene info is plain text stored under a key. This XML-like value must come back
            // exactly as given.
            scene.SetInfo("seq", "<SequenceData/>");
            string file = Path.Combine(Folder, "scene.ui");
            // Saved and read back on a machine whose culture writes decimal commas.
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 1.5 as "1,5", so numbers formatted with the current culture would not
            // read back as the cup's height. The finally block restores the culture even if saving
            // or loading throws.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            Scene loaded;
            try
            {
                scene.SaveToLocalFile(file);
                loaded = SceneManager.Instance.CreateScene(false);
                loaded.LoadFromLocalFile(file);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var xml = new XmlDocument();
            xml.Load(file);
            // The saved file's root element is obj, and its guid attribute is the scene root's
            // guid.
            Assert.Equal("obj", xml.DocumentElement.Name);
            Assert.Equal(scene.Root.Guid, xml.DocumentElement.GetAttribute("guid"));

            Assert.Equal(scene.Root.Guid, loaded.Root.Guid);
            // SceneNodes lists every node of the scene, including the cup nested under the table,
            // while Children lists only direct children. The guids are compared sorted, so the
            // order after loading does not matter.
            Assert.Equal(new[] { table.Guid, cup.Guid, eye.Guid, button.Guid }.OrderBy(g => g), loaded.Root.SceneNodes.Select(n => n.Guid).OrderBy(g => g));
            var table2 = loaded.Root.GetSceneNode(table.Guid);
            var cup2 = loaded.Root.GetSceneNode(cup.Guid);
            Assert.Equal(new[] { cup.Guid }, table2.Children.Select(c => c.Guid));
            Assert.Same(table2.RealObject.transform, cup2.RealObject.transform.parent);
            Near(new Vector3(1, 0, 2), table2.RealObject.transform.position);
            // Euler(0, 90, 0) read back through eulerAngles should give (0, 90, 0) within the
            // tolerance.
            Near(new Vector3(0, 90, 0), table2.RealObject.transform.rotation.eulerAngles);
            Near(new Vector3(1, 1.5f, 2), cup2.RealObject.transform.position);
            Assert.Equal("cup.lua", cup2.RealObject.GetComponent<AgentScriptBinder>().luaScript);
            Assert.False(loaded.Root.GetSceneNode(eye.Guid).RealObject.activeSelf);
            Assert.NotNull(loaded.Root.GetSceneNode(eye.Guid).RealObject.GetComponent<Camera>());
            // The GUI node's build parameter is its control's dump, by the program's factory.
            Assert.Equal("UnityButton", (string)Newtonsoft.Json.Linq.JObject.Parse(loaded.Root.GetSceneNode(button.Guid).BuildParam)["Type"]);
            Assert.Equal("<SequenceData/>", loaded.Root.GetInfo("seq"));
            // IsLoading must already be false when LoadFromLocalFile returns.
            Assert.False(loaded.Root.IsLoading);
        }

        [Fact]
        public void AfterTheProgramsStartAGuiNodeIsMadeByTheProgramsFactoryAndComesBackFromItsFile()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            // The text set on the created control must be carried by the GUI node's saved build
            // parameter, since the loaded node is expected to show "Hello".
            var text = scene.CreateSceneNode("UnityText", SceneNodeType.GUI);
            text.RealObject.GetComponent<global::UnityText.UnityText>().text = "Hello";
            var button = scene.CreateSceneNode("UnityButton", SceneNodeType.GUI);
            string file = Path.Combine(Folder, "gui.ui");
            scene.SaveToLocalFile(file);

            var loaded = SceneManager.Instance.CreateScene(false);
            loaded.LoadFromLocalFile(file);
            Assert.Equal("Hello", loaded.Root.GetSceneNode(text.Guid).RealObject.GetComponent<global::UnityText.UnityText>().text);
            // A button's object holds its image control too: the node's control is the button.
            Assert.NotNull(loaded.Root.GetSceneNode(button.Guid).RealObject.GetComponent<global::UnityButton.UnityButton>());
        }

        [Fact]
        public void ReparentingMovesTheNodeAndItsObjectAndTellsBothParents()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            var a = Node(scene, SceneNodeType.Empty, "A", new Vector3(1, 0, 0));
            var b = Node(scene, SceneNodeType.Empty, "B", new Vector3(5, 0, 0));
            var c = Node(scene, SceneNodeType.Empty, "C", new Vector3(2, 3, 4), a.RealObject);
            var events = new List<string>();
            // These handlers record the parent and child names in the order the root raises its
            // events.
            scene.Root.ChildMountedEvent += (p, child) => events.Add("mounted " + p.RealObject.name + "/" + child.RealObject.name);
            scene.Root.ChildRemovedEvent += (p, child) => events.Add("removed " + p.RealObject.name + "/" + child.RealObject.name);

            // Passing true keeps C's world position at (2, 3, 4), even though its parent moves
            // from A at (1, 0, 0) to B at (5, 0, 0).
            scene.SetHierarchy(b.RealObject, c.RealObject, true);

            Assert.Equal(b, c.Parent);
            Assert.Empty(a.Children);
            Assert.Equal(new[] { c.Guid }, b.Children.Select(n => n.Guid));
            Assert.Same(b.RealObject.transform, c.RealObject.transform.parent);
            Near(new Vector3(2, 3, 4), c.RealObject.transform.position);
            // Removal from the old parent is reported before the mount under the new one.
            Assert.Equal(new[] { "removed A/C", "mounted B/C" }, events);

            // Under a GUI node only the node moves; the control's object stays where it is.
            var panel = Node(scene, SceneNodeType.GUI, "UnityText", Vector3.zero);
            // C's parent in the node tree becomes the GUI node, but its transform stays under B.
            scene.SetHierarchy(panel.RealObject, c.RealObject, true);
            Assert.Equal(panel, c.Parent);
            Assert.Same(b.RealObject.transform, c.RealObject.transform.parent);
        }

        [Fact]
        public void DeletingANodeDeletesItsSubtreeAndReplacingKeepsItsGuidAndPlace()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            var a = Node(scene, SceneNodeType.Empty, "A", Vector3.zero);
            var b = Node(scene, SceneNodeType.Empty, "B", new Vector3(0, 2, 0), a.RealObject);
            var c = Node(scene, SceneNodeType.Empty, "C", new Vector3(0, 3, 0), b.RealObject);
            var keep = Node(scene, SceneNodeType.Empty, "Keep", new Vector3(7, 0, 0));
            // The older facade finds a node's object by its guid, and no object or descriptor for a guid not in the scene.
            Assert.Same(keep.RealObject, GUIScene.SceneManager.Instance.FindSceneNode(keep.Guid));
            Assert.Null(GUIScene.SceneManager.Instance.FindSceneNode("no-such-guid"));
            Assert.Null(GUIScene.SceneManager.Instance.GetSceneNodeDescriptor("no-such-guid"));
            // A descriptor holds its node weakly: once deleted, a collected node's Guid reads null.
            string[] guids = { a.Guid, b.Guid, c.Guid };
            var deleted = new List<string>();
            // The manager-level handler is kept in a variable so the finally block can detach it
            // from the singleton.
            SceneNodeBeginDeleteEvent before = n => deleted.Add("before " + n.Guid);
            SceneManager.Instance.SceneNodeBeforeDeleteEvent += before;
            scene.Root.SceneNodeBeginDeleteEvent += n => deleted.Add(n.Guid);
            try
            {
                // The replacement camera keeps C's guid, parent and world position. The node count
                // stays at four: A, B, the camera and Keep.
                var camera = scene.ReplaceSceneNode(guids[2], "", SceneNodeType.Camera);
                Assert.Equal(guids[2], camera.Guid);
                Assert.Equal(SceneNodeType.Camera, scene.Root.GetSceneNode(guids[2]).Type);
                Assert.Equal(b, camera.Parent);
                Assert.Same(b.RealObject.transform, camera.RealObject.transform.parent);
                Near(new Vector3(0, 3, 0), camera.RealObject.transform.position);
                Assert.Equal(4, scene.Root.SceneNodes.Count);
                // Events raised during the replace are cleared, so only the delete's events are
                // checked below.
                deleted.Clear();

                // Deleting A removes its whole subtree, leaving only Keep, both in SceneNodes and
                // among the root's children.
                scene.DeleteSceneNode(a.RealObject);

                Assert.Equal(new[] { keep.Guid }, scene.Root.SceneNodes.Select(n => n.Guid));
                Assert.Equal(new[] { keep.Guid }, scene.Root.Children.Select(n => n.Guid));
                // The manager's before event must name A. The root's event fires once per deleted
                // node in any order; the camera counts under C's guid, so the guids are compared
                // sorted.
                Assert.Contains("before " + guids[0], deleted);
                Assert.Equal(guids.OrderBy(g => g), deleted.Where(d => !d.StartsWith("before")).OrderBy(g => g));
            }
            finally
            {
                SceneManager.Instance.SceneNodeBeforeDeleteEvent -= before;
            }

            // A scene of a second package is deleted from that package, by its id or by its root.
            var other = SceneManager.Instance.GetPackageInst(SceneManager.Instance.CreatePackage());
            var byId = other.CreateScene();
            var byRoot = other.CreateScene();
            // DeleteScene takes either a scene id or the root's GameObject, and finds the owning
            // package even though it is not the base class's Package.
            SceneManager.Instance.DeleteScene(byId.SceneID);
            SceneManager.Instance.DeleteScene(byRoot.Root.RealObject);
            Assert.Empty(other.Scenes);
        }

        [Fact]
        public void PluginLoaderFindsTheFactoriesOfTheAssembliesInAFolder()
        {
            // The plug-ins sit two folders below Folder while the traversal starts at Folder, so
            // it has to search subfolders.
            string plugins = Path.Combine(Folder, "ThirdPlugins", "Tests");
            Directory.CreateDirectory(plugins);
            // A copy of this test assembly contains exactly one ICustomTypeFactory. Broken.dll is
            // not an assembly and must be skipped without stopping the traversal.
            File.Copy(typeof(SceneTests).Assembly.Location, Path.Combine(plugins, "Plugin.dll"));
            File.WriteAllText(Path.Combine(plugins, "Broken.dll"), "not an assembly");

            var found = DynamicLoader.Instance.TraverseLoadAndFilter(Folder, typeof(ICustomTypeFactory));
            Assert.Equal(new[] { typeof(TestCustomTypeFactory).FullName }, found.Select(t => t.FullName));
            // The type has the same full name but comes from a separately loaded copy of the
            // assembly, not the one already loaded.
            Assert.NotSame(typeof(TestCustomTypeFactory).Assembly, found[0].Assembly);

            // LoadAndFilter is expected to return the very type already found under the name
            // Plugin.dll; a file never seen and absent from disk gives null.
            var one = DynamicLoader.Instance.LoadAndFilter(Path.Combine(Folder, "Plugin.dll"), typeof(ICustomTypeFactory));
            Assert.Equal(typeof(TestCustomTypeFactory).FullName, one.FullName);
            // the copy it loaded from the file's bytes, not a second one
            Assert.Same(found[0], one);
            Assert.Null(DynamicLoader.Instance.LoadAndFilter(Path.Combine(Folder, "Missing.dll"), typeof(ICustomTypeFactory)));
        }
    }

    public class ScenePackageTests : SceneTestBase
    {
        private readonly string _cache;

        public ScenePackageTests()
        {
            // The trailing slash matches how every cache folder is passed to ResFactory.Init in
            // these tests.
            _cache = Path.Combine(Folder, "cache") + "/";
            ResFactory.Instance.Init("localhost:1/cs", "http://localhost:1/res", _cache, false, "scenes");
        }

        [Fact]
        public void PackageZipsItsScenesAndLoadsThemBackWithNamesNodesAndNesting()
        {
            var first = SceneManager.Instance.CreateScene(true, LoadMode.Default, "First");
            var table = Node(first, SceneNodeType.Empty, "Table", new Vector3(1, 0, 0));
            var second = SceneManager.Instance.CreateScene(false, LoadMode.Default, "Second");
            var lamp = Node(second, SceneNodeType.Camera, "Lamp", new Vector3(0, 4, 0));
            // The second scene hangs under the first scene's table.
            second.Root.RealObject.transform.SetParent(table.RealObject.transform, true);
            // Descriptors hold their nodes weakly: the ids are kept for after the package is deleted.
            string tableId = table.Guid, lampId = lamp.Guid;
            string zip = Path.Combine(Folder, "package.zip");
            bool? packed = null;
            // SavePackage reports through its callback, so the test runs frames until packed is
            // set and then requires true.
            Package.SavePackage(zip, ok => packed = ok, p => { });
            Assert.True(Frames(() => packed != null), "not packed");
            Assert.True(packed);
            using (var archive = new ZipFile(zip))
            {
                var names = archive.Cast<ZipEntry>().Select(e => e.Name).ToList();
                Assert.Contains("index.ui", names);
                Assert.Contains("ResCacheData.xml", names);
                Assert.Equal(2, names.Count(n => n.StartsWith("local/") && n.EndsWith(".ui")));
            }

            // The original package is deleted before loading, so every scene checked below comes
            // from the zip.
            SceneManager.Instance.DeleteScenePackage(PackageId);
            var loaded = SceneManager.Instance.GetPackageInst(SceneManager.Instance.CreatePackage());
            var finished = new List<string>();
            MessageHandler<string> listener = id => finished.Add(id);
            // MessageHelper is global, so the listener is removed in finally. It collects the ids
            // announced as each scene's nodes finish loading.
            MessageHelper.AddListener("LoadAllSceneNodeFinished", listener);
            bool? unpacked = null;
            try
            {
                loaded.LoadPackage(zip, ok => unpacked = ok, p => { });
                Assert.True(Frames(() => unpacked != null), "not unpacked");
            }
            finally
            {
                MessageHelper.RemoveListener("LoadAllSceneNodeFinished", listener);
            }

            Assert.True(unpacked);
            Assert.Equal(new[] { "First", "Second" }, loaded.SceneInfoList.Select(i => i.SceneName).OrderBy(n => n));
            var first2 = loaded.GetScene(first.SceneID);
            var second2 = loaded.GetScene(second.SceneID);
            Assert.Equal("First", first2.Name);
            Assert.Equal(new[] { tableId }, first2.Root.SceneNodes.Select(n => n.Guid));
            Assert.Equal(new[] { lampId }, second2.Root.SceneNodes.Select(n => n.Guid));
            // Nesting survives: the second scene's root hangs under the loaded table's transform,
            // and the first scene's root hangs under the package root.
            Assert.Same(first2.Root.GetSceneNode(tableId).RealObject.transform, second2.Root.RealObject.transform.parent);
            Assert.Same(loaded.Root.transform, first2.Root.RealObject.transform.parent);
            Assert.Equal(new[] { first.SceneID, second.SceneID }.OrderBy(s => s), finished.OrderBy(s => s));
            // The package's working folder is expected to be removed once loading has finished.
            Assert.False(Directory.Exists(loaded.Directory));
            // A missing archive, or a folder that cannot be written, ends the job with a failure.
            bool? unwritable = null, missing = null;
            // A path inside a folder that does not exist is the unwritable case. Both failures get
            // 5 s of frames and must report false, not stay null.
            loaded.SavePackage(Path.Combine(Folder, "none", "p.zip"), ok => unwritable = ok, p => { });
            Assert.True(Frames(() => unwritable != null, 5) && unwritable == false, "save failure not reported");
            loaded.LoadPackage(Path.Combine(Folder, "none.zip"), ok => missing = ok, p => { });
            Assert.True(Frames(() => missing != null, 5) && missing == false, "load failure not reported");
        }

    }
}

namespace Tests.GUISceneManagerTests
{
    using ResTransfer;
    using ResTransfer.UserCenter;
    using Tests.GarreLorTests;

    public class SceneResourceTests : SceneTestBase, IClassFixture<ResPlatformFixture>
    {
        private readonly ResPlatformFixture _platform;

        public SceneResourceTests(ResPlatformFixture platform)
        {
            _platform = platform;
            // The cs and uc hosts are both derived from ResHost by replacing "/res", so ResHost
            // must contain that segment. Transfer files go under the test's Folder.
            ResTransferCompontent.Instance.Init(platform.ResHost, platform.ResHost.Replace("/res", "/cs"), platform.ResHost.Replace("/res", "/uc"), "", "", Path.Combine(Folder, "transfer"), null);
            ResTransferCompontent.Instance.SetMacToken(new UcMacToken("tests-token", DateTime.Now, "tests-key", "tester"));
            OpenCache("first");
        }

        // A new resource factory (as at a restart) on an empty cache: scenes then come from the server.
        private void OpenCache(string name)
        {
            PlayerLoopRunner.ClearScene();
            // The name selects a new subfolder and is also the factory's last argument, so every
            // call starts on an empty cache that holds nothing from earlier saves.
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, Path.Combine(Folder, name) + "/", false, name);
        }

        private static ResourceInfoData Info(string title)
        {
            var info = new ResourceInfoData { title = title };
            // Resource info for SaveAs: one category code, a lifecycle entry and one coverage.
            info.categoryInfo["RC"] = new List<ResTransfer.CategoryItem> { new ResTransfer.CategoryItem("RC11020000000000") };
            info.lifeCycle = new LifeCycleItem("v0.1", "tester");
            info.coverages.Add(new CoverageItem("nd"));
            return info;
        }

        private static Scene Load(string resID)
        {
            // Clears all packages and creates a new one, so the scene loads into a clean manager.
            SceneManager.Instance.ClearAllScenePackages();
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            bool? ok = null;
            var progress = new List<float>();
            scene.Load(resID, LoadMode.Default, (s, success) => ok = success, s => progress.Add(s.Root.Progress));
            Assert.True(Frames(() => ok != null), "not loaded");
            Assert.True(ok);
            // The last progress report must be exactly 1f.
            Assert.Equal(1f, progress.Last());
            return scene;
        }

        [Fact]
        public void SavedSceneIsUploadedThenLoadedByItsIdAndSaveUpdatesIt()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            string table = Node(scene, SceneNodeType.Empty, "Table", new Vector3(1, 0, 2)).Guid;
            bool? saved = null;
            // SaveAs uploads a new resource and sets ResID, which must parse as a Guid.
            scene.SaveAs(Info("Lab scene"), (s, ok) => saved = ok);
            Assert.True(Frames(() => saved != null));
            Assert.True(saved);
            string id = scene.ResID;
            Assert.True(SceneUtilIsGuid(id), id);

            // A fresh cache means the load has to fetch the scene from the server instead of
            // reusing the saved file.
            OpenCache("second");
            var loaded = Load(id);
            Assert.Equal(new[] { table }, loaded.Root.SceneNodes.Select(n => n.Guid));
            Near(new Vector3(1, 0, 2), loaded.Root.GetSceneNode(table).RealObject.transform.position);
            Assert.Equal(id, loaded.ResID);

            string cup = Node(loaded, SceneNodeType.Camera, "Cup", new Vector3(0, 1, 0)).Guid;
            saved = null;
            // Save on a scene that already has a ResID updates that same resource, so loading the
            // id on the third cache shows both nodes.
            loaded.Save((s, ok) => saved = ok);
            Assert.True(Frames(() => saved != null));
            Assert.True(saved);

            OpenCache("third");
            var again = Load(id);
            Assert.Equal(new[] { table, cup }.OrderBy(g => g), again.Root.SceneNodes.Select(n => n.Guid).OrderBy(g => g));

            // The editor lists the GUI scenes of its category.
            ResListInfoData list = null;
            // The query must list the new id among CREATED resources for arguments 0 and 10, while
            // a count of 0 is rejected with ArgumentOutOfRangeException.
            DependencyInjection.Container.Resolve<IQuanonexResNetService>().Query(ResLifeCycleStatus.CREATED, 0, 10, l => list = l);
            Assert.True(Frames(() => list != null));
            Assert.Contains(id, list.listRes.Select(r => r.ResourceID));
            Assert.Throws<ArgumentOutOfRangeException>(() => DependencyInjection.Container.Resolve<IQuanonexResNetService>().Query(ResLifeCycleStatus.CREATED, 0, 0, l => { }));
        }

        [Fact]
        public void SaveWithoutAResourceAndLoadOfAMissingResourceFail()
        {
            var scene = SceneManager.Instance.CreateScene(true);
            Node(scene, SceneNodeType.Empty, "Table", Vector3.zero);
            bool? saved = null;
            // With no ResID, Save fails at once: saved is false right after the call, with no
            // frames run.
            scene.Save((s, ok) => saved = ok);
            Assert.False(saved);

            bool? loaded = null;
            var other = SceneManager.Instance.CreateScene(false);
            // A random Guid names no resource, so the load reports false after frames have run.
            other.Load(Guid.NewGuid().ToString(), LoadMode.Default, (s, ok) => loaded = ok);
            Assert.True(Frames(() => loaded != null));
            Assert.False(loaded);
        }

        private static bool SceneUtilIsGuid(string id)
        {
            Guid g;
            // Only checks that the id parses as a Guid; the parsed value is discarded.
            return Guid.TryParse(id, out g);
        }
    }
}
