/*
 * Tests for the static skybox builder, reading config files that a sample writer puts in a
 * per-test temp folder, where every asset id is a file path. The constructor clears the scene,
 * resets the Collocation snapshot and adds a tagged main camera. Dispose closes whatever builder
 * is current, clears the scene and deletes the folder, so scene settings are put back even after a
 * failed assert. Open asserts that the callback has already run with a success before it returns,
 * so with local files the builder is expected to answer within the Open call.
 */
using System;
using System.IO;
using System.Linq;
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using Tests.WeatherModuleTests;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Tests.WeatherStaticSkyboxTests
{
    /// <summary>086's static sky over local files (ids are paths, read by 085's LocalLoader).</summary>
    public class StaticSkyboxTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps separate tests and runs from sharing files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "staticsky-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The builder comes from the manager singleton, with a cache over the local loader and
        /// null as its second argument.
        /// </summary>
        private readonly StaticSkyboxBuilder _builder = WeatherManager.instance.CreateBuilder<StaticSkyboxBuilder>(new AssetCacheManager(new LocalLoader(), null));

        public StaticSkyboxTests()
        {
            PlayerLoopRunner.ClearScene();
            // A failed open elsewhere leaves the scene's snapshot taken until a close restores it.
            Collocation.Instance.ReSetData();
            var view = new GameObject("Main Camera");
            view.AddComponent<Camera>();
            // The tag is what makes this camera Camera.main.
            view.tag = "MainCamera";
        }

        public void Dispose()
        {
            // Closing the current builder here restores the scene's sky, fog, ambient and lights
            // even when a test stopped partway.
            WeatherManager.instance.currentBuilder?.Close();
            PlayerLoopRunner.ClearScene();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private StaticSkyboxControl Open(string config)
        {
            AsyncResult<IWeatherControl> result = null;
            _builder.Open(config, r => result = r);
            Assert.NotNull(result);
            Assert.True(result.IsSuccess, result.ErrorMsg);
            return (StaticSkyboxControl)result.Object;
        }

        // Jobs 1 and 4: the config's cubemap becomes a Skybox/Cubemap sky with its exposure, light, effect and fog;
        // closing removes them and restores the scene's skybox, ambient colour, fog and light.
        [Fact]
        public void AStaticSkyOpensAndClosesBackToTheScene()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            // The procedural sky, disabled fog, grey ambient and directional light are the scene
            // state that Close must bring back.
            var sceneSky = new Material(Shader.Find("Skybox/Procedural"));
            RenderSettings.skybox = sceneSky;
            RenderSettings.fog = false;
            RenderSettings.ambientSkyColor = Color.gray;
            var sun = new GameObject("Scene light");
            sun.AddComponent<Light>().type = LightType.Directional;

            var control = Open(files.staticSky);
            // One frame lets the module push its settings into RenderSettings.
            PlayerLoopRunner.RunFrame();

            Assert.Equal("Skybox/Cubemap", RenderSettings.skybox.shader.name);
            Assert.IsType<Cubemap>(RenderSettings.skybox.GetTexture("_Tex"));
            Assert.Equal(1.3f, RenderSettings.skybox.GetFloat("_Exposure"), 4);
            Assert.Equal(AmbientMode.Trilight, RenderSettings.ambientMode);
            Assert.Equal(new Color(0.2f, 0.4f, 0.9f, 1), RenderSettings.ambientSkyColor);
            Assert.True(RenderSettings.fog);
            Assert.False(sun.activeSelf);
            // Lights also lists the scene's own light, so it is filtered out, leaving only the
            // sky's sun.
            Assert.Equal(new[] { "Sun" }, control.Lights.Select(l => l.name).Where(n => n != "Scene light"));
            Assert.Equal(10, control.Effects.Single().position.y);
            Assert.Equal(Path.Combine(_folder, "sky.assetbundle"), control.GetData().hdr);

            _builder.Close();
            PlayerLoopRunner.RunFrame();
            Assert.Same(sceneSky, RenderSettings.skybox);
            Assert.False(RenderSettings.fog);
            // In Unity, RenderSettings.ambientLight is the same colour as ambientSkyColor, which
            // was set to grey above.
            Assert.Equal(Color.gray, RenderSettings.ambientLight);
            Assert.True(sun.activeSelf);
            Assert.Null(GameObject.Find("Sun"));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<StaticSkyEffect>());
            Assert.Null(GameObject.Find("StaticSkyboxModule"));
        }

        // Job 2: the control's setters clamp, a whole setting through UpdateData does not, and the module keeps
        // pushing its values into the render settings each frame.
        [Fact]
        public void LiveTweaksClampAndAreKeptEachFrame()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            var control = Open(files.staticSky);

            // Each value is out of range: exposure 12, rotation 360, ambient source 5 and fog mode
            // -1 come back as 8, 359, Flat and Linear.
            control.Exposure = 12;
            control.Rotation = 360;
            control.AmbientSource = 5;
            control.FogMode = -1;
            control.FogDensity = 0.5f;
            // Writing 0.01 straight into RenderSettings after the setter shows that the next frame
            // puts the control's 0.5 back.
            RenderSettings.fogDensity = 0.01f;
            PlayerLoopRunner.RunFrame();

            Assert.Equal(8, RenderSettings.skybox.GetFloat("_Exposure"));
            Assert.Equal(359, control.Rotation);
            Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
            Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
            Assert.Equal(0.5f, RenderSettings.fogDensity);
            var data = control.GetData();
            // UpdateData takes the whole setting as given, so 12 stays 12 instead of being clamped
            // to 8.
            data.exposure = 12;
            control.UpdateData(data);
            Assert.Equal(12, control.Exposure);
        }

        // Job 3: an effect added by id is instantiated and is part of the saved effects.
        [Fact]
        public void AnAddedEffectIsSavedWithTheSky()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            var control = Open(files.staticSky);
            string clouds = Path.Combine(_folder, "clouds.assetbundle");

            _builder.LoadEffect(clouds);

            // Both counts of two include the effect the sample sky opens with, which carries the
            // same id.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<StaticSkyEffect>().Length);
            Assert.Equal(2, control.GetData().effects.Count(e => e.guid == clouds));
        }

        [Fact]
        public void AMissingCubemapFailsTheOpen()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            File.Delete(Path.Combine(_folder, "sky.assetbundle"));
            int failures = 0;

            // A missing cubemap must report failure through the callback exactly once.
            _builder.Open(files.staticSky, r => { if (!r.IsSuccess) failures++; });

            Assert.Equal(1, failures);
        }

        // Job 5: a sky file or string is parsed; a missing file gives null.
        [Fact]
        public void SkyFilesAndStringsAreParsed()
        {
            var files = WeatherSamples.WriteLocal(_folder);

            Assert.Equal(1.3f, StaticSkyboxDataManager.AnalysisJson(files.staticSky).exposure, 4);
            Assert.Equal("Clear noon", StaticSkyboxDataManager.AnalysisString(File.ReadAllText(files.staticSky)).name);
            // A file that does not exist gives null instead of throwing.
            Assert.Null(StaticSkyboxDataManager.AnalysisJson(Path.Combine(_folder, "none.json")));
        }
    }
}
