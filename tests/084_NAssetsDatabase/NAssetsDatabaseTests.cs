/*
 * Tests for the asset database, run against a local HTTP service that NdrServerFixture starts once
 * for the whole class. Each test stores files straight into the fixture's data folder and points
 * the static resource client at the service. It then pumps player-loop frames until the
 * asynchronous loads or uploads call back. The constructor clears the scene, rebuilds the Autofac
 * container around this test's fake browser and resets the database, so cached entries and
 * reference counts never carry over from one test to the next. Helpers build PNGs with Texture2D,
 * write zip archives as bundles and write temporary input files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using NAssetsDatabase;
using NAssetsDatabase.Common;
using NAssetsDatabase.Control;
using NAssetsDatabase.Editor;
using NAssetsDatabase.NAssets;
using NAssetsDatabase.NAssetsBinder;
using NAssetsDatabase.NEditor;
using NAssetsDatabase.Serialize;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.NAssetsDatabaseTests
{
    /// <summary>The NDR stand-in of stubs/LocalServer on a free port, with a data folder of its own.</summary>
    public sealed class NdrServerFixture : IDisposable
    {
        /// <summary>
        /// The process owns the data folder and base URL; Url adds the "ndr/" segment that every
        /// stored file is served under.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();
        public string Data => _server.Data;
        public string Url => _server.Url + "ndr/";

        /// <summary>Stores a file on the service as if uploaded, and returns its id.</summary>
        public string Store(string name, byte[] content)
        {
            // Files live at Data/ndr/<id>/<name>, so a fresh GUID per call gives each file its own
            // folder; storing the same name twice gives two independent ids.
            string id = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.Combine(Data, "ndr", id));
            File.WriteAllBytes(Path.Combine(Data, "ndr", id, name), content);
            return id;
        }

        /// <summary>
        /// As an IClassFixture this runs once, after every test of the class, and stops the server
        /// process.
        /// </summary>
        public void Dispose()
        {
            _server.Dispose();
        }
    }

    /// <summary>
    /// Putting the class in the "NAssetsDatabase" collection keeps xUnit from running it in
    /// parallel with other classes in that collection; they share the static container and
    /// database.
    /// </summary>
    [Collection("NAssetsDatabase")]
    public class NAssetsDatabaseTests : IClassFixture<NdrServerFixture>
    {
        private readonly NdrServerFixture _ndr;
        /// <summary>
        /// The same fake browser is registered in every container this test builds, so panel code
        /// that resolves INAssetBrowser talks to it.
        /// </summary>
        private readonly Browser _browser = new Browser();

        public NAssetsDatabaseTests(NdrServerFixture ndr)
        {
            _ndr = ndr;
            // The order matters: the container must be built before the database is resolved and
            // reset, and Host and CacheFolder are static, so they are set again for every test.
            PlayerLoopRunner.ClearScene();
            DependencyInjection.Build(b => b.RegisterInstance(_browser).As<INAssetBrowser>());
            NAssetDependencyInjection.Resove<IAssetDatabase>().Reset();
            NdrResourceClient.Host = ndr.Url;
            NdrResourceClient.CacheFolder = Path.Combine(ndr.Data, "client-cache");
        }

        /// <summary>
        /// Resolves from DependencyInjection's container, while Database below goes through
        /// NAssetDependencyInjection.
        /// </summary>
        private static T Resolve<T>() => DependencyInjection.Container.Resolve<T>();

        private static IAssetDatabase Database => NAssetDependencyInjection.Resove<IAssetDatabase>();

        [Fact]
        public void ControlSpriteLoadsFromMetaOnNdrWithItsAtlas()
        {
            // The picture and its meta are stored under separate ids; the control is given only
            // the meta id, from which it finds the picture and its atlas.
            string pictureId = _ndr.Store("picture.png", Png(16, 8));
            var meta = new AssetMeta { Asset = new AssetResource { Identification = pictureId, Atlas = new AssetAtlas { Border = new Vector4(1, 2, 3, 4), Pivot = new Vector2(0, 1) } } };
            string metaId = _ndr.Store("picture.png.metax", System.Text.Encoding.UTF8.GetBytes(Resolve<ISerializer>().Serialize(meta)));

            var control = new GameObject("Image");
            var sprite = new AssetSprite();
            bool loaded = false;
            // The callbacks are registered before Apply, so the load's completion is observed even
            // if it arrives on the first frame.
            sprite.SetApplyCallback(control, () => loaded = true, null);
            sprite.Apply(metaId);
            Assert.True(Frames(() => loaded));

            Assert.Equal("picture.png", sprite.Sprite.name);
            Assert.Equal(new Vector2(16, 8), sprite.Sprite.rect.size);
            Assert.Equal(new Vector4(1, 2, 3, 4), sprite.Sprite.border);
            // The meta's normalised pivot (0, 1) times the 16×8 rect gives the pixel pivot (0, 8).
            Assert.Equal(new Vector2(0, 8), sprite.Sprite.pivot);
            Assert.EndsWith(pictureId + "/picture.png", sprite.LocalPath);
            // The database caches the loaded sprite under the meta id, so it hands back the same
            // instance.
            Assert.Same(sprite.Sprite, Database.GetAsset<Sprite>(metaId));
        }

        [Fact]
        public void BundleAssetsLoadByNameAndAreCachedApart()
        {
            // The bundle holds Knob.png at its root and Arrow.png under icons/; both are asked for
            // by bare name, so an entry's folder is not part of its name.
            string pack = _ndr.Store("sprites.ab", Bundle());
            var knob = Load(new GameObject("A"), pack, "Knob");
            var arrow = Load(new GameObject("B"), pack, "Arrow");
            Assert.True(Frames(() => knob.IsFlushed && arrow.IsFlushed));

            Assert.Equal(new Vector2(12, 12), knob.Sprite.rect.size);
            Assert.Equal(new Vector2(6, 10), arrow.Sprite.rect.size);
            // Each asset of a pack gets its own entry keyed "pack/asset"; the keys are sorted
            // before comparing, since the dictionary order is not fixed.
            Assert.Equal(new[] { pack + "/Arrow", pack + "/Knob" }, Database.Datas.Keys.OrderBy(k => k));
        }

        [Fact]
        public void SharedAssetIsCountedPerControlAndDestroyedWithTheLast()
        {
            string id = _ndr.Store("shared.png", Png(4, 4));
            var first = Load(new GameObject("First"), id, null);
            var second = Load(new GameObject("Second"), id, null);
            Assert.True(Frames(() => first.IsFlushed && second.IsFlushed));
            Assert.Same(first.Sprite, second.Sprite);
            // With two controls loading the same id, the test expects a count of three on the
            // shared entry.
            Assert.Equal(3, Database.Datas[id].RefCount);

            // The holder is read before the GameObject is destroyed, because Find can no longer
            // reach it afterwards.
            var firstHolder = GameObject.Find("First").GetComponent<NAssetsDatabase.AssetRegistHolder>().AssetHolder;
            GameObject.Destroy(GameObject.Find("First"));
            // Unity carries out Destroy at the end of the frame, so a frame must run before the
            // count drops to two and the holder empties.
            PlayerLoopRunner.RunFrame();
            Assert.Equal(2, Database.Datas[id].RefCount);
            Assert.Empty(firstHolder.Assets);

            // Unloading the last user takes the entry out of Datas entirely instead of leaving it
            // at a zero count.
            second.Unload();
            Assert.False(second.IsFlushed);
            Assert.False(Database.Datas.ContainsKey(id));
        }

        [Fact]
        public void UnknownPackReportsFailureAndCachesNothing()
        {
            var sprite = new AssetSprite();
            bool failed = false;
            sprite.SetApplyCallback(new GameObject("Image"), null, () => failed = true);
            // An id the service does not have must call the failure callback, leave Sprite null
            // and add nothing to the cache.
            sprite.Apply("no-such-pack");
            Assert.True(Frames(() => failed));
            Assert.Null(sprite.Sprite);
            Assert.Empty(Database.Datas);
        }

        [Fact]
        public void BuiltinSpritesComeFromResources()
        {
            foreach (var path in new[] { NStandardBuiltinResources.UISprite, NStandardBuiltinResources.Background, NStandardBuiltinResources.InputFieldBackground,
                NStandardBuiltinResources.Knob, NStandardBuiltinResources.Checkmark, NStandardBuiltinResources.DropdownArrow, NStandardBuiltinResources.UIMask })
            {
                Assert.True(Database.IsBuiltinResource(path));
                Assert.Equal(Path.GetFileName(path), Database.GetBuiltinResource<Sprite>(path).name);
            }
            // UITriangle is a constant of the same class but is not treated as a builtin resource.
            Assert.False(Database.IsBuiltinResource(NStandardBuiltinResources.UITriangle));
        }

        [Fact]
        public void PublishUploadsAssetThenItsMetaNamingTheAsset()
        {
            var cache = Resolve<INAssetsCache>();
            cache.Clear();
            bool isNew = false;
            // Add copies the temp file into the cache and returns its meta; isNew is passed by ref
            // for the cache to report whether the file was new.
            IAssetMeta meta = cache.Add(WriteTemp("publish.png", Png(2, 2)), ref isNew);
            string metaId = null;
            // Bind uploads the asset and then its meta, and passes the meta's new id to the
            // callback once both are stored.
            Resolve<INAssetRuntimeBinder>().Bind(meta, id => metaId = id);
            Assert.True(Frames(() => metaId != null));

            Assert.Equal(metaId, meta.Identifier);
            // The meta's folder on the service holds exactly one file, the serialized meta, which
            // must name the uploaded asset's id.
            string storedMeta = File.ReadAllText(Directory.GetFiles(Path.Combine(_ndr.Data, "ndr", metaId)).Single());
            Assert.Equal(meta.Asset.Identification, Resolve<ISerializer>().Deserialize<AssetMeta>(storedMeta).Asset.Identification);
            Assert.Equal(Png(2, 2), File.ReadAllBytes(Path.Combine(_ndr.Data, "ndr", meta.Asset.Identification, "publish.png")));
        }

        [Fact]
        public void ResourcePanelBindsPackAndAssetChosenInBrowser()
        {
            var panel = new NResourceRegisterCreator().Create();
            var register = panel.AddComponent<NResourceRegister>();
            AssetObject flushed = null;
            register.OnAssetFlushEvent = a => flushed = a;
            var sprite = new AssetSprite { Category = Category.Source };
            register.SetAssetObject(new GameObject("Image"), sprite);
            Assert.False(panel.transform.Find("AssetBinder").gameObject.activeSelf);

            // Index 2 of the category dropdown is the choice the test expects to end as
            // Category.AssetBundle, as asserted below.
            panel.transform.Find("Category/Dropdown").GetComponent<Dropdown>().value = 2;
            _browser.Pick = "pack-1";
            // Binding the pack runs the fake browser's OpenAssets, which reports Pick as the pack;
            // that alone sets the pack but does not flush the asset.
            EventSystem.SimulateClick(panel.transform.Find("AssetPack/Bind").gameObject);
            Assert.Null(flushed);
            // The asset binder opens the file picker with a description that carries the chosen
            // pack; the test then fires the selection itself, which flushes the sprite.
            EventSystem.SimulateClick(panel.transform.Find("AssetBinder/Bind").gameObject);
            Assert.Equal("pack-1", _browser.Picking.PackIdentifier);
            _browser.OnAssetFileSelectedEvent("Knob");

            Assert.Same(sprite, flushed);
            Assert.Equal(Category.AssetBundle, sprite.Category);
            // A bundle asset's identifier is the pack id and the asset name joined with "/".
            Assert.Equal("pack-1/Knob", sprite.Identifier);
            Assert.Equal("pack-1", panel.transform.Find("AssetPack/InputField").GetComponent<InputField>().text);

            // The standalone picker panel binds through the same browser and reports its Pick,
            // still "pack-1".
            var picker = new NResourceCreator().Create().AddComponent<NAssetResBinder>();
            string bound = null;
            picker.OnBindEvent = id => bound = id;
            EventSystem.SimulateClick(picker.transform.Find("Bind").gameObject);
            Assert.Equal("pack-1", bound);

            // Another control's asset, of another category, shows its own pack in the panel.
            register.SetAssetObject(new GameObject("Image2"), new AssetSprite { Category = Category.Source, PackIdentifier = "pack-2" });
            Assert.Equal("pack-2", panel.transform.Find("AssetPack/InputField").GetComponent<InputField>().text);
        }

        [Fact]
        public void CacheCopiesByContentKeepsMetasAndUpdatesAtlas()
        {
            var cache = Resolve<INAssetsCache>();
            cache.Clear();
            cache.InitCache();
            // a and same have identical bytes under one file name, other has different bytes under
            // the same name, and other is passed twice.
            string a = WriteTemp("a/tex.png", Png(2, 2)), same = WriteTemp("b/tex.png", Png(2, 2)), other = WriteTemp("c/tex.png", Png(3, 3));
            var imported = Resolve<INAssetImporter>().OnAssetImportHandler(new[] { a, same, other, other });

            // Identical content collapses to one copy, the second distinct file with the same name
            // is renamed with "-1", and the repeated path adds nothing, so two metas come back.
            Assert.Equal(new[] { "tex.png", "tex-1.png" }, imported.Select(m => m.Asset.RelactivePath));
            Assert.Equal(Png(3, 3), File.ReadAllBytes(Path.Combine(cache.Root, "tex-1.png")));

            string metaFile = cache.Root + "/tex.png.metax";
            // An empty atlas leaves no Atlas object in the meta's JSON; the second Update writes a
            // real border.
            cache.Update(metaFile, new AssetAtlas());
            Assert.DoesNotContain("Atlas\":{", File.ReadAllText(metaFile));
            cache.Update(metaFile, new AssetAtlas { Border = new Vector4(5, 5, 5, 5) });

            // A new start: a new container, whose cache reads the metas back from disk.
            DependencyInjection.Build(b => b.RegisterInstance(_browser).As<INAssetBrowser>());
            var restarted = Resolve<INAssetsCache>();
            restarted.InitCache();
            Assert.Equal(2, restarted.ListAssetMetas.Count);
            Assert.Equal(new Vector4(5, 5, 5, 5), restarted.GetMetax(metaFile).Asset.Atlas.Border);

            // Removing by meta file name deletes the cached asset file along with it.
            restarted.Remove("tex-1.png.metax");
            Assert.False(File.Exists(Path.Combine(cache.Root, "tex-1.png")));
            Assert.Single(restarted.ListAssetMetas);
        }

        [Fact]
        public void TaskReportsWhetherItWasStopped()
        {
            int steps = 0;
            bool? manual = null;
            // The task is created with false and does not run before Start, so steps stays 0; with
            // Start, three frames of work end with Finished(false).
            var task = TaskManager.Task.CreateTask(Count(() => steps++, 3), false);
            task.Finished += m => manual = m;
            Assert.Equal(0, steps);
            task.Start();
            PlayerLoopRunner.RunFrames(5);
            Assert.Equal(3, steps);
            Assert.False(manual);

            var stopped = TaskManager.Task.CreateTask(Count(() => steps++, 100));
            stopped.Finished += m => manual = m;
            // Stopping before any frame runs still raises Finished, with true marking a manual
            // stop.
            stopped.Stop();
            PlayerLoopRunner.RunFrames(2);
            Assert.True(manual);
            Assert.False(stopped.Running);
        }

        /// <summary>
        /// Calls step once per frame, n times: yield return null resumes the iterator on the next
        /// frame.
        /// </summary>
        private static System.Collections.IEnumerator Count(Action step, int n)
        {
            for (int i = 0; i < n; i++)
            {
                step();
                yield return null;
            }
        }

        /// <summary>
        /// A null asset name loads the whole stored file by its id; otherwise the named entry of
        /// the pack is loaded.
        /// </summary>
        private static AssetSprite Load(GameObject control, string pack, string asset)
        {
            var sprite = new AssetSprite();
            sprite.SetApplyCallback(control, null, null);
            if (asset == null) sprite.Apply(pack); else sprite.Apply(pack, asset);
            return sprite;
        }

        /// <summary>Runs frames until done: the service answers on the frame loop.</summary>
        private static bool Frames(Func<bool> done)
        {
            // The 10-second limit ends a wait that never completes; the 2 ms sleep gives the
            // server's threads time to answer between frames.
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                PlayerLoopRunner.RunFrame();
                System.Threading.Thread.Sleep(2);
            }
            // The final check decides the result, so a condition met on the last frame still
            // counts.
            return done();
        }

        private string WriteTemp(string name, byte[] content)
        {
            // Names may contain folders, as in "a/tex.png", so the parent directory is created
            // first.
            string path = Path.Combine(_ndr.Data, "input", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        private static byte[] Bundle()
        {
            var ms = new MemoryStream();
            // The stream is left open so it can still be read after disposing the archive, which
            // is what writes the zip's central directory.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var entry in new[] { Tuple.Create("Knob.png", Png(12, 12)), Tuple.Create("icons/Arrow.png", Png(6, 10)) })
                    using (var s = zip.CreateEntry(entry.Item1).Open())
                        s.Write(entry.Item2, 0, entry.Item2.Length);
            }
            return ms.ToArray();
        }

        private static byte[] Png(int width, int height)
        {
            // Only pixel (0, 0) is set; the rest keep the new texture's initial colour, so images
            // differ by size alone.
            var texture = new Texture2D(width, height);
            texture.SetPixel(0, 0, Color.red);
            return texture.EncodeToPNG();
        }

        /// <summary>
        /// OpenAssets answers at once with Pick and zero for the two numbers; OpenAssetFilePicker
        /// only records its description, and the test raises OnAssetFileSelectedEvent itself.
        /// </summary>
        public class Browser : INAssetBrowser
        {
            public string Pick;

            public Action<string, int, int> OnAssetBindEvent { get; set; }

            public Action<string> OnAssetFileSelectedEvent { get; set; }

            public void OpenAssets() => OnAssetBindEvent?.Invoke(Pick, 0, 0);

            public IAssetDescription Picking;

            public void OpenAssetFilePicker(IAssetDescription description) => Picking = description;
        }
    }
}
