using System;
using System.Collections.Generic;
using System.Globalization;
using PostProcessing.Common;
using UnityEngine;
using Xunit;

namespace Tests.PostProcessingTests
{
    /// <summary>A filter for the tests: its public fields are its settings; it records the run times it is given.</summary>
    public class PostProcessingTestTint : PostProcessingComponent
    {
        public Color color = Color.red;
        public float intensity = 1f;
        public Vector3 offset;
        public static string FailInit;
        public static readonly List<string> Inits = new List<string>();
        public readonly List<float> RunTimes = new List<float>();

        public override void Init(Action<AsyncResult> completeCb)
        {
            Inits.Add(intensity.ToString());
            IsReady = FailInit == null;
            completeCb(FailInit == null ? AsyncResult.Success : AsyncResult.GetFailed(FailInit));
        }

        public override void SetRunTime(float time) { RunTimes.Add(time); }

        public override PostProcessingFilterData Serialize()
        {
            var data = new PostProcessingFilterData { FilterName = GetType().Name };
            foreach (var field in GetType().GetFields())
            {
                var property = GetSerializeField(field, this);
                if (property != null) data.PropertyDatas.Add(property);
            }
            return data;
        }

        public override void Deserialize(PostProcessingFilterData filterData)
        {
            foreach (var property in filterData.PropertyDatas)
                SetSerialzedField(GetType().GetField(property.PropertyName), property, this);
        }
    }

    /// <summary>103's post-processing on the main camera: filters, presets, products and their run.</summary>
    public class PostProcessingTests : IDisposable
    {
        private readonly Camera _camera;
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        public PostProcessingTests()
        {
            PlayerLoopRunner.ClearScene();
            PostProcessingTestTint.FailInit = null;
            PostProcessingTestTint.Inits.Clear();
            _camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            PlayerLoopRunner.ClearScene();
        }

        private static PostProcessingConfig Preset(string name, params float[] intensities)
        {
            var config = new PostProcessingConfig { Name = name };
            foreach (float intensity in intensities)
            {
                var tint = ScriptableObject.CreateInstance<PostProcessingTestTint>();
                tint.intensity = intensity;
                config.PostProcessingFilterDatas.Add(tint.Serialize());
            }
            return config;
        }

        private static PostProcessingManager Manager()
        {
            var manager = PostProcessingManager.Instance;
            manager.AddComponentDic(typeof(PostProcessingTestTint).Name, typeof(PostProcessingTestTint));
            return manager;
        }

        // Jobs 1 and 2: a filter added to the camera is exported as a preset (XML, as saved); the preset loaded on the
        // camera gives a product of that name with the filter's settings, also where the decimal separator is a comma.
        [Fact]
        public void AFilterExportedAsAPresetLoadsBackWithItsSettings()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var manager = Manager();
            manager.Add(typeof(PostProcessingTestTint), new ResLoader());
            var tint = (PostProcessingTestTint)manager.ProductLst[0].PostProcessingComponentLst[0];
            tint.color = new Color(0.25f, 0.5f, 0.75f, 1f);
            tint.intensity = 0.3f;
            tint.offset = new Vector3(1, 2, 3);
            var saved = manager.ToConfig().ToXml();
            manager.CameraPostClear(_camera);
            Assert.Empty(manager.ProductLst);

            var preset = XmlUtils.LoadFromXml<PostProcessingConfig>(saved);
            preset.Name = "warm";
            AsyncResult result = null;
            manager.Load(preset, new ResLoader(), r => result = r);

            Assert.True(result);
            var product = Assert.Single(manager.ProductLst);
            Assert.Equal("warm", product.name);
            var loaded = (PostProcessingTestTint)Assert.Single(product.PostProcessingComponentLst);
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 1f), loaded.color);
            Assert.Equal(0.3f, loaded.intensity);
            Assert.Equal(new Vector3(1, 2, 3), loaded.offset);
            Assert.Contains(loaded.GetProperties(), f => f.Name == "intensity" && (float)f.Value == 0.3f);
        }

        // Job 3: products are switched and removed by name; a clear empties the camera.
        [Fact]
        public void ProductsAreSwitchedAndRemovedByName()
        {
            var manager = Manager();
            manager.Load(Preset("a", 1), new ResLoader(), r => { });
            manager.Load(Preset("b", 2), new ResLoader(), r => { });

            manager.ProductAble("a", false, _camera);
            Assert.False(manager.ProductLst[0].IsEnable);
            Assert.True(manager.ProductLst[1].IsEnable);
            manager.Remove("a", _camera);
            Assert.Equal("b", Assert.Single(manager.ProductLst).name);
            manager.Clear();
            Assert.Empty(manager.ProductLst);
        }

        // A preset's filters initialise from its last to its first; a failing one ends the load with its message and
        // the filters before it are not initialised.
        [Fact]
        public void AFailingFilterEndsThePresetLoad()
        {
            var manager = Manager();
            PostProcessingTestTint.FailInit = "no shader";
            AsyncResult result = null;

            manager.Load(Preset("broken", 1, 2, 3), new ResLoader(), r => result = r);

            Assert.False(result);
            Assert.Equal("加载失败：no shader", result.ErrorMsg);
            Assert.Equal(new[] { "3" }, PostProcessingTestTint.Inits);
        }

        // Job 5: each frame an animated product runs its filters at its progress; a product that does not loop clears
        // the camera when its time is over.
        [Fact]
        public void AnAnimatedProductRunsWithTheFramesAndEnds()
        {
            var manager = Manager();
            var preset = Preset("fade", 1);
            preset.RunTotalTime = 0.05f;
            manager.Load(preset, new ResLoader(), r => { });
            var tint = (PostProcessingTestTint)manager.ProductLst[0].PostProcessingComponentLst[0];
            tint.IsAnimator = true;

            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(2, tint.RunTimes.Count);
            Assert.True(tint.RunTimes[1] > tint.RunTimes[0] && tint.RunTimes[1] < 1f);
            PlayerLoopRunner.RunFrames(4);

            Assert.Empty(manager.ProductLst);
            Assert.True(tint.RunTimes[tint.RunTimes.Count - 1] >= 1f);
        }
    }
}
