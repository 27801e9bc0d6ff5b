/*
 * Tests the text-to-speech manager and the NAudio file player. The constructor clears the scene
 * and points the TTS URL at the local server's route through the shared setup fixture. Clip
 * requests audio for a text and pumps frames until either the clip or the error callback fires.
 * The player test builds a WAV file in memory, plays it twice with a Stop in between, and reads
 * back a log whose path it passes in an environment variable. Afterwards it restores the
 * synchronization context and the variable and deletes both files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Tests.VoiceComponentTests;
using Text2Audio;
using UnityEngine;
using Xunit;

namespace Tests.Text2AudioTests
{
    [Collection("NativeStandIns")]
    public class Text2AudioTests : IClassFixture<SpeechSetup>
    {
        private readonly SpeechSetup _setup;

        public Text2AudioTests(SpeechSetup setup)
        {
            _setup = setup;
            PlayerLoopRunner.ClearScene();
            _setup.SetTtsUrl(_setup.Server.Url + "tts/text2audio");
        }

        private static AudioClip Clip(string text, out string error)
        {
            AudioClip clip = null;
            string failed = null;
            // The second argument is always 0 here; either callback ends the wait, and the error
            // text is handed out through the out parameter.
            TTSManager.Instance.GetBaiduTTSAudioClip(text, 0, c => clip = c, e => failed = e);
            Assert.True(ObservableWait.Frames(() => clip != null || failed != null));
            error = failed;
            return clip;
        }

        /// <summary>The TTS service's WAV becomes a clip whose length follows the text's; no text is an error.</summary>
        [Fact]
        public void TextBecomesAClipAsLongAsTheText()
        {
            string error;
            // Clip length grows with the text: one character gives 0.2 s, and the ten characters
            // of "read aloud" give 2.0 s.
            Assert.Equal(0.2f, Clip("a", out error).length, 3);
            Assert.Equal(2.0f, Clip("read aloud", out error).length, 3);
            // Non-Latin text also comes back at 16000 Hz.
            Assert.Equal(16000, Clip("你好", out error).frequency);
            // Whitespace-only text yields no clip and an error containing the 400 status.
            Assert.Null(Clip(" ", out error));
            Assert.Contains("400", error);
        }

        /// <summary>
        /// A file played through NAudio's WaveOut reaches the audio output (the stand-in's report); Stop rewinds, so
        /// the next Play plays it whole again; a file that cannot be read is swallowed.
        /// </summary>
        [Fact]
        public void PlayerPlaysAFileOnTheOutputAndStopRewinds()
        {
            string log = Path.GetTempFileName();
            string wav = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            Environment.SetEnvironmentVariable("WINMM_STANDIN_LOG", log);
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null); // WaveOut takes function callbacks without one
            try
            {
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                // Writes a 44-byte RIFF header: the chunk size is 36 plus the data bytes, and the
                // fmt chunk is 16 bytes of PCM format 1, mono, 16000 Hz, 32000 bytes per second
                // (16000 * 2), block align 2 and 16 bits.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 8000 * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(8000 * 2);
                // 8000 samples at 16000 Hz last 0.5 s, and an amplitude of 16384 is half of full
                // scale, matching the logged peak of 0.500.
                for (int i = 0; i < 8000; i++) w.Write((short)(16384 * Math.Sin(i * 0.1)));
                File.WriteAllBytes(wav, ms.ToArray());

                var player = new NAudioPlayer();
                // Opening a missing file must not throw; opening the valid file next takes its
                // place.
                player.OpenFile(Path.Combine(Path.GetTempPath(), "missing.wav"));
                player.OpenFile(wav);
                player.Play();
                // 900 ms covers the whole 0.5 s clip before Stop is called.
                Thread.Sleep(900);
                player.Stop();
                player.Play();
                Thread.Sleep(900);
                player.Dispose();

                string[] lines = File.ReadAllLines(log);
                // The first log line shows the output was opened as 32-bit float, not as the
                // file's 16-bit PCM.
                Assert.Equal("open: 16000 Hz, 1 channel(s), 32 bit float", lines[0]);
                var played = lines.Where(l => l.StartsWith("played")).ToArray();
                // Two full plays show that Stop rewound to the start.
                Assert.Equal(2, played.Length);
                Assert.All(played, l => Assert.Equal("played 8000 frames (0.500 s), peak 0.500", l));
                // Dispose closes the output as the last step.
                Assert.Equal("close", lines.Last());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                Environment.SetEnvironmentVariable("WINMM_STANDIN_LOG", null);
                File.Delete(log);
                File.Delete(wav);
            }
        }
    }
}
