/*
 * Drives the audio player control through the simulated frame loop, using silent WAV files written
 * to a temporary folder for each test. Each test builds the control from its registered name and
 * records every play status it raises. It then advances frames so that loading, playback and the
 * end of the clip can happen. A shell runtime is registered as IRuntime so a test can switch
 * between edit and play mode. The asset test points the resource client at a local server process
 * and loads audio from a pack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
using Audio = AudioPlayerControl.AudioPlayerControl;

namespace Tests.AudioPlayerControlTests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another. That matters here because the scene,
    /// the dependency container and the asset database reset in the constructor are shared by the
    /// whole process.
    /// </summary>
    [Collection("Designer")]
    public class AudioPlayerControlTests : IDisposable
    {
        /// <summary>
        /// Registered as IRuntime in the constructor, so setting its Mode changes what the control
        /// does with the next file it is given.
        /// </summary>
        private readonly Tests.ImageControlTests.ShellRuntime _runtime = new Tests.ImageControlTests.ShellRuntime();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "audiocontrol-" + Guid.NewGuid().ToString("N"));

        public AudioPlayerControlTests()
        {
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_dir);
            var parts = new[] { typeof(Audio), typeof(PlayProgressControl.PlayProgressControl), typeof(VolumeControl.VolumeControl), typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            // The container is rebuilt for each test with this instance's runtime, so a Mode
            // change in one test never reaches another.
            DependencyInjection.Build(b => b.RegisterInstance(_runtime).As<IRuntime>());
            global::NAssetsDatabase.Common.NAssetDependencyInjection.Resove<global::NAssetsDatabase.Common.IAssetDatabase>().Reset();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>A 16-bit mono 8 kHz WAV of the given length.</summary>
        internal static string Wave(string folder, string name, float seconds)
        {
            var path = Path.Combine(folder, name);
            // The cast truncates, dropping any fraction of a sample: 2f gives 16000 samples and 1f
            // gives 8000.
            var samples = (int)(seconds * 8000);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size counts everything after its own field, which is 36 header bytes
                // plus the data. For 2 seconds that is 16000 samples, 32000 data bytes and a size
                // of 32036.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // The 16-byte format chunk holds PCM, one channel and 8000 samples a second. It
                // also holds a byte rate of 8000 × 2 = 16000, a block of 2 bytes and 16 bits a
                // sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
            }
            return path;
        }

        private Audio Create(List<PlayStaus> statuses)
        {
            var control = (Audio)Control.Create("AudioPlayerControl");
            // The listener is attached before the first frame runs, so statuses raised while the
            // control starts are recorded too.
            control.OnPlayStausValueChanged.AddListener(statuses.Add);
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void PlaysAFilePausesSeeksAndReachesItsEnd()
        {
            var statuses = new List<PlayStaus>();
            var control = Create(statuses);
            var ends = 0;
            control.PlayEndEvent.AddListener(() => ends++);
            control.FilePath = Wave(_dir, "song.wav", 2f);
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal(2f, control.Length, 2);
            Assert.Equal("00:02", control.TotalTimeControl.text);

            EventSystem.SimulateClick(control.BtnPlayControl.gameObject);
            PlayerLoopRunner.RunFrames(66);
            Assert.True(control.IsPlaying);
            Assert.Equal("00:01", control.CurrTimeControl.text);
            control.Pause();
            Assert.False(control.IsPlaying);
            // Play resumes from the sought position, and 40 more frames are enough to reach the
            // end and raise PlayEndEvent exactly once.
            control.Seek(0.75f);
            Assert.Equal(0.75f, control.Progress, 2);
            control.Play();
            PlayerLoopRunner.RunFrames(40);
            Assert.Equal(1, ends);
            // IndexOf finds the first Playing, so any statuses raised while loading are skipped.
            // The check is that the very next status after starting was Pause.
            Assert.Equal(new[] { PlayStaus.Playing, PlayStaus.Pause }, statuses.GetRange(statuses.IndexOf(PlayStaus.Playing), 2).ToArray());
            Assert.Equal(PlayStaus.Stop, statuses[statuses.Count - 1]);
        }

        [Fact]
        public void AutoPlayWaitsForRunModeAndEditModeTurnsItOff()
        {
            var control = Create(new List<PlayStaus>());
            control.FilePath = Wave(_dir, "song.wav", 2f);
            PlayerLoopRunner.RunFrames(2);
            // In edit mode the auto-play flag is still stored, but a new file given to the control
            // does not start.
            _runtime.Mode = RuntimeMode.Edit;
            control.IsAutoPlay = true;
            Assert.True(control.IsAutoPlay);
            control.FilePath = Wave(_dir, "other.wav", 2f);
            PlayerLoopRunner.RunFrames(3);
            Assert.False(control.IsPlaying);

            _runtime.Mode = RuntimeMode.Play;
            // Once the runtime is in play mode, the same flag starts the next file within three
            // frames. Switching back to edit mode alone leaves the flag set.
            control.FilePath = Wave(_dir, "third.wav", 2f);
            PlayerLoopRunner.RunFrames(3);
            Assert.True(control.IsPlaying);
            _runtime.Mode = RuntimeMode.Edit;
            Assert.True(control.IsAutoPlay);
        }

        [Fact]
        public void VolumeGoesToTheSourceAndTheVolumeBar()
        {
            var control = Create(new List<PlayStaus>());
            control.Volume = 30;
            Assert.Equal(30, control.Volume);
            // Volume is a percentage on the control: 30 becomes 0.3 on the AudioSource and stays
            // 30 on the slider.
            Assert.Equal(0.3f, control.GetComponentInChildren<AudioSource>(true).volume, 2);
            Assert.Equal(30f, control.VolumeControl.UnitySlider.GetComponent<UnityEngine.UI.Slider>().value, 1);
        }

        [Fact]
        public void AnAudioAssetLoadsFromItsPackThenPlaysAndABadOneFails()
        {
            using (var server = new LocalServerProcess())
            {
                // The server serves its data folder, and a pack is a folder under ndr named by its
                // identifier.
                var pack = Path.Combine(server.Data, "ndr", "audio-pack");
                Directory.CreateDirectory(pack);
                Wave(pack, "voice.wav", 1f);
                // Host and CacheFolder are static, so every later asset load in the process uses
                // this server until they are set again.
                NdrResourceClient.Host = server.Url + "ndr/";
                NdrResourceClient.CacheFolder = Path.Combine(server.Data, "client-cache");

                var statuses = new List<PlayStaus>();
                var control = Create(statuses);
                control.Audio = new AssetAudio { PackIdentifier = "audio-pack" };
                control.Play();
                // Play on an asset not yet downloaded reports LoadingResource at once, before any
                // frame runs.
                Assert.Equal(PlayStaus.LoadingResource, statuses[statuses.Count - 1]);
                // Frames run until playback starts, with a ten-second cap so a stalled download
                // fails the assertion instead of hanging.
                var clock = Stopwatch.StartNew();
                while (!control.IsPlaying && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                Assert.True(control.IsPlaying);
                Assert.Equal("voice.wav", Path.GetFileName(control.FilePath));

                // An unknown pack replaces the playing audio. The wait below ends on
                // LoadResourceFailed, and playback is left stopped.
                control.Audio = new AssetAudio { PackIdentifier = "no-such-pack" };
                clock.Restart();
                while (statuses[statuses.Count - 1] != PlayStaus.LoadResourceFailed && clock.Elapsed.TotalSeconds < 10) PlayerLoopRunner.RunFrame();
                Assert.Equal(PlayStaus.LoadResourceFailed, statuses[statuses.Count - 1]);
                Assert.False(control.IsPlaying);
            }
        }
    }
}
