/*
 * Tests the video control end to end on real MP4 files that MediaFiles writes into a per-test temp
 * folder or under a local server. The constructor clears the scene, rebuilds the container, resets
 * the asset database, makes sure an event system exists, and builds a canvas for the control.
 * Create builds the control from its "VideoInfo" catalogue entry, records its initialized, failed
 * and end events, and runs one frame. Playback is driven by pumping frames, with FramesUntil for
 * conditions and PlayFrames while playing. Results are read from the player's play state,
 * PlayTimeS and the bar's slider. Dispose clears the scene and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using Com.SydeVia.NDR.Client.DL.Domain;
using SmashPlayer;
using SmashPlayer.Src.Core.Base;
using Tests.SmashPlayer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.VideoControlTests
{
    [Collection("Designer")]
    public class VideoControlTests : IDisposable
    {
        /// <summary>
        /// A GUID suffix gives each test instance its own folder for generated clips.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "145-" + Guid.NewGuid().ToString("N"));
        private readonly GameObject _canvas;

        public VideoControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::VideoControl.VideoControl);
            DependencyInjection.Build(b => { });
            // Assets cached from another test point into its removed server folder.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
            Directory.CreateDirectory(_dir);
            EventSystem.EnsureCurrent();
            // GraphicRaycaster is the component Unity's event system uses to find UI targets under
            // a canvas.
            _canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            Directory.Delete(_dir, true);
        }

        /// <summary>The control as the designer makes it from its catalogue entry, under a canvas, its events recorded.</summary>
        private global::VideoControl.VideoControl Create(List<string> events)
        {
            var info = DependencyInjection.Container.ResolveKeyed<IControlInfo>("VideoInfo");
            // info.Type is the key Control.Create builds from; SetParent with false keeps the
            // control's local layout values instead of its world position.
            var control = (global::VideoControl.VideoControl)Control.Create(info.Type);
            control.transform.SetParent(_canvas.transform, false);
            control.OnInitialized.AddListener(() => events.Add("initialized"));
            control.OnInitializeFailed.AddListener(e => events.Add("failed"));
            control.OnPlayEnd.AddListener(() => events.Add("end"));
            // One frame runs before returning, so every test starts after the control's first
            // update.
            PlayerLoopRunner.RunFrame();
            return control;
        }

        /// <summary>
        /// By default this writes a 2-second clip at 25 frames per second, (int)(2.0 * 25) = 50
        /// frames, 64 pixels wide; Clip(1.0) gives 25 frames.
        /// </summary>
        private string Clip(double seconds = 2.0) => MediaFiles.Mp4(_dir, "clip.mp4", seconds, (int)(seconds * 25), 64, 48);

        private static GameObject Bar(Component control, string path) => control.transform.Find("VideoControlBar/" + path).gameObject;

        /// <summary>
        /// The control counts as playing only while the player of its SmashPlayController is in the
        /// Play state.
        /// </summary>
        private static bool Playing(global::VideoControl.VideoControl control) =>
            control.GetComponent<SmashPlayController>().player.playState == PlayState.Play;

        // ---- jobs 1 and 2: load, play, pause, seek with the bar, reach the end ----

        [Fact]
        public void ControlPlaysPausesSeeksWithItsBarAndRewindsAtTheEnd()
        {
            var events = new List<string>();
            var control = Create(events);
            Assert.Equal("视音频", DependencyInjection.Container.ResolveKeyed<IControlInfo>("VideoInfo").ControlName);
            var slider = Bar(control, "Slider").GetComponent<Slider>();

            control.Load(Clip());
            // The waits are treated as failed when FramesUntil returns a negative value, that is,
            // when the condition did not hold within the frame limit.
            Assert.True(MediaFiles.FramesUntil(() => control.Initialized, 200) >= 0);
            Assert.Equal(new[] { "initialized" }, events);
            Assert.Equal(2.0f, control.PlayDurationS, 3);
            var texture = control.GetComponent<RawImage>().texture;
            Assert.Equal(64, texture.width);
            // A uvRect starting at y 1 with height -1 shows the video texture flipped vertically.
            Assert.Equal(new Rect(0, 1, 1, -1), control.GetComponent<RawImage>().uvRect);

            EventSystem.SimulateClick(Bar(control, "Button"));
            Assert.True(Playing(control));
            MediaFiles.PlayFrames(() => control.PlayTimeS, 30);
            Assert.InRange(control.PlayTimeS, 0.45f, 0.6f);
            // The slider shows the fraction of the clip played: about 0.5 s of 2.0 s gives 0.25.
            Assert.InRange(slider.value, 0.2f, 0.3f);

            EventSystem.SimulateClick(Bar(control, "Button"));
            Assert.False(Playing(control));
            var paused = control.PlayTimeS;
            MediaFiles.Frames(10);
            // While paused, play time stays the same to three decimals across 10 frames.
            Assert.Equal(paused, control.PlayTimeS, 3);

            // a click in the slider's middle seeks to half the length
            EventSystem.SimulateClick(Bar(control, "Slider"));
            MediaFiles.Frames(5);
            // Half of the 2-second clip is about 1.0 s, and the slider reads about 0.5.
            Assert.InRange(control.PlayTimeS, 0.95f, 1.05f);
            Assert.InRange(slider.value, 0.45f, 0.55f);

            control.Play();
            Assert.True(MediaFiles.FramesUntil(() => events.Contains("end"), 200) >= 0);
            MediaFiles.Frames(5);
            Assert.Equal(new[] { "initialized", "end" }, events);
            Assert.False(Playing(control));
            // Reaching the end adds only "end", stops playback and rewinds the play time to 0.
            Assert.Equal(0f, control.PlayTimeS, 2);
        }

        // ---- job 1: a video bound by its asset path (the NDR stand-in serves the published file) ----

        [Fact]
        public void VideoPathLoadsThePublishedFile()
        {
            using (var server = new LocalServerProcess())
            {
                var pack = Path.Combine(server.Data, "ndr", "video-pack");
                Directory.CreateDirectory(pack);
                MediaFiles.Mp4(pack, "lesson.mp4", 1.0, 25, 32, 16);
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var events = new List<string>();
                var control = Create(events);
                // VideoPath names the pack; the control resolves it through the resource client to
                // lesson.mp4 in that pack, and the wait limit is larger because the file comes
                // over HTTP.
                control.VideoPath = "video-pack";
                Assert.True(MediaFiles.FramesUntil(() => control.Initialized, 1500) >= 0);
                Assert.Equal("video-pack", control.VideoPath);
                Assert.Equal("lesson.mp4", Path.GetFileName(control.Url));
                Assert.Equal(1.0f, control.PlayDurationS, 3);
                Assert.Equal(new[] { "initialized" }, events);
            }
        }

        // ---- rules ----

        [Fact]
        public void LoopingPlaysOnFromTheStartAtTheEnd()
        {
            var events = new List<string>();
            var control = Create(events);
            control.Loop = true;
            control.PlayOnLoaded = true;
            control.Load(Clip(1.0));
            Assert.True(MediaFiles.FramesUntil(() => events.Contains("end"), 200) >= 0);
            MediaFiles.Frames(20);
            Assert.True(Playing(control));
            // With Loop on, 20 frames after the end event the 1-second clip is playing again from
            // near its start.
            Assert.InRange(control.PlayTimeS, 0.05f, 0.5f);
        }

        [Fact]
        public void PlayButtonShowsTheStopPlayAndPauseImagesByState()
        {
            var events = new List<string>();
            var control = Create(events);
            Sprite start = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero), pause = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero),
                stop = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            control.SpriteStart = start;
            control.SpritePause = pause;
            control.SpriteStop = stop;
            var image = Bar(control, "Button").GetComponent<Image>();
            PlayerLoopRunner.RunFrame();
            // The button shows the stop image before anything is loaded, the start image once
            // loaded, the pause image while playing, and the stop image again after Stop; each
            // check runs after one frame.
            Assert.Same(stop, image.sprite);

            control.Load(Clip());
            MediaFiles.FramesUntil(() => control.Initialized, 200);
            PlayerLoopRunner.RunFrame();
            Assert.Same(start, image.sprite);

            EventSystem.SimulateClick(image.gameObject);
            PlayerLoopRunner.RunFrame();
            Assert.Same(pause, image.sprite);

            control.Stop();
            PlayerLoopRunner.RunFrame();
            Assert.Same(stop, image.sprite);
            // nothing is loaded after Stop: the button does not play
            EventSystem.SimulateClick(image.gameObject);
            Assert.False(Playing(control));
        }

        [Fact]
        public void VolumeAndSpeedReachTheAudioPlayer()
        {
            var events = new List<string>();
            var control = Create(events);
            control.Volume = 0.25f;
            // Volume is applied directly to the AudioSource.
            Assert.Equal(0.25f, control.GetComponent<AudioSource>().volume);
            control.PlaybackSpeed = 3f;
            // A requested speed of 3 is stored as 2.
            Assert.Equal(2f, control.PlaybackSpeed);
            control.PlaybackSpeed = 2f;

            control.PlayOnLoaded = true;
            control.Load(Clip());
            MediaFiles.FramesUntil(() => control.Initialized, 200);
            // The audio pitch follows the playback speed.
            Assert.Equal(2f, control.GetComponent<AudioSource>().pitch);
            MediaFiles.PlayFrames(() => control.PlayTimeS, 30);
            // At double speed, 30 frames reach about 1.0 s, twice the roughly 0.5 s reached at
            // normal speed in the play test.
            Assert.InRange(control.PlayTimeS, 0.95f, 1.1f);
        }

        [Fact]
        public void AFileThatCannotBeReadRaisesInitializeFailed()
        {
            var events = new List<string>();
            var control = Create(events);
            Exception error = null;
            // This second listener captures the exception, while Create's listener still records
            // "failed".
            control.OnInitializeFailed.AddListener(e => error = e);
            var text = Path.Combine(_dir, "notes.mp4");
            // A text file with an .mp4 name is not a readable video: loading fails with "OpenInput
            // Failed" and Initialized stays false.
            File.WriteAllText(text, "not a video");
            control.Load(text);
            MediaFiles.FramesUntil(() => events.Count > 0, 200);
            Assert.Equal(new[] { "failed" }, events);
            Assert.Contains("OpenInput Failed", error.Message);
            Assert.False(control.Initialized);
        }

        [Fact]
        public void AnEmptyStreamUrlIsKeptWithoutLoading()
        {
            var events = new List<string>();
            var control = Create(events);
            // An empty stream URL is stored without starting a load, so no event arrives in 20
            // frames; a real clip path then loads, and Url equals StreamUrl.
            control.StreamUrl = "";
            MediaFiles.Frames(20);
            Assert.Empty(events);
            control.StreamUrl = Clip();
            Assert.True(MediaFiles.FramesUntil(() => control.Initialized, 200) >= 0);
            Assert.Equal(control.StreamUrl, control.Url);
        }

        // ---- job 1: a stream served over HTTP ----

        [Fact]
        public void StreamUrlPlaysAnHttpStream()
        {
            using (var server = new LocalServerProcess())
            {
                // CreateDirectory returns the DirectoryInfo whose FullName receives live.mp4,
                // which the server serves at web/media/live.mp4.
                MediaFiles.Mp4(Directory.CreateDirectory(Path.Combine(server.Data, "web", "media")).FullName, "live.mp4", 1.0, 25, 32, 16);
                var events = new List<string>();
                var control = Create(events);
                control.PlayOnLoaded = true;
                control.StreamUrl = server.Url + "web/media/live.mp4";
                // PlayOnLoaded makes the stream play through to its end without any call to Play.
                Assert.True(MediaFiles.FramesUntil(() => events.Contains("end"), 1500) >= 0);
                Assert.Equal(1.0f, control.PlayDurationS, 3);
                Assert.Equal(32, control.GetComponent<RawImage>().texture.width);
                Assert.Equal(new[] { "initialized", "end" }, events);
            }
        }

        [Fact]
        public void MaximisingMovesTheControlOntoAFullScreenCanvasAndBack()
        {
            var events = new List<string>();
            var control = Create(events);
            var rect = (RectTransform)control.transform;
            rect.anchoredPosition = new Vector2(30, 20);
            var bar = (RectTransform)control.transform.Find("VideoControlBar");
            PlayerLoopRunner.RunFrame();

            control.SetMaxWindow();
            var full = GameObject.Find("VideoFullScreenCavs");
            // SetMaxWindow moves the control under a canvas named "VideoFullScreenCavs" whose
            // sorting order is short.MaxValue (32767), stretches the control's anchorMax to one
            // and raises the bar to y 40.
            Assert.Same(full.transform, control.transform.parent);
            Assert.Equal(short.MaxValue, full.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(Vector2.one, rect.anchorMax);
            Assert.Equal(new Vector2(0, 40), bar.anchoredPosition);

            control.SetOriginWindow();
            // SetOriginWindow returns the control to its first canvas and restores its anchored
            // position (30, 20) and the bar's zero offset.
            Assert.Same(_canvas.transform, control.transform.parent);
            Assert.Equal(new Vector2(30, 20), rect.anchoredPosition);
            Assert.Equal(Vector2.zero, bar.anchoredPosition);
        }
    }
}
