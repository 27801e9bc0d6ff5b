/*
 * Exercises the weather common layer in a fresh scene for each test. The constructor clears the
 * scene, restores any snapshot an earlier test left taken and adds a tagged main camera. Dispose
 * closes whatever builder the manager still has open, clears the scene again and deletes the temp
 * folder. The tests cover the manager's single open builder and its hold on directional lights,
 * the once-only scene snapshot, static sky JSON and dependencies, sequence and queue chaining, and
 * category codes read from a streaming-assets XML file. WeatherManager and Collocation are shared
 * singletons, so every test depends on this setup and teardown order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using quadario.Weather.Common;
using quadario.Weather.StaticSkybox;
using quadario.Weather.Tenkoku;
using Tests.WeatherModuleTests;
using UnityEngine;
using Xunit;

namespace Tests.WeatherCommonTests
{
    /// <summary>085's builder registry, scene snapshot, sky data, async chains and category codes.</summary>
    public class WeatherCommonTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, so tests that write sample files never share or clash
        /// over them; Dispose deletes it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "weathercommon-tests-" + Guid.NewGuid().ToString("N"));

        public WeatherCommonTests()
        {
            PlayerLoopRunner.ClearScene();
            // The snapshot is restored and cleared first, because SaveDefaultData ignores a new
            // snapshot while one is held, so a stale snapshot would outlive this test.
            Collocation.Instance.ReSetData();
            var view = new GameObject("Main Camera");
            view.AddComponent<Camera>();
            // Unity's Camera.main finds cameras by this tag.
            view.tag = "MainCamera";
        }

        public void Dispose()
        {
            // Closing a builder that is still open puts the directional lights back before the
            // scene is cleared; the null check covers tests that leave nothing open.
            WeatherManager.instance.currentBuilder?.Close();
            PlayerLoopRunner.ClearScene();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        // Jobs 1 and 2: builders are kept by the manager; opening one closes the one open before (its sky goes), the
        // scene's directional lights stay off while any is open and come back when the last closes.
        [Fact]
        public void OpeningABuilderClosesThePreviousOne()
        {
            // WriteLocal writes the sample files into the folder and returns their paths, which
            // serve as the ids the builders open.
            var files = WeatherSamples.WriteLocal(_folder);
            var assets = new AssetCacheManager(new LocalLoader(), null);
            var sky = WeatherManager.instance.CreateBuilder<StaticSkyboxBuilder>(assets);
            var tenkoku = WeatherManager.instance.CreateBuilder<TenkokuBuilder>(assets);
            Assert.Contains(sky, WeatherManager.instance.weatherBuilders);
            Assert.Contains(tenkoku, WeatherManager.instance.weatherBuilders);
            // A directional light and a point light: only the directional one should be switched
            // off while a builder is open, and the point lamp shows other lights are left alone.
            var sun = new GameObject("Scene light");
            sun.AddComponent<Light>().type = LightType.Directional;
            var lamp = new GameObject("Lamp").AddComponent<Light>();
            lamp.type = LightType.Point;

            bool skyOpen = false, tenkokuOpen = false;
            sky.Open(files.staticSky, r => skyOpen = r.IsSuccess);
            Assert.True(skyOpen);
            Assert.Same(sky, WeatherManager.instance.currentBuilder);
            Assert.False(sun.activeSelf);
            Assert.True(lamp.enabled);

            // Opening the second builder closes the first, so the static sky's module object is
            // gone, but the directional light stays off because a builder is still open.
            tenkoku.Open(files.template, r => tenkokuOpen = r.IsSuccess);
            Assert.True(tenkokuOpen);
            Assert.Same(tenkoku, WeatherManager.instance.currentBuilder);
            Assert.Null(GameObject.Find("StaticSkyboxModule"));
            Assert.False(sun.activeSelf);

            // Closing the last open builder brings the light back and clears the manager's current
            // builder.
            tenkoku.Close();
            Assert.True(sun.activeSelf);
            Assert.True(lamp.enabled);
            Assert.Null(WeatherManager.instance.currentBuilder);
        }

        [Fact]
        public void TheSceneSnapshotIsTakenOnceUntilItIsRestored()
        {
            RenderSettings.fogDensity = 0.1f;
            var probe = new GameObject("Probe").AddComponent<ReflectionProbe>();
            // The first save records fog density 0.1 and turns the reflection probe off; the
            // second save, made at 0.5, is ignored because a snapshot is already held.
            Collocation.Instance.SaveDefaultData();
            Assert.False(probe.enabled);
            RenderSettings.fogDensity = 0.5f;
            Collocation.Instance.SaveDefaultData();

            // Restoring puts back 0.1 and the probe, then drops the snapshot, so the next
            // ReSetData has nothing to restore and leaves 0.7 in place.
            Collocation.Instance.ReSetData();
            Assert.Equal(0.1f, RenderSettings.fogDensity, 4);
            Assert.True(probe.enabled);
            RenderSettings.fogDensity = 0.7f;
            Collocation.Instance.ReSetData();
            Assert.Equal(0.7f, RenderSettings.fogDensity, 4);
        }

        // Job 3: a static sky's data through JSON and its dependencies (each id once, a missing sky left out).
        [Fact]
        public void StaticSkyDataRoundTripsAndListsItsDependencies()
        {
            // The probe uses the same id as the sky, so the dependency list must hold "sky" once,
            // not twice.
            var data = new StaticSkyboxData { skyboxType = StaticSkyboxData.SkyboxType.Cubemap, hdr = "sky", exposure = 2,
                reflectionProbeData = new ReflectionProbeData { customCubmapGuid = "sky" }, lights = new List<StaicSkyboxLightData>() };

            var back = StaticSkyboxData.LoadByJson(data.ToJson());

            Assert.Equal(StaticSkyboxData.SkyboxType.Cubemap, back.skyboxType);
            Assert.Equal(2, back.exposure);
            Assert.Equal(new[] { "sky" }, back.ResolveDepend());
            // With a distinct probe id both ids are listed, sky first; once hdr is cleared, only
            // the probe id remains.
            back.reflectionProbeData.customCubmapGuid = "probe";
            Assert.Equal(new[] { "sky", "probe" }, back.ResolveDepend());
            back.hdr = "";
            Assert.Equal(new[] { "probe" }, back.ResolveDepend());
            // Malformed JSON gives null rather than throwing.
            Assert.Null(StaticSkyboxData.LoadByJson("{ broken"));
        }

        // Job 4: a sequence runs its steps in order and a failure ends it at once with that failure.
        [Fact]
        public void ASequenceStopsAtTheFirstFailure()
        {
            // ran records every step and end callback; "c" must never appear, because the failure
            // at "b" ends the sequence.
            var ran = new List<string>();
            AsyncResult end = null;
            var inner = new AsyncSequence(r => ran.Add("inner done"));
            inner.Add(() => ran.Add("inner"));
            var seq = new AsyncSequence(r => end = r);
            seq.Add(() => ran.Add("a"));
            // A nested sequence runs to its end, including its own end callback, before the next
            // outer step starts.
            seq.Add(inner);
            // A step that takes a callback reports its own result; a failed result stops the
            // sequence and is handed to its end callback unchanged.
            seq.Add(cb => { ran.Add("b"); cb(AsyncResult.GetFailed("b failed")); });
            seq.Add(() => ran.Add("c"));

            seq.Do();

            Assert.Equal(new[] { "a", "inner", "inner done", "b" }, ran);
            // AsyncResult converts to false when it holds a failure, so it can be asserted
            // directly.
            Assert.False(end);
            Assert.Equal("b failed", end.ErrorMsg);
        }

        [Fact]
        public void AQueueWaitsForEachStepAndCanBeBroken()
        {
            var ran = new List<string>();
            Action next = null;
            bool done = false;
            var queue = new AsyncQueue(() => done = true);
            // The step keeps its callback instead of calling it, so the queue stalls after "wait"
            // until the test calls next.
            queue.Add(cb => { ran.Add("wait"); next = cb; });
            queue.Add(() => ran.Add("then"));

            queue.Do();
            Assert.Equal(new[] { "wait" }, ran);
            next();
            Assert.Equal(new[] { "wait", "then" }, ran);
            Assert.True(done);

            done = false;
            var broken = new AsyncQueue(() => done = true);
            broken.Add(cb => next = cb);
            broken.Add(() => ran.Add("never"));
            broken.Do();
            // Break comes while the first step is still pending; calling that step's callback
            // afterwards neither runs the second step nor calls the end action.
            broken.Break();
            next();
            Assert.False(done);
            Assert.DoesNotContain("never", ran);
        }

        // Job 5: resource types to category codes from Config/ResTypeCategory.xml.
        [Fact]
        public void ResourceTypesMapToCategoryCodes()
        {
            // The file is in place before CategoryCtrl is built and is deleted in finally, so no
            // other test sees it.
            string file = Path.Combine(Application.streamingAssetsPath, "Config/ResTypeCategory.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<ResTypeCategory><staticSkyConfig>S01</staticSkyConfig><cubeMap>C01</cubeMap>"
                + "<Res_Config>RC</Res_Config><Res_CustomType>CT</Res_CustomType><Res_Cubemap>CM</Res_Cubemap></ResTypeCategory>");
            try
            {
                var codes = new CategoryCtrl();

                // ResLibNdCode reads the staticSkyConfig and cubeMap elements; a type with no
                // element, such as GameObject, gives null.
                Assert.Equal("S01", codes.ResLibNdCode(ResType.StaticSkyConfig));
                Assert.Equal("C01", codes.ResLibNdCode(ResType.STATIC_SKY_CUBEMAP));
                Assert.Null(codes.ResLibNdCode(ResType.GameObject));
                // FormatNdCode reads the Res_ elements instead, so StaticSkyConfig gives RC here,
                // not S01.
                Assert.Equal("RC", codes.FormatNdCode(ResType.StaticSkyConfig));
                Assert.Equal("CT", codes.FormatNdCode(ResType.ResConfig));
                Assert.Equal("CM", codes.FormatNdCode(ResType.CubeMap));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
