/*
 * Tests ABManager's bundle loading against a bundle file that the constructor writes as a zip
 * archive. The archive holds a prefab text entry and a 3x5 PNG, stored under a unique name in a
 * unique temp folder. ABManager is a singleton, so Dispose unloads every bundle before deleting
 * the folder, which keeps the tests independent. Asynchronous calls are driven by
 * ResFactoryTests.Frames, which runs frames until its condition holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using ResourceComponent;
using Tests.GarreLorTests;
using UnityEngine;
using Xunit;

namespace Tests.ResourceComponentTests
{
    [Collection("GarreLor")]
    public class ABManagerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "abmanager-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A fresh name for each test means the singleton's dictionary never already holds this
        /// bundle from an earlier test.
        /// </summary>
        private readonly string _name = "ui-" + Guid.NewGuid().ToString("N") + ".ab";

        public ABManagerTests()
        {
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_folder);
            using (var zip = new ZipArchive(File.Create(Path.Combine(_folder, _name)), ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(zip.CreateEntry("Panel.prefab").Open())) w.Write("GameObject: Panel\n  GameObject: Title\n");
                // The texture is 3 wide and 5 high; the waiting test identifies the icon by its
                // height of 5.
                var png = new Texture2D(3, 5).EncodeToPNG();
                using (var s = zip.CreateEntry("icon.png").Open()) s.Write(png, 0, png.Length);
            }
        }

        public void Dispose()
        {
            ABManager.Instance.UnloadAll(true);
            Directory.Delete(_folder, true);
        }

        // Job 1: a bundle loads (here asynchronously) into the manager under its name.
        [Fact]
        public void AsyncLoadABKeepsTheBundleByName()
        {
            ExtendAB loaded = null;
            ABManager.Instance.AsyncLoadAB(_folder, _name, (ab, info) => loaded = ab);
            // Right after the call the load is still under way, so the bundle is not yet reported
            // as loaded.
            Assert.False(ABManager.Instance.IsABLoaded(_name));

            Assert.True(ResFactoryTests.Frames(() => loaded != null));
            Assert.True(ABManager.Instance.IsABLoaded(_name));
            // The callback receives the same ExtendAB instance that ABDic stores under the
            // bundle's name.
            Assert.Same(loaded, ABManager.Instance.ABDic[_name]);
            Assert.Equal("Panel", loaded.GetAsset<GameObject>("Panel").name);
        }

        // Job 2: asking for assets while the bundle loads waits for that one load.
        [Fact]
        public void GetAssetFromABWaitsForTheLoadUnderWay()
        {
            var answers = new List<UnityEngine.Object>();
            ABManager.Instance.GetAssetFromAB<GameObject>(_folder, _name, "Panel", (asset, info) => answers.Add(asset));
            ABManager.Instance.GetAssetFromAB<Texture2D>(_folder, _name, "icon", (asset, info) => answers.Add(asset));
            // Three requests, two of them for the same asset, are all made before the bundle
            // finishes loading.
            ABManager.Instance.GetAssetFromAB<GameObject>(_folder, _name, "Panel", (asset, info) => answers.Add(asset));

            Assert.True(ResFactoryTests.Frames(() => answers.Count == 3));
            Assert.Equal("Panel", answers[0].name);
            Assert.Equal(5, ((Texture2D)answers[1]).height);
            // Both Panel requests get the same object, and the single dictionary entry shows the
            // bundle was loaded once.
            Assert.Same(answers[0], answers[2]);
            Assert.Single(ABManager.Instance.ABDic);

            // Loaded again after UnloadAll, the bundle answers the new request only, not the first load's waiters again.
            ABManager.Instance.UnloadAll(true);
            ABManager.Instance.GetAssetFromAB<GameObject>(_folder, _name, "Panel", (asset, info) => answers.Add(asset));
            Assert.True(ResFactoryTests.Frames(() => answers.Count > 3));
            // Exactly four answers arrive: the reload served only the new request.
            Assert.Equal(4, answers.Count);
        }

        // Job 3: UnloadAll forgets every bundle and frees their assets.
        [Fact]
        public void UnloadAllForgetsBundlesAndTheirAssets()
        {
            ExtendAB loaded = null;
            // LoadAB calls back before it returns, so loaded is already set on the next line.
            ABManager.Instance.LoadAB(_folder, _name, (ab, info) => loaded = ab);
            var panel = loaded.GetAsset<GameObject>("Panel");

            ABManager.Instance.UnloadAll(true);
            PlayerLoopRunner.RunFrame();

            Assert.False(ABManager.Instance.IsABLoaded(_name));
            // This uses == because Unity's overloaded equality reports a destroyed object as null;
            // the preceding frame lets the destruction finish.
            Assert.True(panel == null);
            Assert.Null(loaded.AB);
        }

        [Fact]
        public void MissingBundlesAndNamesAreReported()
        {
            string info = null;
            // An empty bundle name is refused at once with this message, without waiting a frame.
            ABManager.Instance.GetAssetFromAB<GameObject>(_folder, "", "Panel", (asset, i) => info = i);
            Assert.Equal("Invalid params!", info);

            bool answered = false;
            UnityEngine.Object answer = null;
            ABManager.Instance.GetAssetFromAB<GameObject>(_folder, "none.ab", "Panel", (asset, i) => { answer = asset; answered = true; });
            Assert.True(ResFactoryTests.Frames(() => answered));
            Assert.Null(answer);
            // A bundle that is not found still gets a dictionary entry, with a null AB.
            Assert.Null(ABManager.Instance.ABDic["none.ab"].AB);
        }
    }
}
