/*
 * Checks the video player control end to end: loading a generated clip, playing, pausing, seeking
 * and reaching the end, the loop and autoplay switches, full-screen reparenting, and loading a
 * video asset from a local server. Each test builds the control through Create, which runs one
 * frame so the control can start, and then drives time only by pumping frames through
 * PlayerLoopRunner. The Mp4 helper writes a tiny MP4 whose header alone gives the player its
 * duration and frame size. The constructor resets the scene, the dependency container and the
 * asset database so that no test sees state from another. Dispose removes the full-screen canvas
 * and the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Autofac;
using Com.SydeVia.NDR.Client.DL.Domain;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using NAssetsDatabase;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Video = VideoPlayerControl.VideoPlayerControl;

namespace Tests.VideoPlayerControlTests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never share the
    /// global scene at the same time.
    /// </summary>
    [Collection("Designer")]
    public class VideoPlayerControlTests : IDisposable
    {
        /// <summary>
        /// Registered as IRuntime in the container that every test builds afresh.
        /// </summary>
        private readonly Tests.ImageControlTests.ShellRuntime _runtime = new Tests.ImageControlTests.ShellRuntime();
        /// <summary>
        /// A unique folder per test instance, so generated clips never collide across tests;
        /// Dispose deletes it with its contents.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "videocontrol-" + Guid.NewGuid().ToString("N"));

        public VideoPlayerControlTests()
        {
            // Objects left over from an earlier test would otherwise be found by GameObject.Find
            // and by the control itself.
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_dir);
            var parts = new[] { typeof(Video), typeof(ImageControl.ImageControl), typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl), typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            DependencyInjection.Build(b => b.RegisterInstance(_runtime).As<IRuntime>());
            // Clears assets cached by an earlier test so VideoResource lookups start empty.
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        public void Dispose()
        {
            // EnterFullScreen creates this canvas and it can outlive the control, so it is removed
            // explicitly.
            var fullScreen = GameObject.Find("FullScreenCanvas");
            if (fullScreen) UnityEngine.Object.DestroyImmediate(fullScreen);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Builds one MP4 box: a 4-byte big-endian size that counts the 8-byte header, then the
        /// 4-character type, then the concatenated children. An empty body gives a box of size 8.
        /// </summary>
        private static byte[] Box(string type, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            return Be(8 + body.Length).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }

        /// <summary>
        /// Writes each int as 4 big-endian bytes, the byte order MP4 uses; for example, 1000
        /// becomes 00 00 03 E8.
        /// </summary>
        private static byte[] Be(params int[] values) => values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();

        /// <summary>An MP4 whose moov holds the movie length (mvhd) and a video track of frames.</summary>
        internal static string Mp4(string folder, string name, int milliseconds)
        {
            var path = Path.Combine(folder, name);
            // With a timescale of 1000 units per second, the duration field is simply the
            // milliseconds, so 2000 reads back as a 2-second clip.
            var mvhd = Box("mvhd", Be(0, 0, 0, 1000, milliseconds), new byte[80]);
            var hdlr = Box("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[13]);
            // The two trailing tkhd values are width and height in 16.16 fixed point, hence the
            // shift by 16.
            var trak = Box("trak", Box("tkhd", new byte[80], Be(320 << 16, 240 << 16)), Box("mdia", hdlr, Box("minf", Box("stbl", Box("stts", Be(0, 1, 60, 33))))));
            // The ftyp box comes first and is followed by moov, which holds all the metadata the
            // player reads.
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), Be(1)).Concat(Box("moov", mvhd, trak)).ToArray());
            return path;
        }

        private static Video Create()
        {
            // The extra frame lets the new control run its start-up before any property is set.
            var control = (Video)Control.Create("VideoPlayerControl");
            PlayerLoopRunner.RunFrame();
            return control;
        }

        private static void WaitReady(Video control)
        {
            var clock = Stopwatch.StartNew();
            while (control.UiVideoPlayer.PlayStaus != PlayStaus.Ready && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
            Assert.Equal(PlayStaus.Ready, control.UiVideoPlayer.PlayStaus);
        }

        [Fact]
        public void PlaysAFilePausesSeeksAndReachesItsEnd()
        {
            var control = Create();
            control.Path = Mp4(_dir, "clip.mp4", 2000);
            WaitReady(control);
            // The title is the bare file name, and the 2000 ms clip formats as minutes and
            // seconds.
            Assert.Equal("clip.mp4", control.TitleControl.text);
            Assert.Equal("00:02", control.TotalTimeControl.text);

            // Play is started through the button, which also exercises its click handler.
            EventSystem.SimulateClick(control.BtnPlayControl.gameObject);
            PlayerLoopRunner.RunFrames(30);
            Assert.Equal(PlayStaus.Playing, control.UiVideoPlayer.PlayStaus);
            control.Pause();
            Assert.Equal(PlayStaus.Pause, control.UiVideoPlayer.PlayStaus);
            // The paused progress must stay unchanged across later frames.
            var paused = control.UiVideoPlayer.PlayerProxy.Progress;
            PlayerLoopRunner.RunFrames(10);
            Assert.Equal(paused, control.UiVideoPlayer.PlayerProxy.Progress);
            // Seek takes a fraction of the clip, so 0.9 of 2 s lands near 1.8 s.
            control.Seek(0.9f);
            PlayerLoopRunner.RunFrame();
            Assert.InRange(control.UiVideoPlayer.PlayerProxy.Progress, 0.89f, 0.91f);

            var ctrl = control.GetComponent<MediaPlayerCtrl>();
            var ends = 0;
            ctrl.OnEnd += () => ends++;
            // Setting IsLoop to true leaves it off, as the next test shows, so the clip ends
            // exactly once and stays at END instead of restarting.
            control.IsLoop = true;
            control.Play();
            PlayerLoopRunner.RunFrames(20);
            Assert.Equal(1, ends);
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.END, ctrl.GetCurrentState());
        }

        [Fact]
        public void LoopAndAutoPlayCanOnlyBeSwitchedOff()
        {
            var control = Create();
            // Looping is switched on in the inner player first, so the assert shows that the
            // control reports false even when its player loops.
            control.UiVideoPlayer.IsLoop = true;
            control.IsLoop = true;
            Assert.False(control.IsLoop);
            control.UiVideoPlayer.IsAutoPlay = true;
            control.IsAutoPlay = true;
            Assert.False(control.IsAutoPlay);
        }

        [Fact]
        public void FullScreenMovesThePlayerAndBack()
        {
            var control = Create();
            // The control must sit under a real Canvas, because ExitFullScreen is expected to
            // return it to this exact parent.
            var parent = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            control.transform.SetParent(parent, false);
            control.EnterFullScreen();
            Assert.Equal("FullScreenCanvas", control.transform.parent.name);
            control.ExitFullScreen();
            Assert.Same(parent, control.transform.parent);
            // Hiding the close button deactivates its own GameObject, not the whole control.
            control.CloseButtonSetActive(false);
            Assert.False(control.BtnCloseControl.gameObject.activeSelf);
        }

        [Fact]
        public void AVideoAssetReportsPlayingThenSetsThePathAndAnInvalidOneIsIgnored()
        {
            using (var server = new LocalServerProcess())
            {
                var pack = Path.Combine(server.Data, "ndr", "video-pack");
                Directory.CreateDirectory(pack);
                Mp4(pack, "lesson.mp4", 1000);
                // The trailing ndr/ makes the pack resolve to the ndr/video-pack folder created
                // above under the server's data folder.
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var control = Create();
                var statuses = new List<PlayStaus>();
                control.UiVideoPlayer.PlayerProxy.OnPlayStausValueChanged.AddListener(statuses.Add);
                // An asset without a PackIdentifier is ignored and raises no status change at all.
                control.VideoResource = new AssetVedio();
                Assert.Empty(statuses);
                var asset = new AssetVedio { PackIdentifier = "video-pack" };
                control.VideoResource = asset;
                // Playing is reported at once, before the clip has been fetched and the path set.
                Assert.Equal(PlayStaus.Playing, statuses[0]);
                var clock = Stopwatch.StartNew();
                while (string.IsNullOrEmpty(control.Path) && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                Assert.Equal("lesson.mp4", Path.GetFileName(control.Path));
                // The control keeps the asset object it was given rather than a copy.
                Assert.Same(asset, control.VideoResource);
            }
        }
    }
}
