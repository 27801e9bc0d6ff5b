/*
 * Exercises the audio player component and its proxy inside a running frame loop. Each test keeps
 * its GameObjects in _roots under a canvas with an event system, so simulated clicks reach the
 * player's buttons. It writes WAV files into a per-instance temp folder and pumps frames to let
 * playback advance. NewPlayer builds a player of the given style, parents it under the canvas and
 * records every status change, and tests compare that record as a sequence. Dispose destroys the
 * kept objects, runs a frame, then deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AudioFactory;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.AudioFactory
{
    /// <summary>
    /// This collection is shared with the other tests that run engine frames, so those tests never
    /// pump the loop at the same time.
    /// </summary>
    [Collection("EngineFrames")]
    public class AudioFactoryTests : IDisposable
    {
        private readonly List<GameObject> _roots = new List<GameObject>();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "013-" + Guid.NewGuid().ToString("N"));
        private readonly GameObject _canvas;

        public AudioFactoryTests()
        {
            Directory.CreateDirectory(_dir);
            // Clicks go through the current event system, so one must exist before any button is
            // pressed.
            EventSystem.EnsureCurrent();
            // The canvas is kept too, so Dispose removes it together with the players under it.
            _canvas = Keep(new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)));
        }

        public void Dispose()
        {
            // The liveness check skips objects that are already gone. The canvas is destroyed
            // first, taking the players parented under it, so their entries are skipped.
            foreach (var go in _roots) if (go) UnityEngine.Object.DestroyImmediate(go);
            PlayerLoopRunner.RunFrames(1);
            Directory.Delete(_dir, true);
        }

        private GameObject Keep(GameObject go)
        {
            _roots.Add(go);
            return go;
        }

        private static void Frames(int n) => PlayerLoopRunner.RunFrames(n);

        /// <summary>A 16-bit mono WAV of a 440 Hz tone.</summary>
        private string Wave(string name, float seconds, int rate = 8000)
        {
            var path = Path.Combine(_dir, name);
            var samples = (int) (seconds * rate);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The standard 44-byte PCM header: the RIFF size is 36 plus the data bytes, the
                // fmt chunk is 16 bytes with format 1 and one channel, the byte rate is rate * 2
                // and the block align is 2 for 16-bit mono. For example, 3 s at 8000 Hz gives
                // 24000 samples and 48000 data bytes.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short) 1); w.Write((short) 1); w.Write(rate); w.Write(rate * 2); w.Write((short) 2); w.Write((short) 16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                // An amplitude of 8000, out of a possible 32767, keeps the tone clear of clipping.
                for (var i = 0; i < samples; i++) w.Write((short) (8000 * Math.Sin(2 * Math.PI * 440 * i / rate)));
            }
            return path;
        }

        private AudioPlayerComponent NewPlayer(AudioPlayerStyle style, List<PlayStatus> statuses)
        {
            // The returned component exposes the Proxy that carries the events; SetParent with
            // false keeps the player's local layout under the canvas.
            var player = new global::AudioFactory.AudioFactory().Create(style);
            Keep(player.gameObject).transform.SetParent(_canvas.transform, false);
            player.Proxy.PlayStausChangedEvent += statuses.Add;
            return player;
        }

        private static T Find<T>(AudioPlayerComponent player, string path) where T : Component
        {
            // The style's UI is the first child of StyleLoader, so paths are relative to it, for
            // example InfoPanel/Title.
            var style = player.transform.Find("StyleLoader").GetChild(0);
            return style.Find(path).GetComponent<T>();
        }

        private static void Click(Component c) => EventSystem.SimulateClick(c.gameObject);

        [Fact]
        public void ComplexPlayerPlaysPausesAndStopsAFileThroughItsButtons()
        {
            var statuses = new List<PlayStatus>();
            var player = NewPlayer(AudioPlayerStyle.Complex, statuses);
            // Setting FilePath loads the clip at once: the title is the file name without its
            // extension, and the total time is the length in mm:ss.
            player.FilePath = Wave("tone.wav", 3f);
            Assert.Equal("tone", Find<Text>(player, "InfoPanel/Title").text);
            Assert.Equal("00:03", Find<Text>(player, "InfoPanel/TotalTime").text);

            Click(Find<Button>(player, "PlayPanel/PlayButton"));
            Frames(2);
            Assert.True(player.IsPlaying);
            Assert.False(Find<Button>(player, "PlayPanel/PlayButton").gameObject.activeSelf);
            // The assertions expect 90 frames to be about one and a half seconds: "00:01" when
            // truncated, and a progress between 0.49 and 0.52 of the 3 s clip.
            Frames(90);
            Assert.Equal("00:01", Find<Text>(player, "InfoPanel/CurrentTime").text);
            Assert.InRange(Find<Slider>(player, "InfoPanel/Progress").value, 0.49f, 0.52f);

            Click(Find<Button>(player, "PlayPanel/PauseButton"));
            // Time is read right after pausing, and 30 more frames must not move it.
            var paused = player.Time;
            Frames(30);
            Assert.Equal(paused, player.Time);
            Assert.True(Find<Button>(player, "PlayPanel/PlayButton").gameObject.activeSelf);

            player.Stop();
            Assert.Equal(0f, player.Progress);
            Assert.Equal("00:00", Find<Text>(player, "InfoPanel/CurrentTime").text);
            Assert.Equal("Loading Ready Ready Playing Pause Stop", string.Join(" ", statuses));
        }

        [Fact]
        public void ProxyOnAnObjectEndsAtTheClipsEndOrAfterItsDurationAndLoops()
        {
            var source = Keep(new GameObject("Sound"));
            var factory = new global::AudioFactory.AudioFactory();
            // Create with a GameObject returns only a proxy bound to that object's audio source.
            var proxy = factory.Create(source);
            var ends = 0;
            proxy.PlayEndEvent += () => ends++;
            proxy.FilePath = Wave("one.wav", 1f);
            Assert.Equal(PlayStatus.Ready, proxy.PlayStatus);
            Assert.Equal(1f, proxy.Length);
            proxy.Play();
            // 70 frames outlast the one-second clip, so one end event fires and the proxy resets
            // to Stop at progress 0.
            Frames(70);
            Assert.Equal(1, ends);
            Assert.Equal(PlayStatus.Stop, proxy.PlayStatus);
            Assert.Equal(0f, proxy.Progress);

            // A limit of half a second stops the play there.
            proxy.Duration = 0.5f;
            // With Duration at 0.5, 40 frames are enough for the second end.
            proxy.Play();
            Frames(40);
            Assert.Equal(2, ends);
            Assert.False(proxy.IsPlaying);

            // Looping plays again after each end; a second proxy on the object releases the first.
            proxy.Duration = 0;
            // Duration 0 removes the limit, so each loop is a full second; 130 frames give at
            // least two more ends, four or more in all.
            proxy.IsLoop = true;
            proxy.Play();
            Frames(130);
            Assert.True(ends >= 4);
            Assert.True(proxy.IsPlaying);
            // The second proxy takes over the source, leaving the first with none.
            var second = factory.Create(source);
            Assert.Null(proxy.AudioSource);
            Assert.NotNull(second.AudioSource);
        }

        [Fact]
        public void PlayingFromTheEndStopsAndProgressAndSeeksStayInRange()
        {
            var proxy = new global::AudioFactory.AudioFactory().Create(Keep(new GameObject("Sound")));
            proxy.FilePath = Wave("two.wav", 2f);
            var reported = new List<float>();
            proxy.ProgressChangedEvent += reported.Add;

            // Progress is clamped to 1, and playing from the very end stops at once and puts
            // progress back to 0.
            proxy.Progress = 1.5f;
            Assert.Equal(1f, proxy.Progress);
            proxy.Play();
            Assert.Equal(PlayStatus.Stop, proxy.PlayStatus);
            Assert.Equal(0f, proxy.Progress);

            // A quarter of the 2 s clip is 0.5 s, so Play starts at Time 0.5. Setting Time to 5 is
            // then held just under the 2 s length.
            proxy.Progress = 0.25f;
            proxy.Play();
            Assert.Equal(0.5f, proxy.Time, 3);
            proxy.Time = 5f;
            Assert.True(proxy.Time < 2f && proxy.Time > 1.99f);
            // Setting Progress raises ProgressChangedEvent with the value that was set.
            Assert.Contains(0.25f, reported);
        }

        [Fact]
        public void UnreadableFileShowsTheFailureAndLocksTheProgress()
        {
            var statuses = new List<PlayStatus>();
            var player = NewPlayer(AudioPlayerStyle.Complex, statuses);
            var failures = new List<string>();
            player.Proxy.LoadFailedEvent += failures.Add;
            player.FilePath = Path.Combine(_dir, "missing.wav");

            // A missing file fails at once: status Error, a single LoadFailed report, the failure
            // shown in the title and time, and a locked slider.
            Assert.Equal(PlayStatus.Error, player.Proxy.PlayStatus);
            Assert.Single(failures);
            Assert.Equal("播放失败...", Find<Text>(player, "InfoPanel/Title").text);
            Assert.Equal("--:--", Find<Text>(player, "InfoPanel/TotalTime").text);
            Assert.False(Find<Slider>(player, "InfoPanel/Progress").interactable);

            // Play with no clip asks the loader, which fails the same way.
            player.Play();
            // Three frames let the loader's second attempt run and report its own failure.
            Frames(3);
            Assert.Equal(2, failures.Count);
            Assert.False(player.IsPlaying);

            // A file whose name holds a space is read all the same.
            player.FilePath = Wave("a tone.wav", 1f);
            Assert.Equal("00:01", Find<Text>(player, "InfoPanel/TotalTime").text);
        }

        [Fact]
        public void VolumeSliderAndMuteToggleSetTheSourceAndSpeedGoesThroughTheMixer()
        {
            var player = NewPlayer(AudioPlayerStyle.Complex, new List<PlayStatus>());
            player.FilePath = Wave("vol.wav", 1f);
            var source = player.GetComponent<AudioSource>();

            // Setting the slider's value sets the source volume. Turning the toggle off mutes the
            // source and locks the slider, and turning it on restores the last slider value of
            // 0.4.
            Find<Slider>(player, "VolumePanel/Volume/Progressbar").value = 0.4f;
            Assert.Equal(0.4f, source.volume);
            Find<Toggle>(player, "VolumePanel/Volume/VolumeToggle").isOn = false;
            Assert.Equal(0f, source.volume);
            Assert.False(Find<Slider>(player, "VolumePanel/Volume/Progressbar").interactable);
            Find<Toggle>(player, "VolumePanel/Volume/VolumeToggle").isOn = true;
            Assert.Equal(0.4f, source.volume);

            // Speed is capped at 2: the 4 set here becomes a source pitch of 2 and an exposed
            // mixer parameter of 1 / 2 = 0.5.
            player.Speed = 4f;
            Assert.Equal(2f, player.Speed);
            Assert.Equal(2f, source.pitch);
            float param;
            Assert.True(source.outputAudioMixerGroup.audioMixer.GetFloat("MyExposedParam", out param));
            Assert.Equal(0.5f, param);
            // Pitch shares the source's pitch: it puts the speed back to 1 first.
            player.Pitch = 0.1f;
            Assert.Equal(1f, player.Speed);
            Assert.Equal(0.5f, source.pitch);

            // MinDistance 600 pushes MaxDistance up to 601, keeping it above the minimum; setting
            // MaxDistance to 10, below that minimum, leaves it at 600.
            player.MinDistance = 600f;
            Assert.Equal(601f, player.MaxDistance);
            player.MaxDistance = 10f;
            Assert.Equal(600f, player.MaxDistance);
        }

        [Fact]
        public void LiteStyleTogglesPlayAndStopAndShowsTheElapsedTime()
        {
            var statuses = new List<PlayStatus>();
            var player = NewPlayer(AudioPlayerStyle.Lite, statuses);
            var button = Find<Button>(player, "PlayButton");
            Click(button);
            Assert.Empty(statuses);  // no file: play does nothing

            // 130 s at 100 Hz keeps the file small while its length passes two minutes, so 125 s
            // can show as "02:05".
            player.FilePath = Wave("lite.wav", 130f, 100);
            Click(button);
            Assert.True(player.IsPlaying);
            player.Time = 125f;
            Frames(2);  // the display follows the fixed updates: two frames hold at least one
            Assert.Equal("02:05", Find<Text>(player, "InfoPanel/Time").text);
            // A second click stops rather than pauses, and the time display resets.
            Click(button);
            Assert.Equal(PlayStatus.Stop, player.Proxy.PlayStatus);
            Assert.Equal("00:00", Find<Text>(player, "InfoPanel/Time").text);
        }

        /// <summary>
        /// Collects every message in order, so a duplicate delivery would show up in the list.
        /// </summary>
        private class Log : ILog
        {
            public readonly List<string> Messages = new List<string>();
            public void LogInfo(string msg) => Messages.Add(msg);
        }

        [Fact]
        public void RegisteredLogGetsThePlayersMessagesOnce()
        {
            var log = new Log();
            // Registering the same log twice must still deliver each message once.
            AudioPlayerLogHandler.Register(log);
            AudioPlayerLogHandler.Register(log);
            try
            {
                var proxy = new global::AudioFactory.AudioFactory().Create(Keep(new GameObject("Sound")));
                // An empty path is rejected, with exactly one message sent to the log.
                proxy.FilePath = "";
                Assert.Equal(new[] { "非法路径" }, log.Messages);
            }
            finally
            {
                // Unregistering in finally keeps the static handler from holding this log for
                // later tests, even when an assert fails.
                AudioPlayerLogHandler.UnRegister(log);
            }
        }
    }
}
