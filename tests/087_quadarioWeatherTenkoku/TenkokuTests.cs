/*
 * Tests the Tenkoku weather builder and its controls: opening templates over local sample files,
 * reusing and closing the built sky, the setters' clamping, the high-level control's links between
 * rain, wind, lightning and time, applying presets by GUID, and preset JSON round trips. Tests
 * that load nothing build a control directly on a TenkokuModule through Bare, without going
 * through the builder. The constructor only clears the scene, so tests that open a template add
 * their own main camera. Dispose closes the current builder, so the scene's light and render
 * settings are restored before the next test.
 */
using System;
using System.IO;
using quadario.Weather.Common;
using quadario.Weather.Tenkoku;
using Tenkoku.Core;
using Tests.WeatherModuleTests;
using UnityEngine;
using Xunit;

namespace Tests.WeatherTenkokuTests
{
    /// <summary>087's Tenkoku builder over local files (ids are paths, read by 085's LocalLoader) and its controls.</summary>
    public class TenkokuTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "tenkoku-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Created with each test instance and registered with the manager, so every test gets its
        /// own builder.
        /// </summary>
        private readonly TenkokuBuilder _builder = WeatherManager.instance.CreateBuilder<TenkokuBuilder>(new AssetCacheManager(new LocalLoader(), null));

        public TenkokuTests()
        {
            PlayerLoopRunner.ClearScene();
        }

        public void Dispose()
        {
            WeatherManager.instance.currentBuilder?.Close();
            PlayerLoopRunner.ClearScene();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private WeatherSystemControl Open(string template)
        {
            AsyncResult<IWeatherControl> result = null;
            _builder.Open(template, r => result = r);
            // The result must be set as soon as Open returns; a failed result's message is shown
            // in the assert.
            Assert.NotNull(result);
            Assert.True(result.IsSuccess, result.ErrorMsg);
            return (WeatherSystemControl)result.Object;
        }

        private static WeatherSystemControl Bare()
        {
            // A control over a fresh module with no template or assets loaded, for tests of the
            // setters and data alone.
            return new WeatherSystemControl(new GameObject("Tenkoku").AddComponent<TenkokuModule>());
        }

        // Job 1, 3 and 4: the template's prefab is built into a sky with the Tenkoku parts wired to the loaded assets;
        // a preset is applied and read back; the same template opens again on the same sky; closing removes it and
        // puts the scene's light and render settings back.
        [Fact]
        public void ATemplateOpensASkyThatIsReusedAndClosed()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            var sun = new GameObject("Scene light");
            sun.AddComponent<Light>().type = LightType.Directional;
            var view = new GameObject("Main Camera");
            view.AddComponent<Camera>();
            view.tag = "MainCamera";
            // Fog density before opening; closing must bring back 0.3 even though it is set to 0.9
            // while the sky is open.
            RenderSettings.fogDensity = 0.3f;

            var control = Open(files.template);
            var module = control.tenkokuModule;
            // The module is an instance of the template's prefab, hence the (Clone) suffix Unity
            // gives instantiated objects.
            Assert.Equal("Tenkoku(Clone)", module.name);
            Assert.NotNull(module.GetComponent<TenkokuCalculations>());
            // The child planet, fog camera and colour ramp show the prefab's Tenkoku parts were
            // wired to the loaded assets.
            Assert.Equal("saturn", module.transform.Find("planetSaturn").GetComponent<ParticlePlanetHandler>().planetName);
            Assert.Same(module.transform.Find("Tenkoku_SkyFog").GetComponent<Camera>(), module.libComponent.fogCameraCam);
            Assert.Equal("ramp", module.colorRamp.name);
            // skyelek is static on TenkokuModule, so it is read through the type rather than
            // through this module.
            Assert.Equal("Tenkoku-Skybox", TenkokuModule.skyelek.name);
            Assert.False(sun.activeSelf);

            var preset = WeatherSystemData.LoadByJson(File.ReadAllText(files.weather));
            // The weather sample sets hour 18; GetData then reports the template's path as
            // resourceGUID but keeps the preset's name and rain amount.
            control.UpdateData(preset);
            Assert.Equal(18, module.currentHour);
            var saved = control.GetData();
            Assert.Equal(files.template, saved.resourceGUID);
            Assert.Equal("Rainy evening", saved.name);
            Assert.Equal(0.7f, saved.weather_RainAmt, 4);

            // The template file is deleted before the second open, so success shows that opening
            // the same template reuses the sky already built and does not read the file again.
            File.Delete(files.template);
            var again = Open(files.template);
            Assert.Same(module, again.tenkokuModule);

            RenderSettings.fogDensity = 0.9f;
            _builder.Close();
            Assert.True(sun.activeSelf);
            Assert.Equal(0.3f, RenderSettings.fogDensity, 4);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TenkokuModule>());
            Assert.Null(WeatherManager.instance.currentBuilder);
        }

        [Fact]
        public void AMissingTemplateOrAssetFailsTheOpen()
        {
            var files = WeatherSamples.WriteLocal(_folder);
            // The first open fails because its prefab bundle is gone; the second fails because it
            // names a template file that does not exist.
            File.Delete(Path.Combine(_folder, "prefab.assetbundle"));
            AsyncResult<IWeatherControl> missingAsset = null, missingTemplate = null;

            _builder.Open(files.template, r => missingAsset = r);
            _builder.Open(Path.Combine(_folder, "none.json"), r => missingTemplate = r);

            Assert.False(missingAsset.IsSuccess);
            Assert.False(missingTemplate.IsSuccess);
            // Neither failed open leaves a module in the scene.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<TenkokuModule>());
        }

        // Job 2: the setters clamp to their ranges; the day is capped by the stored month and year.
        [Fact]
        public void SettersClampAndTheDayFollowsTheMonth()
        {
            var control = Bare();
            // Every value is outside its range: year 25000 ends at 20000, month 13 at 12, hour 25
            // at 23, minute -3 at 0, offset 20 at 14 and camera index 4 at 1; latitude goes to 90,
            // longitude to -180 and rotation 360 to 359.
            control.currentYear = 25000;
            control.currentMonth = 13;
            control.currentHour = 25;
            control.currentMinute = -3;
            control.setLatitude = 95;
            control.setLongitude = -190;
            control.setTZOffset = 20;
            control.setRotation = 360;
            control.cameraTypeIndex = 4;

            Assert.Equal(new[] { 20000, 12, 23, 0, 14, 1 }, new[] { control.currentYear, control.currentMonth, control.currentHour, control.currentMinute, control.setTZOffset, control.cameraTypeIndex });
            Assert.Equal(new[] { 90f, -180f, 359f }, new[] { control.setLatitude, control.setLongitude, control.setRotation });
            // 2020 is a leap year, so day 31 in February becomes 29; 1900 is divisible by 100 but
            // not by 400, so it has no leap day and day 31 becomes 28.
            control.currentYear = 2020;
            control.currentMonth = 2;
            control.currentDay = 31;
            Assert.Equal(29, control.currentDay);
            control.currentYear = 1900;
            control.currentDay = 31;
            Assert.Equal(28, control.currentDay);
        }

        [Fact]
        public void TheHighLevelControlLinksRainWindAndTime()
        {
            var control = Bare();
            var high = new WeatherSystemHighLevelControl(control);
            // Set before rain, so the checks below show that rain 0.7 raises darkening to 1
            // instead of leaving 0.2.
            control.weather_OvercastDarkeningAmt = 0.2f;

            high.rain = 0.7f;
            // Wind 1.5 ends as a cloud speed of 1, lightning 2 as 1 with a range of 120, and a
            // time multiplier of 0 turns auto time off.
            high.windStrength = 1.5f;
            high.lightning = 2;
            high.timeMultiply = 0;

            Assert.Equal(0.7f, control.weather_OvercastAmt, 4);
            Assert.Equal(1f, control.weather_OvercastDarkeningAmt);
            Assert.Equal(1f, control.weather_cloudSpeed);
            Assert.Equal(1f, control.weather_lightning);
            Assert.Equal(120f, control.weather_lightningRange);
            Assert.False(control.autoTime);
            Assert.Equal(0, high.timeMultiply);
        }

        // Job 3: a preset file is applied when its GUID is the sky's, or when it is local and its GUID names no file.
        [Fact]
        public void APresetFileIsAppliedByItsGuid()
        {
            Directory.CreateDirectory(_folder);
            var control = Bare();
            // The control belongs to sky-1; a preset is judged by how its GUID compares with this
            // one.
            control.UpdateData(new WeatherSystemData { resourceGUID = "sky-1" });
            string preset = Path.Combine(_folder, "preset.json");
            string existing = Path.Combine(_folder, "existing.json");
            File.WriteAllText(existing, "{}");

            // This preset's GUID names a local file that exists, so it is not applied and the hour
            // stays unchanged.
            File.WriteAllText(preset, new WeatherSystemData { resourceGUID = existing, currentHour = 5 }.ToJson());
            control.UpdateByJsonPath(preset);
            Assert.NotEqual(5, control.currentHour);

            File.WriteAllText(preset, new WeatherSystemData { resourceGUID = "sky-1", currentHour = 6 }.ToJson());
            // With the second argument false, only a GUID matching the control's is applied: sky-1
            // sets hour 6, while "other" below is ignored.
            control.UpdateByJsonPath(preset, false);
            Assert.Equal(6, control.currentHour);

            File.WriteAllText(preset, new WeatherSystemData { resourceGUID = "other", currentHour = 7 }.ToJson());
            control.UpdateByJsonPath(preset, false);
            Assert.Equal(6, control.currentHour);
            // With the default argument, a GUID naming no file, such as "other", is applied too
            // and replaces the control's own GUID.
            control.UpdateByJsonPath(preset);
            Assert.Equal(7, control.currentHour);
            Assert.Equal("other", control.GetData().resourceGUID);
        }

        [Fact]
        public void APresetSurvivesJson()
        {
            // Four distinct Color32 channels, so a swapped or dropped channel would show after the
            // round trip.
            var data = new WeatherSystemData { name = "n", currentDay = 9, fogType = FogType.Exponential, colorFog = new Color32(1, 2, 3, 4) };
            data.lightWorldParam.shadowStrength = 0.25f;

            var back = WeatherSystemData.LoadByJson(data.ToJson());

            Assert.Equal(9, back.currentDay);
            Assert.Equal(FogType.Exponential, back.fogType);
            Assert.Equal(new Color32(1, 2, 3, 4), back.colorFog);
            Assert.Equal(0.25f, back.lightWorldParam.shadowStrength);
            // The default gradient and curve are compared by key count and by one sample at 0.5,
            // since the loaded ones are new objects.
            Assert.Equal(data.cloudGradient.colorKeys.Length, back.cloudGradient.colorKeys.Length);
            Assert.Equal(data.curveAmbDay24.Evaluate(0.5f), back.curveAmbDay24.Evaluate(0.5f), 4);
            Assert.Null(WeatherSystemData.LoadByJson("{ not json"));
        }
    }
}
