using System;
using System.IO;
using GarreLor;
using Main;
using NDPluginsKit.UISystem;
using Tests.GarreLorTests;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.ResFactoryDemoPluginTests
{
    [Collection("GarreLor")]
    public class ResDemoPluginTests : IClassFixture<ResPlatformFixture>
    {
        private const string ModelId = "0ed085b5-3b07-4e16-8a77-cfba451ebffb";
        private readonly ResPlatformFixture _platform;

        public ResDemoPluginTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
        }

        // Job 1: the menu entry downloads the fixed model resource, places an instance of it and adds a directional light.
        [Fact]
        public void CreateModelMenuPlacesTheDownloadedModelAndALight()
        {
            // The host (the shell) has set the factory up; the plug-in's own Init then keeps that.
            string cache = Path.Combine(Path.GetTempPath(), "resdemo-tests-" + Guid.NewGuid().ToString("N")) + "/";
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, cache, false, "tests");
            _platform.Publish(ModelId, "model.assetbundle", ResFactoryTests.ModelBundle("Model"));
            // The plug-in's assembly is loaded, as the player loads every assembly in its folder.
            Assert.NotNull(typeof(global::ResFactoryDemoPlugin.ResDemoPlugin).Assembly);
            Startup.Run(new[] { "UnityPlayer.exe", "--load", "ResFactoryDemoPlugin" });
            FrameworkMenu.Build();

            EventSystem.SimulateClick(GameObject.Find("FrameworkMenu/资源工厂/创建模型"));

            Assert.Equal(LightType.Directional, GameObject.Find("Directional light").GetComponent<Light>().type);
            Assert.True(ResFactoryTests.Frames(() => GameObject.Find("Model(Clone)") != null));
            var model = GameObject.Find("Model(Clone)");
            Assert.Equal(new Vector3(0, -0.8f, 0), model.transform.localPosition);
            Assert.NotNull(model.transform.Find("Body"));
        }
    }
}
