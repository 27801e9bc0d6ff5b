/*
 * Tests VoiceRecordControl on the simulated microphone and event system: recording fed sound,
 * saving it as a WAV file, the length limit, playback and delete, and which parts each style
 * shows. Create makes the control and runs one frame. Record clicks the record toggle, feeds one
 * second of sound and runs frames, each of which is expected to take in 735 samples. Dispose stops
 * the default microphone and removes the output folder.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Recorder = VoiceRecordControl.VoiceRecordControl;

namespace Tests.VoiceRecordControlTests
{
    [Collection("Designer")]
    public class VoiceRecordControlTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "voicerecord-" + Guid.NewGuid().ToString("N"));

        public VoiceRecordControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(Recorder), typeof(PlayProgressControl.PlayProgressControl), typeof(UnityToggle.UnityToggle), typeof(UnityButton.UnityButton), typeof(UnityImage.UnityImage), typeof(UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        public void Dispose()
        {
            // Null names the default microphone device, the one Record feeds.
            Microphone.End(null);
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        private static Recorder Create()
        {
            var control = (Recorder)Control.Create("VoiceRecordControl");
            PlayerLoopRunner.RunFrame();
            return control;
        }

        private static void Click(Component part) => EventSystem.SimulateClick(part.gameObject);

        private static string Text(Component part) => part.GetComponent<Text>().text;

        /// <summary>Starts a recording and feeds the microphone a second of a 0.5 square wave.</summary>
        private static void Record(Recorder control, int frames)
        {
            Click(control.RecordToggle);
            // 44100 samples of a square wave that switches between 0.5 and -0.5 every 50 samples.
            Microphone.SimulateInput(null, Enumerable.Range(0, 44100).Select(i => i % 100 < 50 ? 0.5f : -0.5f).ToArray());
            PlayerLoopRunner.RunFrames(frames);
        }

        [Fact]
        public void RecordsFedSoundAndSavesItAsAWave()
        {
            var control = Create();
            control.SaveAsPath = _dir;
            control.FileName = "take";
            Record(control, 60);
            // 60 frames at 735 samples make 44100 samples, one second, shown as "00:01".
            Assert.Equal("00:01", Text(control.BottomTimeText));
            Click(control.RecordToggle);
            Click(control.SaveButton);

            var file = Path.Combine(_dir, "take.wav");
            using (var r = new BinaryReader(File.OpenRead(file)))
            {
                // In a canonical WAV header the 22 skipped bytes reach the channel count. The
                // reads then give 1 channel and a 44100 sample rate, skip the byte rate and block
                // align to reach 16 bits per sample, and skip the "data" tag to reach its byte
                // length.
                r.ReadBytes(22);
                Assert.Equal(1, r.ReadInt16());
                Assert.Equal(44100, r.ReadInt32());
                r.ReadBytes(6);
                Assert.Equal(16, r.ReadInt16());
                r.ReadBytes(4);
                // Sixteen-bit mono takes two bytes per sample, so the data length divided by 2 is
                // the sample count.
                var samples = r.ReadInt32() / 2;
                // The 60 frames and the stop click's two (press, release) at 735 samples a frame.
                Assert.InRange(samples, 45570 - 800, 45570 + 800);
                var data = Enumerable.Range(0, samples).Select(i => r.ReadInt16()).ToArray();
                // 0.5 times 32767 is 16383.5, stored as 16383, and -0.5 is stored as -16383.
                Assert.Equal(16383, data.Max());
                Assert.Equal(-16383, data.Min());
            }
            Assert.Contains(file, Text(control.BottomTipsText));
        }

        [Fact]
        public void WithoutASaveAsPathTheDefaultPathTakesTheFile()
        {
            var control = Create();
            // No SaveAsPath or FileName is set, so once Confirm and then Save are clicked the file
            // is expected under DefaultPath with the name Clip.wav.
            control.DefaultPath = _dir;
            Record(control, 10);
            Click(control.ConfirmButton);
            Click(control.SaveButton);
            Assert.True(File.Exists(Path.Combine(_dir, "Clip.wav")));
        }

        [Fact]
        public void ARecordingStopsAtItsMaximumLength()
        {
            var control = Create();
            var recorder = control.GetComponent<VoiceRecorder>();
            // 90 frames feed more than one second, so with MaxLength 1 the recording must stop by
            // itself at a length of 1, to two decimal places.
            recorder.MaxLength = 1;
            Record(control, 90);
            Assert.False(recorder.IsRecording);
            Assert.Equal(1f, recorder.RecordLength, 2);
        }

        [Fact]
        public void PlayBackEndsWithTheRecordingAndDeleteDropsIt()
        {
            var control = Create();
            // 30 frames record about half a second, and the 35 frames of playback outlast it, so
            // the play toggle must switch itself off when the sound ends.
            Record(control, 30);
            Click(control.RecordToggle);
            var play = control.PlayToggle.GetComponent<Toggle>();
            play.isOn = true;
            Assert.True(control.GetComponent<AudioSource>().isPlaying);
            PlayerLoopRunner.RunFrames(35);
            Assert.False(play.isOn);
            Assert.False(control.GetComponent<AudioSource>().isPlaying);

            Click(control.DeleteButton);
            Assert.Equal(0f, control.GetComponent<VoiceRecorder>().RecordLength);
            // After delete there is nothing to play, so turning play on is refused and the toggle
            // falls back to off.
            play.isOn = true;
            Assert.False(play.isOn);
            PlayerLoopRunner.RunFrame();
            Assert.Equal("00:00", Text(control.BottomTimeText));
        }

        [Fact]
        public void StyleShowsItsPartsAndMarksTheOthersInternal()
        {
            var control = Create();
            // Each style switches parts on or off and sets which parts are internal controls; the
            // checks after each assignment cover both.
            control.Style = RecordStyle.PURE_VOICE;
            Assert.Equal(new[] { true, false }, new[] { control.transform.Find("Bottom/PureModeMic").gameObject.activeSelf, control.transform.Find("VisualView").gameObject.activeSelf });
            Assert.Equal(new[] { false, false, true }, new[] { control.MicSlider.IsInternalControl, control.BottomPureTimeText.IsInternalControl, control.BottomTipsText.IsInternalControl });

            control.Style = RecordStyle.BASE;
            Assert.Equal(new[] { false, true }, new[] { control.transform.Find("Bottom/PureModeMic").gameObject.activeSelf, control.transform.Find("VisualView").gameObject.activeSelf });
            Assert.Equal(new[] { true, true, false }, new[] { control.SaveButton.IsInternalControl, control.DeleteButton.IsInternalControl, control.BottomTimeText.IsInternalControl });

            control.Style = RecordStyle.WITHOUT_RULER;
            Assert.Equal(new[] { false, false }, new[] { control.transform.Find("VisualView").gameObject.activeSelf, control.SaveButton.IsInternalControl });
        }
    }
}
