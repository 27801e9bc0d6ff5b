/*
 * Tests the UI editor as the shell uses it. This covers creating, switching and removing
 * sketchpads with their events, and saving a single control and whole sketchpads to JSON and to
 * zipped .ui files. The tests load them back with their children, values and layers, turn wave and
 * mp4 files into player controls, and exercise zip storage and layer moves. StartWithShell runs
 * the program's startup and then puts the test shell's runtime and scene manager in place of the
 * program's; other suites call it too. Each test gets a temporary folder, a standalone canvas for
 * loaded sketchpads and a list of sketchpad events. CreateSketchpad and Mount do what the shell
 * does for a new sketchpad and a dropped control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Common.Sketchpads;
using GUISceneManager;
using Newtonsoft.Json.Linq;
using UIEditor;
using UIEditor.Control.Layer;
using UIEditor.QuanonexResourceFactory;
using UnityEngine;
using Xunit;

namespace Tests.UIEditorTests
{
    /// <summary>The shell's scene nodes as 140's layer manager reorders them.</summary>
    public class ShellSceneManager : Tests.ContainerControlTests.ShellSceneManager, ISceneManager
    {
        /// <summary>
        /// An explicit implementation, so only callers that go through ISceneManager reach it; the
        /// index is applied directly as the sibling index.
        /// </summary>
        void ISceneManager.SetGameObjectOrder(GameObject go, int index)
        {
            go.transform.SetSiblingIndex(index);
        }
    }

    [Collection("Designer")]
    public class UIEditorTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance; Dispose deletes it together with everything saved in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "uieditor-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the handlers the constructor attaches, in the order the manager raises its
        /// events, as "new", "active", "deactive" or "removed" followed by the sketchpad's name.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        /// <summary>
        /// Loaded sketchpads are hung here so they sit under a canvas control; this canvas is not
        /// added to any scene.
        /// </summary>
        private readonly GameObject _canvas;
        private readonly ShellSceneManager _scene = new ShellSceneManager();

        /// <summary>The container the program's start builds (GUI nodes by 140's ControlNodeFactory), with the shell's own
        /// runtime and scene manager.</summary>
        internal static void StartWithShell(ISceneManager scene)
        {
            // The startup builds DependencyInjection.Container as the program does.
            global::Main.Startup.Run(new string[0]);
            var shell = new ContainerBuilder();
            shell.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>();
            shell.RegisterInstance(scene).As<ISceneManager>();
            // Update adds these registrations to the built container. Autofac resolves the latest
            // registration of a service, so the shell's runtime and scene manager take the place
            // of the program's.
            shell.Update(DependencyInjection.Container);
        }

        public UIEditorTests()
        {
            PlayerLoopRunner.ClearScene();
            GUISceneManager.SceneManager.Instance.ClearAllScenePackages();
            Directory.CreateDirectory(_dir);
            // Referencing these control types, JsonMap's among them, ties their assemblies in
            // before StartWithShell builds the container.
            var parts = new[] { typeof(AudioPlayerControl.AudioPlayerControl), typeof(VideoPlayerControl.VideoPlayerControl), typeof(ImageControl.ImageControl), typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl), typeof(UnityButton.UnityButton),
                typeof(TabControl.TabControl), typeof(SelectListControl.SelectListControl), typeof(CardListControl.CardListControl), typeof(SwitchControl.SwitchControl), typeof(RadioGroupControl.RadioGroupControl), typeof(JsonMap.ControlMap) };
            StartWithShell(_scene);
            _canvas = new GameObject("Canvas", typeof(RectTransform));
            _canvas.AddComponent<CanvasControl.CanvasControl>();
            // The handlers attach to the manager resolved after the shell start, the same one the
            // tests reach through Manager.
            var manager = Manager;
            manager.NewSketchpadEvent += s => _events.Add("new " + s.Transform.name);
            manager.ActiveSketchpadEvent += s => _events.Add("active " + s.Transform.name);
            manager.DeactiveSketchpadEvent += s => _events.Add("deactive " + s.Transform.name);
            manager.RemoveSketchpadEvent += s => _events.Add("removed " + s.Transform.name);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static ISketchpadManager Manager
        {
            // Resolved on every use, so it always comes from the current container.
            get { return DependencyInjection.Container.Resolve<ISketchpadManager>(); }
        }

        /// <summary>What the shell does for a new sketchpad: a scene of its own, the sketchpad made in it on a canvas on the scene's root.</summary>
        private ISketchpad CreateSketchpad(string name)
        {
            var scenes = GUISceneManager.SceneManager.Instance;
            // The first sketchpad creates the package; later ones add scenes to it.
            if (scenes.PackageInsts.Count == 0) scenes.CreatePackage();
            // Each sketchpad gets its own scene, made the default, so the nodes created while
            // building it land there.
            scenes.DefaultScene = scenes.CreateScene(true, LoadMode.Default, name);
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.SetParent(scenes.DefaultScene.Root.RealObject.transform, false);
            canvas.AddComponent<CanvasControl.CanvasControl>();
            ISketchpad made = null;
            // made is read as soon as Create returns, so the result depends on the callback having
            // run by then; otherwise null is returned.
            Manager.Create(name, 400, 300, canvas, pad => made = pad);
            return made;
        }

        /// <summary>What the shell does for a control dropped on a sketchpad: a scene node on a new layer.</summary>
        private IControl Mount(ISketchpad pad, string key)
        {
            var control = (Control)Control.Create(key);
            // The control joins the test's scene manager first; that is the same instance
            // registered as ISceneManager, through which layer moves reorder objects.
            _scene.Add(control.gameObject);
            control.Is3dpControl = true;
            // Named by its key, so the round-trip tests can tell loaded controls apart by Name.
            control.Name = key;
            control.transform.SetParent(pad.Transform, false);
            // Gives the control the next layer on the pad: 1, 2 and 3 for the first three
            // controls.
            DependencyInjection.Container.Resolve<ILayerManager>().SetNewControlLayer(control);
            return control;
        }

        [Fact]
        public void SketchpadsAreCreatedSwitchedAndRemovedWithTheirEvents()
        {
            var a = CreateSketchpad("A");
            var b = CreateSketchpad("B");
            Assert.NotNull(a.Transform.parent.GetComponent<CanvasControl.CanvasControl>());
            Assert.Equal(new Vector2(400, 300), ((RectTransform)a.Transform).sizeDelta);
            // The creation events are checked only after a frame has run.
            PlayerLoopRunner.RunFrame();
            Assert.Equal(new[] { "new A", "new B" }, _events);
            Assert.Equal(new[] { a, b }, Manager.Sketchpads);

            Manager.SetActive(a);
            Manager.SetActive(b);
            Manager.SetActive(b);
            // Activating A adds only "active A". Activating B first deactivates A, then activates
            // B. The second SetActive(b) adds nothing, because B is already active.
            Assert.Equal(new[] { "new A", "new B", "active A", "deactive A", "active B" }, _events);
            // The default scene follows the active sketchpad.
            Assert.Same(GUISceneManager.SceneManager.Instance.FindSceneNode(b.Transform.gameObject).Scene, GUISceneManager.SceneManager.Instance.DefaultScene);

            var text = Mount(b, "UnityText");
            Assert.Same(b, Manager.Find(text.gameObject));
            var scene = GUISceneManager.SceneManager.Instance.DefaultScene;
            var shown = b.Transform.gameObject;
            // Destroying the active sketchpad leaves no active one and takes its scene out of the
            // package.
            b.Destroy();
            Assert.Equal("removed B", _events.Last());
            Assert.Null(Manager.ActiveSketchpad);
            Assert.Equal(new[] { a }, Manager.Sketchpads);
            // Its scene is deleted, and it and its controls are gone from the screen.
            Assert.DoesNotContain(scene, GUISceneManager.SceneManager.Instance.PackageInsts[0].Scenes);
            PlayerLoopRunner.RunFrame();
            // Unity's == reports destroyed objects as null only after the frame in which Destroy
            // takes effect.
            Assert.True(shown == null && text.gameObject == null);
            Assert.True(a.Transform.gameObject != null);
        }

        [Fact]
        public void SavedControlIsItsTypeKeyAndItsOwnJsonAsText()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var text = (UnityText.UnityText)Mount(pad, "UnityText");
            text.text = "Hello";
            // SerializeControl returns a JSON string; parsing it once gives the envelope with
            // Version, Type and Control.
            var json = JObject.Parse(DependencyInjection.Container.Resolve<ISerializeCenter>().SerializeControl(text));
            Assert.Equal("1.0.0", (string)json["Version"]);
            Assert.Equal("UnityText", (string)json["Type"]);
            // Info is itself a JSON string inside the envelope, so it is parsed a second time.
            var info = JObject.Parse((string)json["Control"]["Info"]);
            Assert.Equal("Hello", (string)info["text"]);
            // Engine members of the component are not written.
            Assert.Null(info["gameObject"]);
            Assert.Null(info["transform"]);
        }

        [Fact]
        public void SketchpadRoundTripsThroughJsonAndZipWithItsControlsAndValues()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var text = (UnityText.UnityText)Mount(pad, "UnityText");
            var toggle = (UnityToggle.UnityToggle)Mount(pad, "UnityToggle");
            var slider = (UnitySlider.UnitySlider)Mount(pad, "UnitySlider");
            text.text = "Hello";
            text.fontSize = 20;
            toggle.IsOn = false;
            slider.Value = 0.75f;
            PlayerLoopRunner.RunFrame();

            var container = DependencyInjection.Container;
            string saved = null, failed = null;
            // On success, the callback hands back the value that Deserialize takes below, and
            // failed stays null.
            container.Resolve<ISerializeCenter>().Serialize(Path.Combine(_dir, "pad.json"), pad, u => saved = u, e => failed = e);
            Assert.Null(failed);
            var zipped = new List<string>();
            // A second center with the same serializer but with ZipStorage, whose save callback
            // records each file it writes in zipped.
            var zipCenter = new SerializeCenter(container.Resolve<ISerializer>(),
                new ZipStorage(container.Resolve<IZip>(), container.Resolve<IStorage>(), zipped.Add, e => failed = e), container);
            var folder = Path.Combine(_dir, "pad");
            Directory.CreateDirectory(folder);
            // Saving to a folder produces exactly one file: the folder path followed by .ui.
            zipCenter.Serialize(folder, pad, null, null);
            Assert.Null(failed);
            Assert.Equal(new[] { folder + ".ui" }, zipped);
            // The folder is deleted before loading, so the zipped load below can only use what is
            // in the .ui file.
            Directory.Delete(folder, true);

            // One loop checks the plain copy and the zipped copy, which must load to the same
            // result.
            foreach (var loaded in new[] { container.Resolve<ISerializeCenter>().Deserialize(saved), zipCenter.Deserialize(folder + ".ui") })
            {
                // Parented to the test canvas and given a frame before its controls are read.
                loaded.Transform.SetParent(_canvas.transform, false);
                PlayerLoopRunner.RunFrame();
                Assert.NotSame(pad, loaded);
                // Reads the children in sibling order, each through its control component.
                var controls = Enumerable.Range(0, loaded.Transform.childCount).Select(i => loaded.Transform.GetChild(i).gameObject.Get3DpControl<IControl>()).ToList();
                // The names equal the keys Mount gave, in mounting order.
                Assert.Equal(new[] { "UnityText", "UnityToggle", "UnitySlider" }, controls.Select(c => c.Name));
                var t = (UnityText.UnityText)controls[0];
                Assert.Equal("Hello", t.text);
                Assert.Equal(20, t.fontSize);
                Assert.False(((UnityToggle.UnityToggle)controls[1]).IsOn);
                Assert.Equal(0.75f, ((UnitySlider.UnitySlider)controls[2]).Value);
                // The layers come back as 1, 2 and 3, the order in which Mount assigned them.
                Assert.Equal(new[] { 1, 2, 3 }, controls.Select(c => c.LayerIndex));
                // A loaded sketchpad is registered with the manager just like a created one.
                Assert.Contains(loaded, Manager.Sketchpads);
            }
        }

        [Fact]
        public void SketchpadWithAnAudioAndAVideoControlRoundTripsWithTheirValues()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var audio = (AudioPlayerControl.AudioPlayerControl)Mount(pad, "AudioPlayerControl");
            var video = (VideoPlayerControl.VideoPlayerControl)Mount(pad, "VideoPlayerControl");
            PlayerLoopRunner.RunFrame();
            audio.IsLoop = true;
            audio.Volume = 40;
            audio.AudioPlayerStyleMode = global::MeldeLor.UI.AudioPlayerStyleMode.Lite;
            audio.TitleControl.text = "Song";
            video.Alpha = 0.5f;

            var center = DependencyInjection.Container.Resolve<ISerializeCenter>();
            string saved = null, failed = null;
            center.Serialize(Path.Combine(_dir, "media.json"), pad, u => saved = u, e => failed = e);
            Assert.Null(failed);
            var loaded = center.Deserialize(saved);
            loaded.Transform.SetParent(_canvas.transform, false);
            PlayerLoopRunner.RunFrame();

            // The audio control is filled by 080's AudioPlayerControlMap, the video control (its map left out) by Json.NET.
            Assert.IsType<JsonMap.AudioPlayerControlMap>(DependencyInjection.Container.ResolveKeyed<JsonMap.IMap>(typeof(AudioPlayerControl.AudioPlayerControl)));
            var a = (AudioPlayerControl.AudioPlayerControl)loaded.Transform.GetChild(0).gameObject.Get3DpControl<IControl>();
            var v = (VideoPlayerControl.VideoPlayerControl)loaded.Transform.GetChild(1).gameObject.Get3DpControl<IControl>();
            Assert.True(a.IsLoop);
            Assert.Equal(40, a.Volume);
            Assert.Equal(global::MeldeLor.UI.AudioPlayerStyleMode.Lite, a.AudioPlayerStyleMode);
            Assert.Equal("Song", a.TitleControl.text);
            Assert.Equal(0.5f, v.Alpha);
            // The layer indices 1 and 2 survive the load.
            Assert.Equal(new[] { 1, 2 }, new IControl[] { a, v }.Select(c => c.LayerIndex));
        }

        [Fact]
        public void ADesignWithAContainerATabControlAndListsLoadsBackWithItsChildrenAndValues()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var container = Mount(pad, "ContainerControl");
            var tab = (TabControl.TabControl)Mount(pad, "TabControl");
            var list = (SelectListControl.SelectListControl)Mount(pad, "SelectListControl");
            var cards = (CardListControl.CardListControl)Mount(pad, "CardListControl");
            var group = Mount(pad, "RadioGroupControl");
            PlayerLoopRunner.RunFrame();
            // Children are first mounted on the pad, then moved under the container with AddChild.
            container.AddChild(Mount(pad, "UnityButton"));
            container.AddChild(Mount(pad, "SwitchControl"));
            group.AddChild(Mount(pad, "RadioControl"));
            var on = (RadioControl.RadioControl)Mount(pad, "RadioControl");
            group.AddChild(on);
            // Only the second radio is switched on, so it must come back as the group's active
            // radio.
            on.UnityToggle.IsOn = true;
            tab.AddTabPage();
            // Two added pages on top of the one the tab starts with make three.
            tab.AddTabPage();
            list.ItemLabels = new List<string> { "Alpha", "Beta", "Gamma" };
            cards.Row = 2;
            // A 2 by 2 card list holds 4 cards, which the load must rebuild from Row and Col.
            cards.Col = 2;

            // Saved as the designer saves (Json.NET writes each list as {"$type", "$values"}); loaded after the pad is gone.
            var center = DependencyInjection.Container.Resolve<ISerializeCenter>();
            string saved = null, failed = null;
            center.Serialize(Path.Combine(_dir, "design.json"), pad, u => saved = u, e => failed = e);
            Assert.Null(failed);
            // The original pad is destroyed before loading, so the loaded controls cannot be the
            // originals.
            pad.Destroy();
            var loaded = center.Deserialize(saved);
            loaded.Transform.SetParent(_canvas.transform, false);
            PlayerLoopRunner.RunFrame();

            // Only children whose control is marked Is3dpControl count, which leaves out objects a
            // control builds for itself.
            Func<Transform, IEnumerable<IControl>> controls = t => t.Cast<Transform>().Select(c => c.gameObject.Get3DpControl<IControl>()).Where(c => c != null && c.Is3dpControl);
            var top = controls(loaded.Transform).ToList();
            Assert.Equal(new[] { "ContainerControl", "TabControl", "SelectListControl", "CardListControl", "RadioGroupControl" }, top.Select(c => c.GetType().Name));
            Assert.Equal(new[] { "UnityButton", "SwitchControl" }, controls(top[0].gameObject.transform).Select(c => c.GetType().Name));
            var t2 = (TabControl.TabControl)top[1];
            Assert.Equal(3, t2.OptionList.Count);
            // Three tab options and three page containers, one of each for every page.
            Assert.Equal(3, t2.ContainerList.Count);
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, ((SelectListControl.SelectListControl)top[2]).ItemLabels);
            var c2 = (CardListControl.CardListControl)top[3];
            Assert.Equal(new[] { 2, 2, 4 }, new[] { c2.Row, c2.Col, c2.Count });
            var radios = controls(top[4].gameObject.transform).Cast<RadioControl.RadioControl>().ToList();
            // The radios keep their order and state: the first is off and the second is on.
            Assert.Equal(new[] { false, true }, radios.Select(r => r.UnityToggle.IsOn));
            Assert.Same(radios[1], ((RadioGroupControl.RadioGroupControl)top[4]).ActiveRadio);
        }

        [Fact]
        public void ALoadedImageHasTheSpriteItWasSavedWith()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var image = (ImageControl.ImageControl)Mount(pad, "ImageControl");
            image.ImageSource = new NAssetsDatabase.AssetSprite { PackIdentifier = "pack", Asset = "saved" };
            var center = DependencyInjection.Container.Resolve<ISerializeCenter>();
            string saved = null;
            center.Serialize(Path.Combine(_dir, "image.json"), pad, u => saved = u, null);
            var loaded = center.Deserialize(saved).Transform.GetChild(0).gameObject.Get3DpControl<ImageControl.ImageControl>();
            // Made with its skin as a new image is, whose source 080's map fills in place: the saved sprite, not the skin's.
            Assert.Equal("pack/saved", loaded.ImageSource.Identifier);
        }

        [Fact]
        public void AWaveAndAnMp4FileBecomeTheirPlayerControls()
        {
            // Writes a wave file and an mp4 file into the test folder; the extension of each path
            // picks its factory.
            var wav = Tests.AudioPlayerControlTests.AudioPlayerControlTests.Wave(_dir, "song.wav", 1f);
            var mp4 = Tests.VideoPlayerControlTests.VideoPlayerControlTests.Mp4(_dir, "clip.mp4", 1000);
            var made = new List<GameObject>();
            // For each file, the first factory whose CanHandle accepts its extension handles it.
            // The callback adds the made object, or null on failure, and the test reads made[0] as
            // the wave's object and made[1] as the mp4's.
            foreach (var file in new[] { wav, mp4 })
                DependencyInjection.Container.Resolve<IEnumerable<IQuanonexResourceFactory>>().First(f => f.CanHandle(Path.GetExtension(file)))
                    .Handle(file, (ok, go) => made.Add(ok ? go : null));
            // Three frames give both factories time to finish.
            PlayerLoopRunner.RunFrames(3);

            var audio = (AudioPlayerControl.AudioPlayerControl)made[0].Get3DpControl<IControl>();
            Assert.Equal(wav, audio.FilePath);
            // The length must match the 1 passed to Wave to two decimal places.
            Assert.Equal(1f, audio.Length, 2);
            var video = (VideoPlayerControl.VideoPlayerControl)made[1].Get3DpControl<IControl>();
            Assert.Equal(mp4, video.Path);
            // Each is a control on a world-space canvas of its own.
            Assert.Equal(RenderMode.WorldSpace, made[1].GetComponent<Canvas>().renderMode);
        }

        [Fact]
        public void ZipStorageKeepsTheContentInUiDatAndReportsAMissingFolder()
        {
            var zip = DependencyInjection.Container.Resolve<IZip>();
            var failures = new List<string>();
            // Failures are collected instead of thrown; no save callback is given.
            var storage = new ZipStorage(zip, new TextStorage(null), null, failures.Add);
            var folder = Path.Combine(_dir, "home");
            Directory.CreateDirectory(folder);
            // Saving writes the text into the folder as ui.dat and packs it into folder.ui; the
            // folder is removed right after.
            storage.Save(folder, "{\"a\":1}");
            Directory.Delete(folder, true);
            // Reading the .ui returns the saved text and unpacks it into the folder again, which
            // is why ui.dat exists afterwards.
            Assert.Equal("{\"a\":1}", storage.Read(folder + ".ui"));
            Assert.True(System.IO.File.Exists(Path.Combine(folder, "ui.dat")));

            // This folder was never created, so saving fails and no .ui exists to read: one
            // failure each, two in all.
            storage.Save(Path.Combine(_dir, "missing"), "x");
            Assert.Null(storage.Read(Path.Combine(_dir, "missing.ui")));
            Assert.Equal(2, failures.Count);

            // ComponentZip names its zip after the bind id it marks the folder with, and unzips into that name.
            var source = Path.Combine(_dir, "src");
            Directory.CreateDirectory(source);
            System.IO.File.WriteAllText(Path.Combine(source, "a.txt"), "A");
            var component = new ComponentZip(zip) { BindId = "id7" };
            // Zipping src writes id7.zip into its parent folder, the test folder.
            component.Zip(source);
            var zipFile = Path.Combine(_dir, "id7.zip");
            Assert.Equal("id7", component.GetBindData(zipFile));
            component.UnZip(zipFile);
            Assert.Equal("A", System.IO.File.ReadAllText(Path.Combine(_dir, "id7", "a.txt")));
            // The temp_id7 marker is not left among the unpacked files.
            Assert.False(System.IO.File.Exists(Path.Combine(_dir, "id7", "temp_id7")));
        }

        [Fact]
        public void LayersMoveUpAndToTheBottomInSiblingOrder()
        {
            var pad = CreateSketchpad("A");
            PlayerLoopRunner.RunFrame();
            var a = Mount(pad, "UnityText");
            var b = Mount(pad, "UnityImage");
            var c = Mount(pad, "UnityText");
            // Mount gave the three controls layers 1, 2 and 3 in order.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { a, b, c }.Select(x => x.LayerIndex));
            var layers = DependencyInjection.Container.Resolve<ILayerManager>();
            var moved = new List<string>();
            // Records each reorder as name@index; the test expects one event for each move.
            layers.GameObjectOrderChangedEvent += (go, i) => moved.Add(go.name + "@" + i);
            // Reads the pad's children in sibling order as controls.
            Func<IEnumerable<IControl>> order = () => Enumerable.Range(0, pad.Transform.childCount).Select(i => pad.Transform.GetChild(i).gameObject.Get3DpControl<IControl>());

            // One step up swaps a with b in sibling order, and a's layer index then reads 3.
            layers.SetToperLevel(a);
            Assert.Equal(new[] { b, a, c }, order());
            Assert.Equal(3, a.LayerIndex);

            // Moving c to the bottom puts it first among the siblings, with layer 1.
            layers.SetLowestLevel(c);
            Assert.Equal(new[] { c, b, a }, order());
            Assert.Equal(1, c.LayerIndex);

            // Moving b to the top puts it last; one step down then swaps it back under a.
            layers.SetTopestLevel(b);
            Assert.Equal(new[] { c, a, b }, order());
            layers.SetLowerLevel(b);
            Assert.Equal(new[] { c, b, a }, order());
            // Four moves raised four order-changed events.
            Assert.Equal(4, moved.Count);

            // Pure rules: a move to the front takes one under the first layer, never below 0; one to the back ties the last.
            var helper = new LayerHelper();
            Assert.Equal("0,0", helper.SetSiblingIndex(new List<int> { 0, 2, 5 }, 2, 0).ToString());
            Assert.Equal("1,0", helper.SetSiblingIndex(new List<int> { 2, 3, 5 }, 2, 0).ToString());
            Assert.Equal("5,2", helper.SetSiblingIndex(new List<int> { 1, 3, 5 }, 0, 2).ToString());
            // The new layer is 6, one above the highest existing layer, 5.
            Assert.Equal("6,3", helper.GetNewControlLayer(new List<int> { 1, 3, 5 }).ToString());
            // With a one-element list, the call with 0 and 3 returns null instead of a result.
            Assert.Null(helper.SetSiblingIndex(new List<int> { 1 }, 0, 3));
        }
    }
}
