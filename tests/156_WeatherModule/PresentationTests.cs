/*
 * Tests for the weather presentation layer over a TenkokuModule in a scene. The constructor builds
 * a "Sky" object with the module as a child, gets a controller for it from WeatherFactory, and
 * wraps the same module in a WeatherSystemControl so the tests can read the raw sky settings the
 * controller writes. Tweens are driven by running frames through PlayerLoopRunner. The pure Lerp
 * helpers of WeatherPresentationData and TenkokuPresentationData are checked directly with worked
 * values.
 */
using System;
using quadario.Weather.Tenkoku;
using Tenkoku.Core;
using UnityEngine;
using WeatherModule;
using Xunit;

namespace Tests.WeatherModuleTests
{
    /// <summary>156's sky controller over a Tenkoku module (job 2): the scaled properties, the blends and the tweens.</summary>
    public class PresentationTests : IDisposable
    {
        private readonly GameObject _sky;
        private readonly TenkokuPresentationControler _controller;
        private readonly WeatherSystemControl _control;

        public PresentationTests()
        {
            PlayerLoopRunner.ClearScene();
            _sky = new GameObject("Sky");
            // The module sits on a child, so GetControler must find it below the given object, as
            // GetComponentInChildren does here.
            new GameObject("Tenkoku").AddComponent<TenkokuModule>().transform.SetParent(_sky.transform);
            _controller = WeatherFactory.Instance.GetControler(_sky);
            _control = new WeatherSystemControl(_sky.GetComponentInChildren<TenkokuModule>());
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        /// <summary>
        /// Sky brightness and cumulus follow rain, so one number sets three values in a test look.
        /// </summary>
        private static WeatherPresentationData Look(float rain, float windDirection, float fog)
        {
            return new WeatherPresentationData { rain = rain, windDirection = windDirection, fog = fog, skyBrightness = rain, cumulus = rain };
        }

        // Job 2: a blend from a to b over time follows the frames, ends exactly on b and reports once.
        [Fact]
        public void ATweenBlendsFrameByFrameAndEndsOnTheTarget()
        {
            int completed = 0;
            // The start values apply at once, so rain reads 0 before any frame runs.
            _controller.TweenUpdateWeatherData(Look(0, 100, 0), Look(1, 300, 1), 1f, () => completed++);
            Assert.Equal(0, _controller.rain);

            for (int i = 0; i < 30; i++) PlayerLoopRunner.RunFrame();
            // After 30 frames the one-second blend is expected near halfway: rain 0 to 1 lands in
            // 0.4–0.6, and wind 100 to 300 near 200.
            Assert.InRange(_controller.rain, 0.4f, 0.6f);
            Assert.InRange(_controller.windDirection, 180f, 220f);
            Assert.Equal(0, completed);

            // Seventy frames in all pass the one-second mark; the values must then equal the
            // target exactly and the callback must have run once.
            for (int i = 0; i < 40; i++) PlayerLoopRunner.RunFrame();
            Assert.Equal(1, _controller.rain);
            Assert.Equal(300, _controller.windDirection);
            Assert.Equal(1, _controller.fog);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void ANewTweenStopsTheRunningOneAndNoTimeAppliesAtOnce()
        {
            int first = 0, second = 0, third = 0;
            _controller.TweenUpdateWeatherData(Look(0, 0, 0), Look(1, 0, 0), 1f, () => first++);
            PlayerLoopRunner.RunFrame();
            // Starting a second tween cancels the first, whose callback never runs.
            _controller.TweenUpdateWeatherData(Look(0.2f, 0, 0), Look(0.3f, 0, 0), 0.5f, () => second++);
            for (int i = 0; i < 80; i++) PlayerLoopRunner.RunFrame();

            Assert.Equal(0.3f, _controller.rain, 4);
            Assert.Equal(0, first);
            Assert.Equal(1, second);
            // A zero duration applies the target and runs the callback immediately, without a
            // frame.
            _controller.TweenUpdateWeatherData(Look(0, 0, 0), Look(0.8f, 0, 0), 0f, () => third++);
            Assert.Equal(0.8f, _controller.rain, 4);
            Assert.Equal(1, third);
        }

        [Fact]
        public void ANoTimeTweenStopsARunningOne()
        {
            int first = 0;
            _controller.TweenUpdateWeatherData(Look(0, 0, 0), Look(1, 0, 0), 1f, () => first++);
            PlayerLoopRunner.RunFrame();
            // A zero-duration tween with no callback still cancels the running one, so later
            // frames do not move rain away from 0.8.
            _controller.TweenUpdateWeatherData(Look(0, 0, 0), Look(0.8f, 0, 0), 0f);
            for (int i = 0; i < 80; i++) PlayerLoopRunner.RunFrame();

            Assert.Equal(0.8f, _controller.rain, 4);
            Assert.Equal(0, first);
        }

        [Fact]
        public void WeatherLooksBlendPerValueWithTClamped()
        {
            var a = Look(0, 350, 0.2f);
            var b = Look(1, 10, 0.6f);

            // Per-value linear blends: rain 0 + (1 − 0) × 0.25 = 0.25, and fog 0.2 + (0.6 − 0.2) ×
            // 0.25 = 0.3.
            var quarter = WeatherPresentationData.Lerp(a, b, 0.25f);
            Assert.Equal(0.25f, quarter.rain, 4);
            Assert.Equal(0.3f, quarter.fog, 4);
            // Wind direction is blended as a plain number, not around the circle: 350 + (10 − 350)
            // × 0.5 = 180.
            Assert.Equal(180f, WeatherPresentationData.Lerp(a, b, 0.5f).windDirection, 3);
            // t is clamped to 0..1, so 1.5 gives b's rain of 1.
            Assert.Equal(1f, WeatherPresentationData.Lerp(a, b, 1.5f).rain, 4);
            // LerpTo writes into the given target, which may be one of the inputs.
            WeatherPresentationData.LerpTo(a, b, 0.5f, a);
            Assert.Equal(0.5f, a.rain, 4);
            Assert.Throws<ArgumentNullException>(() => WeatherPresentationData.LerpTo(a, null, 0.5f, a));
        }

        [Fact]
        public void DateAndTimeBlendAsOneInstantOrFieldByField()
        {
            var a = new TenkokuPresentationData { year = 2020, month = 12, day = 31, hour = 23, minute = 0 };
            var b = new TenkokuPresentationData { year = 2021, month = 1, day = 1, hour = 1, minute = 0 };

            // Normal blends the whole instant: halfway between 2020-12-31 23:00 and 2021-01-01
            // 01:00 is 2021-01-01 00:00.
            var instant = TenkokuPresentationData.Lerp(a, b, 0.5f, TimeLerpType.Normal);
            Assert.Equal(new[] { 2021, 1, 1, 0, 0 }, new[] { instant.year, instant.month, instant.day, instant.hour, instant.minute });
            // PreSpan blends each field on its own and drops fractions: year 2020.5 → 2020, month
            // (12 + 1) / 2 = 6.5 → 6, day 16, hour 12.
            var fields = TenkokuPresentationData.Lerp(a, b, 0.5f, TimeLerpType.PreSpan);
            Assert.Equal(new[] { 2020, 6, 16, 12 }, new[] { fields.year, fields.month, fields.day, fields.hour });
        }

        // The controller's scales and links: brightness 0..1 is 0..5, density 0..1 is 0..4, fog moves the distances,
        // overcast dims the day ambience, lightning resets its range, wind drives the clouds, zero speed stops the clock.
        [Fact]
        public void ControllerValuesMapOntoTheSkySettings()
        {
            _controller.skyBrightness = 0.5f;
            // A density of 2 is beyond the 0..1 range, so it is clamped to 1 and becomes 4 on the
            // sky.
            _controller.skyDensity = 2f;
            _controller.fog = 0.5f;
            _controller.overcast = 0.5f;
            _control.weather_lightningRange = 30;
            _controller.lightning = 0.4f;
            _controller.windStrength = 3f;
            _controller.timeMultiply = 0;

            Assert.Equal(2.5f, _control.skyBrightness, 4);
            Assert.Equal(0.5f, _controller.skyBrightness, 4);
            Assert.Equal(4f, _control.atmosphereDensity, 4);
            // Fog 0.5 is expected to set atmosphere fog 500, fog distance 1050 and the weather fog
            // amount 0.5.
            Assert.Equal(500f, _control.fogAtmosphere, 3);
            Assert.Equal(1050f, _control.fogDistance, 3);
            Assert.Equal(0.5f, _control.weather_FogAmt, 4);
            Assert.Equal(0.2f, _control.volumeAmbDay, 4);
            // The range set just before is expected to be replaced by 120 when lightning is set.
            Assert.Equal(120f, _control.weather_lightningRange);
            // Wind strength 3 is expected to reach the sky as 1 for both wind amount and cloud
            // speed.
            Assert.Equal(1f, _control.weather_WindAmt);
            Assert.Equal(1f, _control.weather_cloudSpeed);
            Assert.False(_control.autoTime);
            Assert.Equal(0, _controller.timeMultiply);
            _controller.timeMultiply = 5000;
            Assert.True(_control.autoTime);
            // Any non-zero speed turns automatic time on, and 5000 is capped at 2000.
            Assert.Equal(2000, _controller.timeMultiply);
        }

        [Fact]
        public void TheDayIsCappedByTheMonthAndADestroyedSkyIsRefused()
        {
            _controller.year = 2021;
            _controller.month = 2;
            _controller.day = 30;
            // 2021 is not a leap year, so day 30 in February is capped at 28, while 2020 gives 29.
            Assert.Equal(28, _controller.day);
            Assert.Equal(29, _controller.GetMonthLength(2020, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => _controller.GetMonthLength(2020, 13));

            UnityEngine.Object.DestroyImmediate(_sky);
            // Destroying the sky invalidates the controller; setting a value then throws rather
            // than writing to a destroyed module.
            Assert.False(_controller.isValid);
            Assert.Throws<InvalidOperationException>(() => _controller.rain = 1);
            // An object without a sky module yields no controller.
            Assert.Null(WeatherFactory.Instance.GetControler(new GameObject("Plain")));
        }
    }
}
