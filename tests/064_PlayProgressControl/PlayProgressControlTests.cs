/*
 * Tests PlayProgressControl. It mounts a slider on its own game object and a CacheFill child,
 * passes its value on to the slider, and hides the slider's MaxValue in the inspector once a frame
 * has run. It also raises OnRapidCacheRequired when the cache falls behind the played value. The
 * constructor clears the scene and rebuilds the container for each test.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using Xunit;

namespace Tests.PlayProgressControlTests
{
    [Collection("Designer")]
    public class PlayProgressControlTests
    {
        public PlayProgressControlTests()
        {
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::PlayProgressControl.PlayProgressControl), typeof(global::UnitySlider.UnitySlider), typeof(global::UnityImage.UnityImage) };
            DependencyInjection.Build(null);
        }

        [Fact]
        public void PlayProgressMountsSliderAndCacheFillAndHidesTheSlidersRange()
        {
            var control = (global::PlayProgressControl.PlayProgressControl)Control.Create("PlayProgressControl");
            Assert.Same(control.gameObject, control.UnitySlider.gameObject);
            Assert.Equal("CacheFill", control.CacheControl.name);
            control.MaxValue = 10;
            control.Value = 4;
            Assert.Equal(4f, control.UnitySlider.Value);
            // The slider's inspector properties are hidden only after a frame has run.
            PlayerLoopRunner.RunFrame();
            Assert.Contains("MaxValue", control.UnitySlider.HiddenInspectorProperties);
        }

        [Fact]
        public void CacheIsAskedForOnlyWhenItFallsBehindThePlayedValue()
        {
            var control = (global::PlayProgressControl.PlayProgressControl)Control.Create("PlayProgressControl");
            var asked = new List<float>();
            control.OnRapidCacheRequired.AddListener(asked.Add);
            // Trace: value 40 then cache 60 gives no request; value 70 passes cache 60 and asks
            // with 70; cache 80 is ahead of value 75; cache 50 drops behind 75 and asks with 75.
            control.Value = 40;
            control.CacheValue = 60;
            control.Value = 70;
            control.CacheValue = 80;
            control.Value = 75;
            control.CacheValue = 50;
            control.CacheValue = 150;

            Assert.Equal(new[] { 70f, 75f }, asked);
            // A cache of 150 comes back as 100, capped at the control's maximum.
            Assert.Equal(100f, control.CacheValue);
        }
    }
}
