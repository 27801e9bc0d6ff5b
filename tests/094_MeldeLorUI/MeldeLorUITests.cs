/*
 * Tests an audio player, a video player and audio helpers by setting file paths, simulating clicks
 * and drags, and stepping engine frames, then checking texts, buttons, progress and status events.
 * Each test instance gets its own temp folder and a Canvas with a GraphicRaycaster. Every root
 * made through Keep is destroyed in Dispose, along with any FullScreenCanvas left by full-screen
 * mode, before the folder is deleted. Wave, Mp3 and Mp4 write media whose lengths are known
 * exactly, so expected values follow from arithmetic. The frame counts in the asserts fit 60
 * frames per played second: 45 frames into a 1.5 s clip is 0.75 s, which is progress 0.5.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using VideoPlayer = MeldeLor.UI.VideoPlayer;

namespace Tests.MeldeLorUI
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these tests never step the
    /// shared engine frames at the same time.
    /// </summary>
    [Collection("EngineFrames")]
    public class MeldeLorUITests : IDisposable
    {
        private readonly List<GameObject> _roots = new List<GameObject>();
        /// <summary>
        /// xUnit builds a new instance for every test and each instance takes a new GUID, so no two
        /// tests share a folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "094-" + Guid.NewGuid().ToString("N"));
        private readonly GameObject _canvas;

        public MeldeLorUITests()
        {
            Directory.CreateDirectory(_dir);
            EventSystem.EnsureCurrent();
            _canvas = Keep(new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)));
        }

        public void Dispose()
        {
            // Unity's bool conversion is false for destroyed objects. The canvas is added first,
            // so destroying it also destroys the players parented under it, and their later
            // entries are skipped here.
            foreach (var go in _roots) if (go) UnityEngine.Object.DestroyImmediate(go);
            // Full-screen mode moves the player under a canvas found by this name, and that canvas
            // was never passed to Keep.
            var fullScreen = GameObject.Find("FullScreenCanvas");
            if (fullScreen) UnityEngine.Object.DestroyImmediate(fullScreen);
            Directory.Delete(_dir, true);
        }

        private GameObject Keep(GameObject go)
        {
            _roots.Add(go);
            return go;
        }

        private static void Frames(int n) => PlayerLoopRunner.RunFrames(n);

        private static void Click(Component button) => EventSystem.SimulateClick(button.gameObject);

        // ---- inputs made here: a 16-bit mono WAV, silent MPEG-1 layer III frames, an MP4 header ----

        private string Wave(string name, float seconds, int rate = 8000)
        {
            var path = Path.Combine(_dir, name);
            // The sample count is truncated to a whole number: 1.5 s at 8000 Hz gives 12000
            // samples, which is 24000 data bytes.
            var samples = (int) (seconds * rate);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size counts everything after its own 8 bytes. "WAVE", the 24-byte fmt
                // chunk and the 8-byte data header make 36, so 1.5 s gives 36 + 24000 = 24036.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // This is a 16-byte fmt chunk: PCM format 1, one channel, the sample rate, a byte
                // rate of two bytes per sample, block align 2 and 16 bits per sample.
                w.Write(16); w.Write((short) 1); w.Write((short) 1); w.Write(rate); w.Write(rate * 2); w.Write((short) 2); w.Write((short) 16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                // Writes a 440 Hz sine at amplitude 8000, well inside the 16-bit range, in the
                // little-endian order BinaryWriter uses.
                for (var i = 0; i < samples; i++) w.Write((short) (8000 * Math.Sin(2 * Math.PI * 440 * i / rate)));
            }
            return path;
        }

        /// <summary>128 kbit/s, 44.1 kHz mono frames of 417 bytes, 1152 samples each; zero side info decodes as silence.</summary>
        private string Mp3(string name, int frames)
        {
            var path = Path.Combine(_dir, name);
            using (var f = File.Create(path))
                for (var i = 0; i < frames; i++)
                {
                    f.Write(new byte[] { 0xFF, 0xFB, 0x90, 0xC0 }, 0, 4);
                    // Four header bytes and 413 zero bytes make every frame 417 bytes, so 77
                    // frames write a file of 32109 bytes.
                    f.Write(new byte[413], 0, 413);
                }
            return path;
        }

        /// <summary>
        /// Builds an ISO base media box: a 4-byte big-endian size that counts its own 8-byte
        /// header, then the 4-character type, then the parts in order. For example, stts with a
        /// 16-byte body comes out 24 bytes long.
        /// </summary>
        private static byte[] Box(string type, params byte[][] parts)
        {
            var body = new MemoryStream();
            foreach (var p in parts) body.Write(p, 0, p.Length);
            var size = BitConverter.GetBytes(8 + (int) body.Length);
            // BitConverter writes the machine's byte order. On a little-endian machine the
            // reversal gives the big-endian size the box format uses.
            Array.Reverse(size);
            var result = new MemoryStream();
            result.Write(size, 0, 4);
            // Only the first four ASCII bytes are written, and a type shorter than four characters
            // makes this Write throw.
            result.Write(Encoding.ASCII.GetBytes(type), 0, 4);
            body.WriteTo(result);
            return result.ToArray();
        }

        /// <summary>
        /// Writes each int as four big-endian bytes, most significant first: 320 &lt;&lt; 16 is
        /// 0x01400000 and becomes 01 40 00 00.
        /// </summary>
        private static byte[] Be(params int[] values)
        {
            var b = new byte[values.Length * 4];
            for (var i = 0; i < values.Length; i++)
                for (var j = 0; j < 4; j++) b[i * 4 + j] = (byte) (values[i] >> (24 - 8 * j));
            return b;
        }

        /// <summary>An MP4 whose moov holds the movie length (mvhd) and a video track of frames (hdlr "vide", stts).</summary>
        private string Mp4(string name, int milliseconds, int frames)
        {
            var path = Path.Combine(_dir, name);
            // This is mvhd version 0: version and flags, creation and modification times, a
            // timescale of 1000 units per second, then the duration in those units, so 3000 gives
            // 3 s. The 80 zero bytes fill the rest of the header.
            var mvhd = Box("mvhd", Be(0, 0, 0, 1000, milliseconds), new byte[80]);
            // The hdlr box holds version and flags, a zero pre_defined field and handler type
            // "vide", then 12 reserved bytes and an empty name's terminator.
            var hdlr = Box("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[13]);
            // The stts box has one entry: the given number of samples, each 33 timescale units
            // long.
            var stts = Box("stts", Be(0, 1, frames, 33));
            // tkhd ends with width 320 and height 240 as 16.16 fixed-point numbers; the track's
            // media nests as mdia, minf, stbl and then stts.
            var trak = Box("trak", Box("tkhd", new byte[80], Be(320 << 16, 240 << 16)), Box("mdia", hdlr, Box("minf", Box("stbl", stts))));
            // ftyp with major brand "isom" and minor version 1 comes first, then moov. No mdat is
            // written, so the file carries layout and timing but no samples.
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), Be(1)).Concat(Box("moov", mvhd, trak)).ToArray());
            return path;
        }

        /// <summary>
        /// Builds the player from its creator with the local skin suite and parents it without
        /// keeping world position, so its layout is relative to the test canvas. The listener is
        /// added after Init, so the list holds only status changes from then on.
        /// </summary>
        private AudioPlayer NewAudioPlayer(List<PlayStaus> statuses)
        {
            var go = Keep(new AudioPlayerCreator().CreateWithSkins(new AudioPlayerLocalSkinSuite()));
            go.transform.SetParent(_canvas.transform, false);
            var player = go.GetComponent<AudioPlayer>();
            player.Init();
            player.OnPlayStausValueChanged.AddListener(statuses.Add);
            return player;
        }

        /// <summary>
        /// AudioSource.time is in seconds, so the tests compare it with progress times the clip
        /// length.
        /// </summary>
        private static AudioSource Source(AudioPlayer player) => player.GetComponent<AudioSource>();

        // ---- job 1: play audio ----

        [Fact]
        public void AudioPlayerLoadsAWavePlaysItWithProgressAndReportsTheEnd()
        {
            // Follows one 1.5 s wave from loading through playing to its natural end.
            var statuses = new List<PlayStaus>();
            var player = NewAudioPlayer(statuses);
            var ends = 0;
            player.PlayEndEvent.AddListener(() => ends++);

            // Two frames are enough for the load to finish. The title drops the extension, and the
            // total time shows whole seconds, so 1.5 s reads 00:01.
            player.FilePath = Wave("song.wav", 1.5f);
            Frames(2);
            Assert.Equal(1.5f, player.Length, 3);
            Assert.Equal("song", player.Title.text);
            Assert.Equal("00:01", player.TotalTime.text);
            Assert.Equal("Stop DownLoading Ready", string.Join(" ", statuses));

            Click(player.BtnPlay);
            // 45 frames are 0.75 s of a 1.5 s clip, which is progress 0.5, and the progress bar's
            // slider mirrors that value.
            Frames(45);
            Assert.True(player.IsPlaying);
            Assert.Equal(0.5f, player.Progress, 1);
            Assert.Equal(player.Progress, player.PlayProgress.Slider.normalizedValue, 3);
            Assert.True(player.BtnPause.gameObject.activeSelf);
            Assert.False(player.BtnPlay.gameObject.activeSelf);

            // 105 frames in all pass the end at frame 90, so the end event fires exactly once, and
            // the player rewinds to 0 and shows Play again.
            Frames(60);
            Assert.Equal(1, ends);
            Assert.False(player.IsPlaying);
            Assert.Equal(PlayStaus.Stop, statuses[statuses.Count - 1]);
            Assert.Equal(0f, player.Progress);
            Assert.Equal("00:00", player.CurrTime.text);
            Assert.True(player.BtnPlay.gameObject.activeSelf);
        }

        // ---- the rules play rests on: progress and end ----

        [Fact]
        public void PauseKeepsThePositionPlayGoesOnFromItAndStopRewinds()
        {
            var player = NewAudioPlayer(new List<PlayStaus>());
            player.FilePath = Wave("a.wav", 2f);
            Frames(2);
            player.Play();
            // 31 frames are about 0.517 s of 2 s, a progress of about 0.258, which is inside the
            // asserted range.
            Frames(31);
            Click(player.BtnPause);
            var paused = player.Progress;
            Assert.InRange(paused, 0.24f, 0.27f);
            Frames(30);
            Assert.Equal(paused, player.Progress);
            // Paused progress does not move in 30 frames, and the source is held at progress times
            // 2 s.
            Assert.Equal(paused * 2f, Source(player).time, 3);

            player.Play();
            // 12 more frames are 0.2 s, which adds 0.1 to the progress of a 2 s clip.
            Frames(12);
            Assert.Equal(paused + 0.1f, player.Progress, 2);

            // Stop resets both progress and source time to 0 within the call, without a frame.
            player.Stop();
            Assert.Equal(0f, player.Progress);
            Assert.Equal(0f, Source(player).time);
            Assert.False(player.IsPlaying);
        }

        [Fact]
        public void ALoopingPlayerReportsTheEndOnceAndPlaysAgainFromTheStart()
        {
            var statuses = new List<PlayStaus>();
            var player = NewAudioPlayer(statuses);
            var ends = 0;
            player.PlayEndEvent.AddListener(() => ends++);
            player.IsLoop = true;
            player.FilePath = Wave("loop.wav", 0.5f);
            Frames(2);
            player.Play();
            // 33 frames are 0.55 s of a 0.5 s clip. That passes the end once, so there is one end
            // event, and the replay is at most 0.05 s in.
            Frames(33);

            Assert.Equal(1, ends);
            Assert.True(player.IsPlaying);
            Assert.InRange(Source(player).time, 0f, 0.1f);
            // stop, then the replay
            Assert.Equal(PlayStaus.Stop, statuses[statuses.Count - 2]);
            Assert.Equal(PlayStaus.Playing, statuses[statuses.Count - 1]);
        }

        [Fact]
        public void PlayWithTheProgressAtTheEndRewindsInsteadOfPlaying()
        {
            var statuses = new List<PlayStaus>();
            var player = NewAudioPlayer(statuses);
            player.FilePath = Wave("end.wav", 1f);
            Frames(2);
            // Seek takes a normalised position, so 1 is the end. Play from there rewinds to 0, and
            // the status list never receives Playing.
            player.Seek(1f);
            player.Play();
            Frames(2);

            Assert.False(player.IsPlaying);
            Assert.Equal(0f, player.Progress);
            Assert.DoesNotContain(PlayStaus.Playing, statuses);
        }

        [Fact]
        public void DraggingTheProgressBarSeeksWhenTheDragEnds()
        {
            var player = NewAudioPlayer(new List<PlayStaus>());
            player.FilePath = Wave("drag.wav", 4f);
            Frames(2);
            player.Play();
            Frames(6);
            var slider = player.PlayProgress.Slider;

            // The slider is dragged 40 px in 4 steps, and the drop lands between 0.6 and 1 of the
            // 4 s clip.
            EventSystem.SimulateDrag(slider.gameObject, new Vector2(40, 0), 4);
            var dropped = slider.normalizedValue;
            Assert.InRange(dropped, 0.6f, 1f);
            // Right after the drop the source sits at the dropped fraction times 4 s, and progress
            // agrees. One frame later playback continues from there, moving less than 0.01 (0.04
            // s).
            Assert.Equal(dropped * 4f, Source(player).time, 2);
            Assert.Equal(dropped, player.Progress, 3);
            Frames(1);
            Assert.True(player.IsPlaying);
            Assert.InRange(player.Progress, dropped, dropped + 0.01f);
        }

        [Fact]
        public void AMissingOrUnsupportedFileIsRefusedWithAnError()
        {
            var statuses = new List<PlayStaus>();
            var player = NewAudioPlayer(statuses);
            var errors = new List<string>();
            player.GetPlayerProxy().OnLoadFailed.AddListener(errors.Add);
            var text = Path.Combine(_dir, "notes.txt");
            File.WriteAllText(text, "not audio");

            // Both paths are set before any frame: a missing .mp3, then an existing .txt. Each
            // yields Stop then Error and one load-failed message, and the first message names the
            // accepted formats.
            player.FilePath = Path.Combine(_dir, "missing.mp3");
            player.FilePath = text;
            Frames(2);

            Assert.Equal(2, errors.Count);
            Assert.Contains("mp3,ogg及wav", errors[0]);
            Assert.Equal("Stop Error Stop Error", string.Join(" ", statuses));
            // After a failure the title shows the expected failure text, and LoadInfoIsSucceed
            // stays false.
            Assert.Equal("播放失败...", player.Title.text);
            Assert.False(player.LoadInfoIsSucceed);
        }

        // ---- job 2: the audio player's look ----

        [Fact]
        public void StylesShowOneLayoutSkinnedFromTheAudioPlayerSet()
        {
            // Straight after creation the panel and buttons already carry sprites from the audio
            // player skin set, checked here by sprite name.
            var player = NewAudioPlayer(new List<PlayStaus>());
            Assert.Equal("音频播放器_面板_播放面板", player.Left.sprite.name);
            Assert.Equal("音频播放器_面板_播放_纯色", player.BtnPlay.GetComponent<Image>().sprite.name);
            Assert.Equal("音频播放器_面板_音乐", player.LitePlay.GetComponent<Image>().sprite.name);
            Assert.Equal("图标_音量调节_纯色_normal", player.SimpleVolumeBtn.GetComponent<Image>().sprite.name);

            player.FilePath = Wave("lite.wav", 2f);
            Frames(2);
            // Setting the style shows only its own panel object: Lite is on while Normal and
            // Simple are off.
            player.AudioPlayerStyle = AudioPlayerStyleMode.Lite;
            Assert.True(player.Lite.activeSelf);
            Assert.False(player.Normal.activeSelf);
            Assert.False(player.Simple.activeSelf);
            Click(player.LitePlay);
            Frames(10);
            Assert.True(player.IsPlaying);
            // While playing in Lite style the play icon is turned away from its identity rotation.
            Assert.NotEqual(Quaternion.identity, player.LitePlay.transform.localRotation);
            // the lite button stops (back to 0) rather than pauses
            Click(player.LitePlay);
            Assert.False(player.IsPlaying);
            Assert.Equal(0f, player.Progress);

            // In Simple style a click on the volume button starts playback, as the last assert
            // shows.
            player.AudioPlayerStyle = AudioPlayerStyleMode.Simple;
            Assert.True(player.Simple.activeSelf);
            Assert.False(player.Lite.activeSelf);
            Click(player.SimpleVolumeBtn);
            Assert.True(player.IsPlaying);
        }

        // ---- job 3: play a video ----

        private VideoPlayer NewVideoPlayer(List<PlayStaus> statuses)
        {
            // Unlike the audio player, no Init call is made, and statuses come from the
            // PlayerProxy's event.
            var go = Keep(new VideoPlayerCreator().Create());
            go.transform.SetParent(_canvas.transform, false);
            var player = go.GetComponent<VideoPlayer>();
            player.PlayerProxy.OnPlayStausValueChanged.AddListener(statuses.Add);
            return player;
        }

        [Fact]
        public void VideoPlayerLoadsAnMp4PlaysSeeksAndRefusesOtherFormats()
        {
            var statuses = new List<PlayStaus>();
            var player = NewVideoPlayer(statuses);
            var seeks = 0;
            player.PlayerProxy.OnSeekCompletedEvent.AddListener(() => seeks++);

            // Loads a 3 s, 90-frame MP4. After two frames the title keeps the extension and the
            // total time reads 00:03, but the status is still Loading.
            player.FilePath = Mp4("clip.mp4", 3000, 90);
            Frames(2);
            Assert.Equal("clip.mp4", player.Title.text);
            Assert.Equal("00:03", player.TotalTime.text);
            Assert.Equal(PlayStaus.Loading, player.PlayStaus);
            // The player is Ready only after 64 frames in all, with Play enabled and a texture on
            // the target.
            Frames(62);
            Assert.Equal(PlayStaus.Ready, player.PlayStaus);
            Assert.True(player.BtnPlay.interactable);
            Assert.NotNull(player.Target.texture);

            Click(player.BtnPlay);
            // 66 frames are 1.1 s of 3 s, a progress of about 0.367, and the current time shows
            // 00:01.
            Frames(66);
            Assert.True(player.IsPlaying);
            Assert.InRange(player.PlayerProxy.Progress, 0.35f, 0.38f);
            Assert.Equal("00:01", player.CurrTime.text);
            // the bar follows the video (it may be a frame behind)
            Assert.InRange(player.PlayProgress.Slider.normalizedValue, player.PlayerProxy.Progress - 0.01f, player.PlayerProxy.Progress);
            Assert.False(player.BtnPlay.gameObject.activeSelf);

            // One click on BtnNext moves the position forward and, after a frame, raises the
            // seek-completed event once.
            Click(player.BtnNext);
            Frames(1);
            Assert.Equal(1, seeks);
            Assert.InRange(player.PlayerProxy.Progress, 0.47f, 0.49f);
            Click(player.BtnPause);
            Assert.False(player.IsPlaying);
            Assert.Equal(PlayStaus.Pause, player.PlayStaus);

            // An .mkv is refused at once, without a frame: the status is Error, the media
            // controller is in NOT_READY, the title is replaced by dots and Play is disabled.
            player.FilePath = Path.Combine(_dir, "clip.mkv");
            Assert.Equal(PlayStaus.Error, player.PlayStaus);
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.NOT_READY, player.GetComponent<MediaPlayerCtrl>().GetCurrentState());
            Assert.Equal(".....", player.Title.text);
            Assert.False(player.BtnPlay.interactable);
        }

        // ---- job 4: full screen ----

        [Fact]
        public void FullScreenMovesThePlayerToItsCanvasHidesTheBarsAfterAWhileAndPutsItBack()
        {
            // Each handler records the parent name at the moment it runs, so the list shows where
            // the player sits on entry and on exit.
            var player = NewVideoPlayer(new List<PlayStaus>());
            var events = new List<string>();
            player.OnWillFullscreen += () => events.Add("will");
            player.OnAlreadyEnterFullScreen += () => events.Add("entered " + player.transform.parent.name);
            player.OnExitedFullscreen += () => events.Add("exited " + player.transform.parent.name);
            var rect = (RectTransform) player.transform;
            // A non-default position that must come back once full screen is left.
            rect.anchoredPosition = new Vector2(15, -20);
            player.FilePath = Mp4("full.mp4", 5000, 150);
            Frames(64);

            // Entering full screen completes within the click: both events fire, the player is
            // reparented, and its anchors stretch from 0,0 to 1,1 to fill that canvas.
            Click(player.BtnFullScreen);
            Assert.Equal(new[] { "will", "entered FullScreenCanvas" }, events);
            Assert.True(player.IsFullScreen);
            Assert.Equal(Vector2.zero, rect.anchorMin);
            Assert.Equal(Vector2.one, rect.anchorMax);
            Assert.True(player.BtnExitFullScreen.gameObject.activeSelf);
            Assert.False(player.BtnFullScreen.gameObject.activeSelf);
            // After 185 idle frames the top and bottom bars are hidden.
            Frames(185);
            Assert.False(player.TopArea.gameObject.activeSelf);
            Assert.False(player.BottomArea.gameObject.activeSelf);

            // Exiting restores the original parent and anchored position and shows the bars again.
            // The full-screen canvas is left absent or inactive.
            player.ExitFullScreen();
            Assert.Equal("exited Canvas", events[2]);
            Assert.False(player.IsFullScreen);
            Assert.Same(_canvas.transform, player.transform.parent);
            Assert.Equal(new Vector2(15, -20), rect.anchoredPosition);
            Assert.True(player.TopArea.gameObject.activeSelf);
            Assert.True(player.BottomArea.gameObject.activeSelf);
            Assert.False(GameObject.Find("FullScreenCanvas") != null && GameObject.Find("FullScreenCanvas").activeSelf);
        }

        // ---- job 5: audio utilities ----

        [Fact]
        public void Mp3LengthIsReadFromItsFramesAndTheWaveMadeFromItHasTheSameLength()
        {
            // 77 frames of 1152 samples at 44100 Hz are 88704 samples, about 2.0114 s.
            var mp3 = Mp3("tone.mp3", 77);
            string error = null;
            var length = -1f;
            // The length callback has already run by the next line, with no frame stepped.
            NAudioPlayer.GetMp3Length(mp3, (e, l) => { error = e; length = l; });
            Assert.Equal("", error);
            Assert.Equal(77 * 1152 / 44100f, length, 3);

            var wav = Path.ChangeExtension(mp3, ".wav");
            // Converts the MP3 to a wave file beside it. AudioClipLoader reports that wave's
            // length only after frames run, and it matches the MP3's length.
            NAudioPlayer.CreateWaveFromMp3(wav, mp3);
            var waveLength = -1f;
            AudioClipLoader.Instance.GetAudioLength(wav, (e, l) => waveLength = l);
            Frames(2);
            Assert.Equal(length, waveLength, 3);
            var missing = new List<string>();
            // A missing wave produces exactly one callback, carrying a non-empty error.
            AudioClipLoader.Instance.GetAudioLength(Path.Combine(_dir, "none.wav"), (e, l) => missing.Add(e));
            Frames(2);
            Assert.NotEmpty(Assert.Single(missing));

            // A missing MP3 reports a non-empty error and a length of 0.
            NAudioPlayer.GetMp3Length(Path.Combine(_dir, "none.mp3"), (e, l) => { error = e; length = l; });
            Assert.NotEmpty(error);
            Assert.Equal(0f, length);
        }
    }
}
