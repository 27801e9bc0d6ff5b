/*
 * Loads asset bundles through the factory, either by resource ID from the fixture's resource
 * platform or by a local file path. The tests check the result data, the instantiated model, the
 * active scene, the progress reports, caching and the error messages. Load turns the factory's
 * callback style into a blocking call by running frames until the finish delegate fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ABFactory;
using Tests.GarreLorTests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.ABFactoryTests
{
    [Collection("GarreLor")]
    public class AssetBundleFactoryTests : IClassFixture<ResPlatformFixture>
    {
        private readonly ResPlatformFixture _platform;
        /// <summary>
        /// A fresh folder per test object; the trailing slash lets the helpers join file names by
        /// plain concatenation.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "abfactory-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public AssetBundleFactoryTests(ResPlatformFixture platform)
        {
            _platform = platform;
            // xUnit builds a new instance for each test, so the scene is emptied before every
            // test.
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// start receives the finish delegate and a progress callback. Frames run until the finish
        /// delegate stores its data, and the test fails with "not loaded" if it never does.
        /// </summary>
        private static ABLoaderData Load(Action<DelegateLoadFinished, Action<float>> start, List<float> progress = null)
        {
            ABLoaderData result = null;
            start(d => result = d, p => { if (progress != null) progress.Add(p); });
            Assert.True(ResFactoryTests.Frames(() => result != null), "not loaded");
            return result;
        }

        private string Write(string name, byte[] content)
        {
            File.WriteAllBytes(_folder + name, content);
            return _folder + name;
        }

        // Job 1: by resource ID the bundle is downloaded through 151's factory (progress to 0.8), then loaded (to 1).
        [Fact]
        public void LoadAssetBundleByIdDownloadsThenLoadsTheModel()
        {
            // Loading by ID needs the resource factory set up against the fixture's hosts, with a
            // cache folder inside this test's folder.
            GarreLor.ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, _folder + "cache/", false, "tests");
            string id = Guid.NewGuid().ToString();
            _platform.Publish(id, "car.assetbundle", ResFactoryTests.ModelBundle("Car"));
            var progress = new List<float>();

            var data = Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleById(id, f, p), progress);

            Assert.Equal("", data.errorMsg);
            Assert.Equal("Car", ((GameObject)data.Get()).name);
            Assert.Equal("Car(Clone)", data.objModel.name);
            Assert.NotNull(data.objModel.transform.Find("Body"));
            Assert.Equal(1f, progress.Last());
            Assert.All(progress, p => Assert.InRange(p, 0f, 1f));
        }

        // Job 2: a local scene bundle is loaded additively, merged into the active scene and set active.
        [Fact]
        public void LoadAssetBundleByPathLoadsASceneAndMakesItActive()
        {
            string path = Write("harbour.assetbundle", ResFactoryTests.Bundle("Scenes/Harbour.unity", "GameObject: SceneRoot\n  GameObject: Pier\n"));

            var data = Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath(path, f, p));

            Assert.Equal("", data.errorMsg);
            Assert.Equal("Harbour", data.GetScene().name);
            Assert.Equal(data.GetScene(), SceneManager.GetActiveScene());
            Assert.NotNull(((GameObject)data.Get()).transform.Find("Pier"));
        }

        // Job 3: a model bundle loaded once is answered from the asset cache (a new instance of the cached model).
        [Fact]
        public void ALoadedModelIsReusedFromTheCache()
        {
            string path = Write("boat.assetbundle", ResFactoryTests.ModelBundle("Boat"));
            var first = Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath(path, f, p));
            // Overwriting the file with a different model shows the second load comes from the
            // cache rather than a new read. Both results share the model asset, but each gets its
            // own clone.
            Write("boat.assetbundle", ResFactoryTests.ModelBundle("Changed"));

            var second = Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath(path, f, p));

            Assert.Same(first.Get(), second.Get());
            Assert.NotSame(first.objModel, second.objModel);
            Assert.Equal("Boat(Clone)", second.objModel.name);
        }

        [Fact]
        public void MissingPathsAndFailedDownloadsReportErrors()
        {
            // Each failure still calls the finish delegate, with a message in errorMsg. The cases
            // are an empty path, a path with no file, bytes that are no bundle, and an ID the
            // platform does not know.
            Assert.Equal("加载资源路径不能为空", Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath("", f, p)).errorMsg);
            Assert.Equal("加载资源路径不存在！", Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath(_folder + "none.assetbundle", f, p)).errorMsg);
            string broken = Write("broken.assetbundle", new byte[] { 1, 2, 3 });
            Assert.Equal("此AB包无法解析到对应的类型", Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleByPath(broken, f, p)).errorMsg);
            // The ID case needs the resource factory set up, as in the first test.
            GarreLor.ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, _folder + "cache/", false, "tests");
            Assert.Equal("查找不到对应的资源", Load((f, p) => AssetBundleFactory.Instance.LoadAssetBundleById(Guid.NewGuid().ToString(), f, p)).errorMsg);
        }
    }
}
