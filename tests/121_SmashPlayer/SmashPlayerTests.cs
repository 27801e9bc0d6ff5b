/*
 * Builds minimal MP4 and AVI files byte by byte in a per-test temporary folder, then drives the
 * SmashPlayer controller, its audio master and video slave, and the shipped play-list prefab
 * through load, play, pause, seek, stop and end by stepping engine frames by hand. MediaFiles
 * writes the containers with Box and Be, and moves time forward with FramesUntil, which sleeps a
 * few milliseconds before each RunFrame so background decoding can progress. Each test owns a
 * fresh directory and a list of root GameObjects, which Dispose destroys and deletes. The
 * EngineFrames collection keeps these tests from stepping frames in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SmashPlayer;
using SmashPlayer.Src.Core.Base;
using SmashPlayer.Src.Player;
using SmashPlayer.Src.UnityComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.SmashPlayer
{
    /// <summary>Media files made for the players: an MP4 whose moov holds a video track and a mono audio track.</summary>
    internal static class MediaFiles
    {
        /// <summary>
        /// Writes an ftyp box and a moov box holding three things: an mvhd with a 1000-unit
        /// timescale and the duration in milliseconds; a video trak whose stts has one entry of
        /// frames samples, 40 units each; and an audio trak whose mdhd uses the sample rate as
        /// timescale. For 2.0 s and 50 frames, ms is 2000, the video runs 50 × 40 = 2000 units, and
        /// at 8000 Hz the audio duration is 16000 samples. No media data box is written, so the
        /// file carries headers only.
        /// </summary>
        public static string Mp4(string dir, string name, double seconds, int frames, int width, int height, int rate = 8000)
        {
            var path = Path.Combine(dir, name);
            // The cast truncates toward zero, so 2.0 s gives 2000 and any fraction of a
            // millisecond is dropped.
            var ms = (int)(seconds * 1000);
            var mvhd = Box("mvhd", Be(0, 0, 0, 1000, ms), new byte[80]);
            // Width and height fill the last eight bytes of an 84-byte tkhd body as 16.16
            // fixed-point values, so 64 becomes 0x00400000.
            var video = Box("trak", Box("tkhd", new byte[76], Be(width << 16, height << 16)),
                Box("mdia", Box("mdhd", Be(0, 0, 0, 1000, ms, 0)), Box("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[13]),
                    Box("minf", Box("stbl", Box("stts", Be(0, 1, frames, 40))))));
            // The mp4a sample entry has six reserved bytes, data reference index 1, eight reserved
            // bytes, one channel, 16-bit samples, four more bytes, and the rate in 16.16 fixed
            // point; Be keeps the shifted bits even where the int turns negative.
            var audioEntry = Box("mp4a", new byte[6], new byte[] { 0, 1 }, new byte[8], new byte[] { 0, 1, 0, 16 }, new byte[4], Be(rate << 16));
            // An all-zero 84-byte tkhd leaves the audio track with zero width and height.
            var audio = Box("trak", Box("tkhd", new byte[84]),
                Box("mdia", Box("mdhd", Be(0, 0, 0, rate, (int)(seconds * rate), 0)), Box("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("soun"), new byte[13]),
                    Box("minf", Box("stbl", Box("stsd", Be(0, 1), audioEntry)))));
            // The ftyp declares brand isom with minor version 1, and the moov follows it directly.
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), Be(1)).Concat(Box("moov", mvhd, video, audio)).ToArray());
            return path;
        }

        /// <summary>A video-only AVI: RIFF, LIST hdrl, avih (microseconds a frame, frames, width, height).</summary>
        public static string Avi(string dir, string name, int frames, int usPerFrame, int width, int height)
        {
            var path = Path.Combine(dir, name);
            var avih = new byte[56];
            // Fills the avih fields at byte offsets 0 (microseconds per frame), 16 (total frames),
            // 24 (stream count, 1), 32 (width) and 36 (height); every other field stays zero. With
            // 25 frames at 40000 µs the file lasts 1.0 s. BitConverter writes in the machine's
            // byte order, and RIFF fields are little-endian.
            BitConverter.GetBytes(usPerFrame).CopyTo(avih, 0);
            BitConverter.GetBytes(frames).CopyTo(avih, 16);
            BitConverter.GetBytes(1).CopyTo(avih, 24);
            BitConverter.GetBytes(width).CopyTo(avih, 32);
            BitConverter.GetBytes(height).CopyTo(avih, 36);
            // The hdrl payload is its form type, the avih header and the 56-byte body, 4 + 8 + 56
            // = 68 bytes, and that is the size given to the LIST chunk.
            var hdrl = Encoding.ASCII.GetBytes("hdrlavih").Concat(BitConverter.GetBytes(56)).Concat(avih).ToArray();
            var list = Encoding.ASCII.GetBytes("LIST").Concat(BitConverter.GetBytes(hdrl.Length)).Concat(hdrl).ToArray();
            // The RIFF size counts the "AVI " form type plus the 76-byte LIST chunk, 4 + 76 = 80;
            // no stream header or movi list is written.
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("RIFF").Concat(BitConverter.GetBytes(4 + list.Length)).Concat(Encoding.ASCII.GetBytes("AVI ")).Concat(list).ToArray());
            return path;
        }

        /// <summary>
        /// Concatenates the parts and prefixes a big-endian 32-bit size that counts its own 8-byte
        /// header. An empty box is therefore 8 bytes, and a box with a 20-byte body is 28.
        /// </summary>
        private static byte[] Box(string type, params byte[][] parts)
        {
            var body = new MemoryStream();
            foreach (var p in parts) body.Write(p, 0, p.Length);
            var size = Be(8 + (int)body.Length);
            return size.Concat(Encoding.ASCII.GetBytes(type)).Concat(body.ToArray()).ToArray();
        }

        /// <summary>
        /// Writes each int as four big-endian bytes by shifting 24, 16, 8 and 0 bits, so 1000
        /// becomes 00 00 03 E8; negative values keep their two's-complement bits.
        /// </summary>
        private static byte[] Be(params int[] values)
        {
            var b = new byte[values.Length * 4];
            for (var i = 0; i < values.Length; i++)
                for (var j = 0; j < 4; j++) b[i * 4 + j] = (byte)(values[i] >> (24 - 8 * j));
            return b;
        }

        /// <summary>Runs frames, each after a little real time so the decoding threads keep up, until done() or max frames.</summary>
        public static int FramesUntil(Func<bool> done, int max)
        {
            // Returns how many frames ran before done() first held, or 0 if it already held. If it
            // still fails after max frames, it checks once more, returning max on success and -1
            // otherwise; callers assert against that with >= 0.
            for (var i = 0; i < max; i++)
            {
                if (done()) return i;
                Thread.Sleep(4);
                PlayerLoopRunner.RunFrame();
            }
            return done() ? max : -1;
        }

        /// <summary>
        /// The condition never holds, so exactly n frames run and the -1 result is ignored.
        /// </summary>
        public static void Frames(int n) => FramesUntil(() => false, n);

        /// <summary>After Play: runs frames until the clock has started (the first samples decoded), then n more.</summary>
        public static void PlayFrames(Func<float> time, int n)
        {
            // Waits up to 300 frames for a positive play time without failing if it never comes,
            // then runs n more frames, so elapsed time is counted from the first decoded samples.
            FramesUntil(() => time() > 0, 300);
            Frames(n);
        }
    }

    [Collection("EngineFrames")]
    public class SmashPlayerTests : IDisposable
    {
        private readonly List<GameObject> _roots = new List<GameObject>();
        /// <summary>
        /// A GUID suffix keeps each test instance's files in a folder of their own under the temp
        /// path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "121-" + Guid.NewGuid().ToString("N"));

        public SmashPlayerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The if (go) check uses Unity's overloaded truth test, so roots a test already
            // destroyed are skipped; Delete with true also removes every file written into the
            // folder.
            foreach (var go in _roots) if (go) UnityEngine.Object.DestroyImmediate(go);
            Directory.Delete(_dir, true);
        }

        /// <summary>A controller with its audio master and video slave showing on a RawImage, as 145's VideoPlayer sets it up.</summary>
        private SmashPlayController NewController(List<string> events, RawImage screen = null)
        {
            var go = new GameObject("Player");
            _roots.Add(go);
            // The object stays inactive while the components are added and wired, so master,
            // slave, screen and listeners are all set before SetActive(true) lets Unity activate
            // the components.
            go.SetActive(false);
            var controller = go.AddComponent<SmashPlayController>();
            controller.master = go.AddComponent<SmashAudioPlayer>();
            controller.slave = go.AddComponent<SmashVideoPlayer>();
            if (screen != null) controller.slave.renderUGUIs.Add(screen);
            controller.onInitialized.AddListener(() => events.Add("initialized"));
            // The failure listener records the exception's message, so a failed load shows in the
            // events list as "failed: " followed by that text.
            controller.onInitializeFailed.AddListener(() => events.Add("failed: " + controller.exceptionInitializeFailed.Message));
            controller.onPlayEnd.AddListener(() => events.Add("end"));
            go.SetActive(true);
            return controller;
        }

        // ---- job 1: play a media file ----

        [Fact]
        public void ControllerLoadsPlaysPausesSeeksAndEndsAFile()
        {
            var events = new List<string>();
            var screen = new GameObject("Screen", typeof(RectTransform)).AddComponent<RawImage>();
            _roots.Add(screen.gameObject);
            var controller = NewController(events, screen);

            controller.Load(MediaFiles.Mp4(_dir, "clip.mp4", 2.0, 50, 64, 48));
            // Loading completes over several frames; up to 200 frames are stepped until
            // Initialized turns true, and exactly one initialized event must have fired.
            Assert.True(MediaFiles.FramesUntil(() => controller.Initialized, 200) >= 0);
            Assert.Equal(new[] { "initialized" }, events);
            Assert.Equal(2.0f, controller.player.mediaInfo.durationS, 3);
            // The RawImage receives a texture sized from the video tkhd, 64 by 48.
            Assert.Equal(64, screen.texture.width);
            Assert.Equal(48, screen.texture.height);
            Assert.Equal(0f, controller.player.playTimeS);

            controller.Play();
            MediaFiles.PlayFrames(() => controller.player.playTimeS, 30);
            var t = controller.player.playTimeS;
            // After the clock first turns positive, 30 stepped frames are expected to move it to
            // roughly half a second.
            Assert.InRange(t, 0.45f, 0.6f);

            controller.Pause();
            MediaFiles.Frames(20);
            // Pause freezes the clock: after 20 more frames it still equals, to three decimals,
            // the value read just before Pause.
            Assert.Equal(t, controller.player.playTimeS, 3);

            // Seek takes milliseconds, so 1500 puts the clock at 1.5 s, checked within 0.05 s
            // after five frames.
            controller.Seek(1500);
            MediaFiles.Frames(5);
            Assert.InRange(controller.player.playTimeS, 1.45f, 1.55f);

            controller.Play();
            // Playing on from 1.5 s reaches the 2.0 s end, which raises onPlayEnd once; the clock
            // then rests at the duration.
            Assert.True(MediaFiles.FramesUntil(() => events.Contains("end"), 200) >= 0);
            Assert.Equal(new[] { "initialized", "end" }, events);
            Assert.Equal(2.0f, controller.player.playTimeS, 2);
        }

        // ---- job 2: players attached to a group play in step ----

        [Fact]
        public void AttachedVideoFollowsTheAudioClockAndLeavesTheGroupWhenDetached()
        {
            var events = new List<string>();
            var controller = NewController(events);
            controller.Load(MediaFiles.Mp4(_dir, "clip.mp4", 2.0, 50, 64, 48));
            MediaFiles.FramesUntil(() => controller.Initialized, 200);
            controller.Play();
            MediaFiles.PlayFrames(() => controller.slave.player.playTimeS, 40);
            // The audio master plays on its own clock and the video slave follows it. The slave
            // may lag the master by up to 0.2 s but never lead it.
            Assert.True(controller.master.player.playIndependently);
            Assert.False(controller.slave.player.playIndependently);
            Assert.InRange(controller.slave.player.playTimeS, controller.master.player.playTimeS - 0.2f, controller.master.player.playTimeS);
            Assert.InRange(controller.slave.player.playTimeS, 0.5f, 0.8f);

            // Detach takes the slave out of the group: the controller's player then holds only the
            // master as a child, and the slave's playerAttached is null.
            controller.slave.Detach();
            Assert.Equal(new[] { controller.master.player }, controller.player.childrenPlayers);
            Assert.Null(controller.slave.player.playerAttached);
        }

        // ---- rules: the group player and loads ----

        [Theory]
        [InlineData("video")]
        [InlineData("audio")]
        public void GroupPlaysAFileOfOneStreamWhenTheOtherPlayerFails(string stream)
        {
            var events = new List<string>();
            var controller = NewController(events);
            controller.playOnLoaded = true;
            // The AVI holds only video (25 frames of 40 ms, 1.0 s), and the audio MP4 has a video
            // trak with zero frames and a 0 by 0 size, so one player fails. The group still raises
            // a single initialized event, plays at once because playOnLoaded is set, and ends at
            // 1.0 s.
            controller.Load(stream == "video" ? MediaFiles.Avi(_dir, "silent.avi", 25, 40000, 32, 24) : MediaFiles.Mp4(_dir, "sound.mp4", 1.0, 0, 0, 0));
            Assert.True(MediaFiles.FramesUntil(() => events.Count > 0, 200) >= 0);
            Assert.Equal(new[] { "initialized" }, events);
            Assert.Equal(stream == "audio", controller.master.Initialized);
            Assert.Equal(stream == "video", controller.slave.Initialized);
            Assert.Equal(PlayState.Play, controller.player.playState);
            Assert.True(MediaFiles.FramesUntil(() => events.Contains("end"), 200) >= 0);
            Assert.Equal(1.0f, controller.player.playTimeS, 2);
        }

        [Fact]
        public void ALaterLoadReplacesTheOneStillLoading()
        {
            var events = new List<string>();
            var controller = NewController(events);
            controller.Load(MediaFiles.Mp4(_dir, "long.mp4", 3.0, 75, 64, 48));
            // The second Load is issued before the first finishes. Only one initialized event
            // follows, and the duration and texture width are the short file's (1.0 s, 32), so the
            // first load's result is dropped.
            controller.Load(MediaFiles.Mp4(_dir, "short.mp4", 1.0, 25, 32, 16));
            Assert.True(MediaFiles.FramesUntil(() => controller.Initialized, 200) >= 0);
            // Ten extra frames give a late result from the first load time to appear as a second
            // event or as changed media info.
            MediaFiles.Frames(10);
            Assert.Equal(new[] { "initialized" }, events);
            Assert.Equal(1.0f, controller.player.mediaInfo.durationS, 3);
            Assert.Equal(32, controller.slave.texture.width);
        }

        [Fact]
        public void StopClosesTheMediaSoPlayNeedsANewLoad()
        {
            var events = new List<string>();
            var controller = NewController(events);
            controller.Load(MediaFiles.Mp4(_dir, "clip.mp4", 1.0, 25, 64, 48));
            MediaFiles.FramesUntil(() => controller.Initialized, 200);
            controller.Play();
            MediaFiles.Frames(10);
            // Stop closes the media, so Initialized turns false. A later Play without a new Load
            // leaves the clock at 0 and the state other than Play.
            controller.Stop();
            Assert.False(controller.Initialized);
            controller.Play();
            MediaFiles.Frames(10);
            Assert.Equal(0f, controller.player.playTimeS);
            Assert.NotEqual(PlayState.Play, controller.player.playState);
        }

        [Fact]
        public void SpeedIsKeptWithinZeroToTwo()
        {
            var controller = NewController(new List<string>());
            // The setter clamps to the range 0 to 2 and hands the clamped value to the master's
            // AudioSource pitch, so 3 becomes 2 and -1 becomes 0.
            controller.playbackSpeed = 3f;
            Assert.Equal(2f, controller.playbackSpeed);
            Assert.Equal(2f, controller.master.audioSource.pitch);
            controller.playbackSpeed = -1f;
            Assert.Equal(0f, controller.playbackSpeed);
        }

        // ---- jobs 4 and 3: the demo play list and its progress bar, from the shipped prefabs ----

        [Fact]
        public void PlayListListsTheMediaTestsFilesAndPlaysTheOneClickedAndItsProgressBarSeeks()
        {
            // The PlayList prefab lists the files in StreamingAssets/MediaTests. The folder is
            // created here and deleted in finally, even when an assertion fails.
            var folder = Path.Combine(Application.streamingAssetsPath, "MediaTests");
            Directory.CreateDirectory(folder);
            try
            {
                MediaFiles.Mp4(folder, "short.mp4", 1.0, 25, 32, 16);
                MediaFiles.Mp4(folder, "clip.mp4", 2.0, 50, 64, 48);
                var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
                _roots.Add(canvas);
                var list = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SmashPlayer/PlayList"), canvas.transform, false);
                // Two frames let the list build one PlayFile item per file. Item order is not
                // assumed, so the names are sorted before comparing.
                MediaFiles.Frames(2);
                var items = list.GetComponentsInChildren<PlayFile>();
                Assert.Equal(new[] { "clip.mp4", "short.mp4" }, items.Select(i => i.txtFile.text).OrderBy(n => n));

                var player = list.GetComponent<PlayList>().player;
                // Clicking an item loads that file into the list's controller, which shows the
                // video on the RawImage of the Player child.
                EventSystem.SimulateClick(items.Single(i => i.txtFile.text == "clip.mp4").gameObject);
                Assert.True(MediaFiles.FramesUntil(() => player.Initialized, 200) >= 0);
                Assert.Equal(2.0f, player.player.mediaInfo.durationS, 3);
                Assert.Equal(64, list.transform.Find("Player").GetComponent<RawImage>().texture.width);
                MediaFiles.PlayFrames(() => player.player.playTimeS, 60);
                var bar = list.transform.Find("Player/ProgressBar").GetComponent<Slider>();
                // The bar shows the played fraction, play time over the 2.0 s duration. It may
                // trail the clock by up to 0.05 but lead it by only 0.01.
                var ratio = player.player.playTimeS / 2.0f;
                Assert.InRange(bar.value, ratio - 0.05f, ratio + 0.01f);

                player.Pause();
                // With playback paused, a simulated click on the bar seeks to 1.0 s, half of the
                // 2.0 s clip, checked to one decimal.
                EventSystem.SimulateClick(bar.gameObject);
                MediaFiles.Frames(5);
                Assert.Equal(1.0f, player.player.playTimeS, 1);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
