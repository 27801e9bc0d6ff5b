using System;
using System.IO;
using System.Linq;
using GarreLor;
using GUISceneManager;
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using Tenkoku.Core;
using Tests.GarreLorTests;
using UnityEngine;
using WeatherModule;
using Xunit;

namespace Tests.WeatherModuleTests
{
    /// <summary>156's plug-in against the resource platform's stand-in: weather built from a resource id, alone and as a scene node.</summary>
    [Collection("GarreLor")]
    public class WeatherFactoryTests : IClassFixture<ResPlatformFixture>, IDisposable
    {
        private readonly ResPlatformFixture _platform;
        private readonly string _cache = Path.Combine(Path.GetTempPath(), "weather-tests-" + Guid.NewGuid().ToString("N")) + "/";

        public WeatherFactoryTests(ResPlatformFixture platform)
        {
            _platform = platform;
            PlayerLoopRunner.ClearScene();
            ResFactory.Instance.Init(_platform.CsHost, _platform.ResHost, _cache, false, "tests");
        }

        public void Dispose()
        {
            WeatherManager.instance.currentBuilder?.Close();
            PlayerLoopRunner.ClearScene();
        }

        private static GameObject Load(string id, out bool success)
        {
            bool? ok = null;
            GameObject built = null;
            WeatherFactory.Instance.Load(id, (s, go) => { ok = s; built = go; }, p => { });
            Assert.True(ResFactoryTests.Frames(() => ok != null), "no answer for " + id);
            success = ok.Value;
            return built;
        }

        private static GameObject SceneLight()
        {
            var go = new GameObject("Scene light");
            go.AddComponent<Light>().type = LightType.Directional;
            return go;
        }

        // Job 1 (dynamic) and 4: the config, then its style template and the assets the template lists; the sky is wrapped
        // in DynamicWeather_{id} with the config's settings, and the scene's own sun is switched off.
        [Fact]
        public void ADynamicWeatherIsBuiltFromItsConfigAndStyleTemplate()
        {
            var sun = SceneLight();
            var ids = WeatherSamples.Publish(_platform);

            var built = Load(ids.weather, out bool ok);

            Assert.True(ok);
            Assert.Equal("DynamicWeather_" + ids.weather, built.name);
            var module = built.GetComponentInChildren<TenkokuModule>();
            Assert.Equal(new[] { 2020, 6, 21, 18, 30 }, new[] { module.currentYear, module.currentMonth, module.currentDay, module.currentHour, module.currentMinute });
            Assert.Equal(0.7f, module.weather_RainAmt, 3);
            Assert.Equal(4, module.colorRamp.width);
            Assert.Equal(0.5f, module.audioRain.length, 2);
            Assert.Equal("Tenkoku-Skybox", module.libComponent.skyMaterialElek.shader.name);
            Assert.Same(module.libComponent.ambientSoundObject, module.transform.Find("AMBIENT_SOUNDS").GetComponent<TenkokuGlobalSound>());
            Assert.False(sun.activeSelf);
            Assert.Equal(ids.weather, WeatherFactory.Instance.GetBuildParam(built));
            Assert.Empty(WeatherFactory.Instance.GetDependResourceIDs(built));
            Assert.Null(WeatherFactory.Instance.GetBuildParam(sun));
        }

        // Job 1 (static): a config with a skyboxType opens the static sky: the cubemap skybox, fog, its light and effect.
        [Fact]
        public void AStaticSkyConfigOpensTheStaticSkybox()
        {
            var ids = WeatherSamples.Publish(_platform);

            var built = Load(ids.staticSky, out bool ok);

            Assert.True(ok);
            Assert.Equal("StaticWeather_" + ids.staticSky, built.name);
            Assert.NotNull(built.GetComponentInChildren<StaticSkyboxModule>());
            Assert.Equal("Skybox/Cubemap", RenderSettings.skybox.shader.name);
            Assert.Equal("Sky", RenderSettings.skybox.GetTexture("_Tex").name);
            Assert.True(RenderSettings.fog);
            Assert.Equal(0.02f, RenderSettings.fogDensity, 4);
            Assert.Equal(1.2f, GameObject.Find("Sun").GetComponent<Light>().intensity, 3);
            var effect = UnityEngine.Object.FindObjectsOfType<StaticSkyEffect>().Single();
            Assert.Equal(new Vector3(0, 10, 0), effect.transform.position);
        }

        // Job 3: destroying the wrapper closes the weather (the sun comes back); a newer wrapper takes that over, so
        // destroying an older one leaves the current weather open.
        [Fact]
        public void DestroyingTheNewestWrapperClosesTheWeather()
        {
            var sun = SceneLight();
            RenderSettings.fog = false;
            var ids = WeatherSamples.Publish(_platform);
            var first = Load(ids.staticSky, out bool ok1);
            var second = Load(ids.weather, out bool ok2);
            Assert.True(ok1 && ok2);

            UnityEngine.Object.DestroyImmediate(first);
            Assert.NotNull(WeatherManager.instance.currentBuilder);
            Assert.False(sun.activeSelf);

            UnityEngine.Object.DestroyImmediate(second);
            Assert.Null(WeatherManager.instance.currentBuilder);
            Assert.True(sun.activeSelf);
            Assert.False(RenderSettings.fog);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TenkokuModule>());
        }

        // Job 1's failures: a config that is no weather, and an id the platform does not have.
        [Fact]
        public void AConfigThatIsNoWeatherOrMissingGivesFalse()
        {
            string list = Guid.NewGuid().ToString();
            WeatherSamples.PublishConfig(_platform, list, "list.json", "[1, 2]");

            Assert.Null(Load(list, out bool ok1));
            Assert.Null(Load(Guid.NewGuid().ToString(), out bool ok2));
            Assert.False(ok1 || ok2);
        }

        // Job 1's failure at the template: a weather config naming no style template gives false too.
        [Fact]
        public void AWeatherWithoutItsStyleTemplateGivesFalse()
        {
            string weather = Guid.NewGuid().ToString();
            WeatherSamples.PublishConfig(_platform, weather, "weather.json", WeatherSamples.Weather(""));

            Assert.Null(Load(weather, out bool ok));
            Assert.False(ok);
        }

        // The scene: a custom-type node whose type FactoryConfig.xml gives to the plug-in's assembly is built by it. 073
        // loads that assembly from its bytes, a second copy beside the one loaded here, so this runs in an application
        // domain of its own (the copy's [Module] would else stand twice in a later start's module catalogue).
        [Fact]
        public void ASceneWeatherNodeLoadsThroughThePlugin()
        {
            var ids = WeatherSamples.Publish(_platform);
            string folder = Path.Combine(_cache, "scene");
            Directory.CreateDirectory(folder);
            string ui = Path.Combine(folder, "weather.ui");
            File.WriteAllText(ui, "<obj guid=\"" + Guid.NewGuid() + "\" buildParam=\"\" type=\"LINK3DP\" name=\"GUIRoot\" isActive=\"True\" hang=\"false\">"
                + "<comp type=\"transform\" position=\"0,0,0\" rotation=\"0,0,0,1\" scale=\"1,1,1\" />"
                + "<obj guid=\"" + Guid.NewGuid() + "\" buildParam=\"" + ids.weather + "\" type=\"GUI\" name=\"Weather\" isActive=\"True\" hang=\"true\">"
                + "<comp type=\"transform\" position=\"0,0,0\" rotation=\"0,0,0,1\" scale=\"1,1,1\" /></obj></obj>");
            string config = Path.Combine(Application.streamingAssetsPath, "GUISceneManager/FactoryConfig.xml");
            string original = File.ReadAllText(config);
            File.WriteAllText(config, "<FactoryConfig><Assemblies><AssemblyInfo><Type>GUI</Type><ModuleName>WeatherModule</ModuleName>"
                + "<RuntimePath>156_WeatherModule.dll</RuntimePath></AssemblyInfo></Assemblies></FactoryConfig>");
            var domain = AppDomain.CreateDomain("weather-scene", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("args", new[] { _platform.CsHost, _platform.ResHost, Path.Combine(_cache, "domain") + "/", ui });
                domain.DoCallBack(LoadScene);
                Assert.Equal("DynamicWeather_" + ids.weather + " 18 " + ids.weather, domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.WriteAllText(config, original);
            }
        }

        private static void LoadScene()
        {
            var args = (string[])AppDomain.CurrentDomain.GetData("args");
            ResFactory.Instance.Init(args[0], args[1], args[2], false, "tests");
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            scene.LoadFromLocalFile(args[3]);
            ResFactoryTests.Frames(() => scene.Root.Children.Count == 1 && scene.Root.Children[0].RealObject.name.StartsWith("DynamicWeather_"));
            var node = scene.Root.Children[0];
            var module = node.RealObject.GetComponentInChildren<TenkokuModule>();
            AppDomain.CurrentDomain.SetData("result", node.RealObject.name + " " + (module == null ? -1 : module.currentHour) + " " + node.BuildParam);
        }
    }
}
