/*
 * Tests the media module's video and audio items inside the player loop. Each test builds a
 * camera, a Slide canvas and a Page under it, writes its own media files into a fresh temp folder,
 * and creates items on Page through the one shared MediaModule.Instance. It then runs frames,
 * clicks controls and checks the panels the module places under UIFollow. Because that instance
 * outlives every test, Dispose releases each recorded item, unloads the module, removes the
 * objects it leaves behind and the log-folder setting, and deletes the folder. The inputs are a
 * generated tone WAV and an MP4 made only of headers, from which the tests expect the module to
 * read a length and a size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriviZo;
using PriviZo.MediaComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.PriviZoMedia
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, and these tests need that because
    /// all of them share MediaModule.Instance and the objects of the one player loop.
    /// </summary>
    [Collection("EngineFrames")]
    public class MediaModuleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder; Dispose
        /// deletes the folder with everything in it.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "001-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// _roots holds the objects the constructor made, which Dispose destroys; _items holds
        /// every media item created, whose services Dispose destroys before it unloads the module.
        /// </summary>
        private readonly List<GameObject> _roots = new List<GameObject>();
        private readonly List<GameObject> _items = new List<GameObject>();
        private readonly GameObject _page;
        private static MediaModule Module => MediaModule.Instance;

        public MediaModuleTests()
        {
            Directory.CreateDirectory(_dir);
            EventSystem.EnsureCurrent();
            Keep(new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" });
            var slide = Keep(new GameObject("Slide", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)));
            // Page, a RectTransform child of the Slide canvas, is the parent of every item, and
            // the audio test clicks it to move the pointer off an item.
            _page = new GameObject("Page", typeof(RectTransform));
            _page.transform.SetParent(slide.transform, false);
            Module.Initialize(Application.streamingAssetsPath + "/PriviZo/3dppt_media.ab");
        }

        public void Dispose()
        {
            foreach (var go in _items)
            {
                // Each item is asked for both kinds because _items mixes video and audio; the
                // null-conditional calls skip an item for which the module returns no service of
                // that kind.
                Module.GetVideo(go)?.Destroy();
                Module.GetAudio(go)?.Destroy();
            }
            Module.UnLoad();
            foreach (var go in _roots) if (go) UnityEngine.Object.DestroyImmediate(go);
            // UnLoad destroys the media camera component; its object stays.
            foreach (var name in new[] { "AudioPlayers", "VideoPlayerList", "CamMedia" })
                while (GameObject.Find(name)) UnityEngine.Object.DestroyImmediate(GameObject.Find(name));
            Frames(1);
            // Clears any log folder a test set, before the folder under _dir is deleted.
            Module.SetMediaModuleLogDirPath(null);
            Directory.Delete(_dir, true);
        }

        private GameObject Keep(GameObject go)
        {
            _roots.Add(go);
            return go;
        }

        private static void Frames(int n) => PlayerLoopRunner.RunFrames(n);

        // ---- inputs made here: a 16-bit mono WAV, an MP4 header with a video track ----

        private string Wave(string name, float seconds, int rate = 8000)
        {
            var path = Path.Combine(_dir, name);
            // The sample count is seconds times rate, e.g. 3 s at 8000 Hz gives 24000 samples of 2
            // bytes each.
            var samples = (int) (seconds * rate);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size counts everything after its own 8 bytes: the WAVE tag (4), the fmt
                // chunk (8 + 16) and the data header (8), which make 36, plus the sample bytes.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // The fmt chunk is 16 bytes: PCM, one channel, the sample rate, bytes per second
                // (rate × 2), block align 2 and 16 bits per sample.
                w.Write(16); w.Write((short) 1); w.Write((short) 1); w.Write(rate); w.Write(rate * 2); w.Write((short) 2); w.Write((short) 16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                // The samples are a 440 Hz sine of amplitude 8000, well inside the 16-bit range.
                for (var i = 0; i < samples; i++) w.Write((short) (8000 * Math.Sin(2 * Math.PI * 440 * i / rate)));
            }
            return path;
        }

        /// <summary>
        /// Builds one MP4 box: a 4-byte big-endian size that includes its own 8-byte header, then
        /// the 4-letter type, then the parts joined; Reverse turns BitConverter's little-endian
        /// bytes on common hardware into big-endian order.
        /// </summary>
        private static byte[] Box(string type, params byte[][] parts)
        {
            var body = parts.SelectMany(p => p).ToArray();
            var size = BitConverter.GetBytes(8 + body.Length);
            Array.Reverse(size);
            return size.Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }

        private static byte[] Be(params int[] values)
        {
            // Each int becomes four bytes, high byte first, e.g. 1000 gives 00 00 03 E8.
            return values.SelectMany(v => new[] { (byte) (v >> 24), (byte) (v >> 16), (byte) (v >> 8), (byte) v }).ToArray();
        }

        private string Mp4(string name, int milliseconds, int width = 320, int height = 240)
        {
            var path = Path.Combine(_dir, name);
            // mvhd holds version and flags, two zero times, a timescale of 1000 and the duration,
            // so milliseconds is used directly as the length; the 80 zero bytes fill the rest of
            // the box.
            var mvhd = Box("mvhd", Be(0, 0, 0, 1000, milliseconds), new byte[80]);
            var hdlr = Box("hdlr", Be(0, 0), Encoding.ASCII.GetBytes("vide"), new byte[13]);
            // One stts entry of milliseconds / 40 samples, each 40 units long, e.g. 4000 ms gives
            // 100 samples and 1000 ms gives 25.
            var stts = Box("stts", Be(0, 1, milliseconds / 40, 40));
            // tkhd ends with the width and the height, each shifted left 16 bits, and hdlr's
            // "vide" marks the one track as video; the first test expects 320×240 to come back
            // from these.
            var trak = Box("trak", Box("tkhd", new byte[80], Be(width << 16, height << 16)), Box("mdia", hdlr, Box("minf", Box("stbl", stts))));
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom"), Be(1)).Concat(Box("moov", mvhd, trak)).ToArray());
            return path;
        }

        private GameObject Video(string file, Action<ItemDataVideo> set = null)
        {
            // set can change the item data before the module sees it, and every created item goes
            // into _items so that Dispose can release it.
            var data = new ItemDataVideo { VideoPath = file };
            set?.Invoke(data);
            var go = Module.CreateVideo(data, _page, null, "Video");
            _items.Add(go);
            Frames(3);
            return go;
        }

        private GameObject Audio(string file)
        {
            var go = Module.CreateAudio(new ItemDataAudio { AudioFile = file, FileTitle = "tone" }, _page, null, "Audio");
            _items.Add(go);
            Frames(3);
            return go;
        }

        /// <summary>
        /// Control panels are prefab copies under UIFollow, found by the "(Clone)" suffix Unity
        /// gives instantiated objects; Find returns null once a panel is gone, which the volume
        /// test relies on.
        /// </summary>
        private static Transform Panel(string name) => GameObject.Find("UIFollow").transform.Find(name + "(Clone)");

        private static T At<T>(string panel, string path) where T : Component => Panel(panel).Find(path).GetComponent<T>();

        private static void Click(string panel, string path) => EventSystem.SimulateClick(Panel(panel).Find(path).gameObject);

        [Fact]
        public void VideoIsAddedToThePageWithItsPlayerAndControlPanel()
        {
            // created counts calls of the callback passed to CreateVideo, which must fire exactly
            // once within the three frames.
            var created = 0;
            var go = Module.CreateVideo(new ItemDataVideo { VideoPath = Mp4("clip.mp4", 4000) }, _page, () => created++, "Video");
            _items.Add(go);
            Frames(3);

            Assert.Equal(1, created);
            Assert.Same(_page.transform, go.transform.parent);
            Assert.Same(go, Module.GetVideo(go).Root);
            // The item takes the video's own size (it had none), and the panel shows its length.
            Assert.Equal(new Vector2(320, 240), ((RectTransform) go.transform).sizeDelta);
            Assert.Equal(new Vector2(320, 240), Module.GetVideo(go).VideoPlayer.GetVideoSize());
            // 4000 ms shows as minutes and seconds, 00:04.
            Assert.Equal("00:04", At<Text>("MediaPlayerCtrlPanel_UI", "Middle/ProgressText/TotalTime").text);
            Assert.True(go.transform.Find("MediaPlayerBg_new").gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("VideoPlayerList/VideoPlayer_0_1"));
            Assert.True(GameObject.Find("CamMedia").activeSelf);
        }

        [Fact]
        public void VideoPlaysPausesAndStopsThroughItsServiceAndItsPanel()
        {
            var video = Module.GetVideo(Video(Mp4("clip.mp4", 4000)));
            video.VideoPlayer.Play();
            Assert.True(Panel("MediaPlayerCtrlPanel_UI").Find("Left/BtnPause").gameObject.activeSelf);
            // After 70 frames CurTime reads 00:01 and the slider sits between 0.28 and 0.31 of the
            // 4 s clip, that is about 1.12 to 1.24 s played.
            Frames(70);
            Assert.Equal("00:01", At<Text>("MediaPlayerCtrlPanel_UI", "Middle/ProgressText/CurTime").text);
            Assert.InRange(At<Slider>("MediaPlayerCtrlPanel_UI", "Middle/Progress").value, 0.28f, 0.31f);

            Click("MediaPlayerCtrlPanel_UI", "Left/BtnPause");
            // The slider is read right after the click and again 30 frames later, which checks
            // that pausing stops progress at once.
            var progress = At<Slider>("MediaPlayerCtrlPanel_UI", "Middle/Progress").value;
            Frames(30);
            Assert.Equal(progress, At<Slider>("MediaPlayerCtrlPanel_UI", "Middle/Progress").value);
            Assert.True(Panel("MediaPlayerCtrlPanel_UI").Find("Left/BtnPlay").gameObject.activeSelf);

            Click("MediaPlayerCtrlPanel_UI", "Left/BtnPlay");
            Frames(10);
            // Stop, unlike Pause, returns both the time and the slider to zero.
            video.VideoPlayer.Stop();
            Assert.Equal("00:00", At<Text>("MediaPlayerCtrlPanel_UI", "Middle/ProgressText/CurTime").text);
            Assert.Equal(0f, At<Slider>("MediaPlayerCtrlPanel_UI", "Middle/Progress").value);
        }

        [Fact]
        public void VideoEndRewindsOrLoopsAndLongTimesShowHours()
        {
            var video = Module.GetVideo(Video(Mp4("short.mp4", 1000)));
            video.VideoPlayer.Play();
            // 75 frames carry playback past the end of the 1000 ms clip, so without looping it
            // rewinds to 00:00 and shows Play again.
            Frames(75);
            Assert.True(Panel("MediaPlayerCtrlPanel_UI").Find("Left/BtnPlay").gameObject.activeSelf);
            Assert.Equal("00:00", At<Text>("MediaPlayerCtrlPanel_UI", "Middle/ProgressText/CurTime").text);

            video.SetMediaPlrLoop(true);
            video.VideoPlayer.Play();
            Frames(75);
            Assert.True(Panel("MediaPlayerCtrlPanel_UI").Find("Left/BtnPause").gameObject.activeSelf);
            video.Destroy();

            // 3725000 ms is 3725 s, that is 1 h 2 min 5 s, so the total gains an hours field
            // (01:02:05) that the 4 s clip did not show.
            Video(Mp4("long.mp4", 3725000));
            Assert.Equal("01:02:05", At<Text>("MediaPlayerCtrlPanel_UI", "Middle/ProgressText/TotalTime").text);
        }

        [Fact]
        public void FullScreenButtonTweensTheVideoOntoTheFullScreenCanvasAndBack()
        {
            var go = Video(Mp4("clip.mp4", 4000));
            // With the switch effect on, the size changes over frames: after 20 frames the width
            // lies strictly between 320 and 1920, and after 50 more the size has reached
            // 1920×1080.
            Module.GetVideo(go).SetMediaPlrSwitchEffect(true);
            var rt = (RectTransform) go.transform;
            var entered = new List<ItemVideo>();
            Module.OnItemEnterFullScreenPlayEvent.AddListener(entered.Add);
            try
            {
                Click("MediaPlayerCtrlPanel_UI", "Right/BtnFullScreen");
                Assert.Equal("FullScreenCanvas", go.transform.parent.name);
                Assert.Single(entered);
                Frames(20);
                Assert.InRange(rt.sizeDelta.x, 321f, 1919f);
                Frames(50);
                Assert.Equal(new Vector2(1920, 1080), rt.sizeDelta);

                // Leaving full screen moves the item back under Page at once, while its size
                // returns to 320×240 over the next 70 frames.
                Click("MediaPlayerCtrlPanel_UI", "Right/BtnWindowPlay");
                Assert.Same(_page.transform, go.transform.parent);
                Frames(70);
                Assert.Equal(new Vector2(320, 240), rt.sizeDelta);
            }
            finally
            {
                // The module's event outlives the test, so the listener is removed even when an
                // assertion fails.
                Module.OnItemEnterFullScreenPlayEvent.RemoveListener(entered.Add);
            }
        }

        [Fact]
        public void AudioIsAddedWithAPanelShownWhileThePointerIsOverItOrWhileTheHostHasItSelected()
        {
            var go = Audio(Wave("tone.wav", 3f));
            var audio = Module.GetAudio(go);
            Assert.NotNull(audio.AudioPlayer);
            Assert.Same(audio.AudioController.transform.parent, GameObject.Find("UIFollow").transform);
            Assert.False(audio.AudioController.gameObject.activeSelf);
            // 24000 samples at 8000 Hz give 3 s, shown as 00:03.
            Assert.Equal("00:03", audio.GetTotalTimeString());

            // The pointer on the item shows its panel; moving on to the page hides it.
            EventSystem.SimulateClick(go);
            Assert.True(audio.AudioController.gameObject.activeSelf);
            EventSystem.SimulateClick(_page);
            Frames(1);
            Assert.False(audio.AudioController.gameObject.activeSelf);

            // The host's selection keeps a selected item's panel when the pointer leaves; selecting nothing hides it.
            var selected = new List<GameObject> { go };
            // The module asks this delegate for the host's selection; it is reset in finally
            // because the module is shared with later tests.
            Module.GetCurrentSelectedObjListAction = () => selected;
            try
            {
                EventSystem.SimulateClick(go);
                Module.OnSelectedObjListChangeEvent.Invoke(selected);
                EventSystem.SimulateClick(_page);
                Frames(1);
                Assert.True(audio.AudioController.gameObject.activeSelf);
                selected.Clear();
                Module.OnSelectedObjListChangeEvent.Invoke(selected);
                Frames(1);
                Assert.False(audio.AudioController.gameObject.activeSelf);
            }
            finally
            {
                Module.GetCurrentSelectedObjListAction = null;
            }
        }

        [Fact]
        public void AudioPlaysPausesAndStopsAndItsPanelFollows()
        {
            var audio = Module.GetAudio(Audio(Wave("tone.wav", 3f)));
            audio.SetMediaPlrCtrlsVisible(true);
            audio.Play();
            Frames(70);
            Assert.Equal(ItemAudio.AudioPlayBackState.playing, audio.GetPlayState());
            // About a second of playing shows 00:01, and the play button is hidden while the track
            // plays.
            Assert.Equal("00:01", At<Text>("AudioControlPanel", "AudioPlayerTimer").text);
            Assert.False(At<Button>("AudioControlPanel", "BtnPlayAudio").gameObject.activeSelf);

            Click("AudioControlPanel", "BtnPauseAudio");
            var at = audio.GetAudioPosition();
            Frames(20);
            Assert.Equal(ItemAudio.AudioPlayBackState.paused, audio.GetPlayState());
            Assert.Equal(at, audio.GetAudioPosition());

            audio.Stop();
            Frames(1);
            Assert.Equal(ItemAudio.AudioPlayBackState.stoped, audio.GetPlayState());
            Assert.Equal(0f, audio.GetAudioPosition());
            Assert.True(At<Button>("AudioControlPanel", "BtnPlayAudio").gameObject.activeSelf);
        }

        [Fact]
        public void AudioVolumeFromTheHostAndFromTheSliderReachesThePlayer()
        {
            var audio = Module.GetAudio(Audio(Wave("tone.wav", 1f)));
            // The host's scale is 0-10; the player, the data and the slider are 0-1.
            audio.SetMediaVolume(5);
            Assert.Equal(0.5f, audio.GetVolume());
            Assert.Equal(0.5f, audio.Volume);
            Assert.Equal(0.5f, At<Slider>("AudioControlPanel", "VolumeSlider").value);

            At<Slider>("AudioControlPanel", "VolumeSlider").value = 0.8f;
            // Setting only the slider must still reach the service and the player; the 3 compares
            // to three decimal places.
            Assert.Equal(0.8f, audio.GetVolume(), 3);
            Assert.Equal(0.8f, At<Slider>("AudioControlPanel", "VolumeSlider").value, 3);
            Assert.Equal(0.8f, audio.AudioPlayer.Volume, 3);

            // Deleting the item takes its panel with it.
            audio.Destroy();
            Frames(1);
            Assert.Null(Panel("AudioControlPanel"));
        }

        [Fact]
        public void AudioEndStopsOrLoopsThroughThePanel()
        {
            var audio = Module.GetAudio(Audio(Wave("one.wav", 1f)));
            var changes = 0;
            audio.StateChangeDelegate = a => changes++;
            audio.Play();
            // 70 frames outlast the 1 s tone, so without looping it stops and the timer returns to
            // 00:00.
            Frames(70);
            Assert.Equal(ItemAudio.AudioPlayBackState.stoped, audio.GetPlayState());
            Assert.Equal("00:00", At<Text>("AudioControlPanel", "AudioPlayerTimer").text);

            audio.IsLoop = true;
            audio.Play();
            Frames(130);
            Assert.Equal(ItemAudio.AudioPlayBackState.playing, audio.GetPlayState());
            // changes counts every StateChangeDelegate call across both runs, and the 130 frames
            // span more than one pass of the 1 s tone.
            Assert.True(changes >= 4);
        }

        [Fact]
        public void EditorModesShowTheMediaCameraAndSelectionHidesOtherPanels()
        {
            var video = Module.GetVideo(Video(Mp4("clip.mp4", 4000)));
            var audio = Module.GetAudio(Audio(Wave("tone.wav", 2f)));
            var camera = GameObject.Find("CamMedia");

            // Leaving edit mode hides the CamMedia object, and entering edit mode shows it again.
            Module.OnExitEditEvent.Invoke();
            Assert.False(camera.activeSelf);
            Module.OnEnterEditEvent.Invoke();
            Assert.True(camera.activeSelf);

            // Entering edit mode stops a playing video; the slideshow's play button is hidden.
            video.VideoPlayer.Play();
            Frames(10);
            video.EnterEditMode();
            Assert.True(Panel("MediaPlayerCtrlPanel_UI").Find("Left/BtnPlay").gameObject.activeSelf);
            Assert.False(video.Root.transform.Find("MediaPlayerPlayBtn").gameObject.activeSelf);
            video.LeaveEditMode();
            Assert.True(video.Root.transform.Find("MediaPlayerPlayBtn").gameObject.activeSelf);

            video.SetMediaPlrCtrlsVisible(true);
            audio.SetMediaPlrCtrlsVisible(true);
            // With only the audio item selected, the video panel hides while the audio panel
            // stays; an empty selection then hides the audio panel as well.
            Module.GetCurrentSelectedObjListAction = () => new List<GameObject> { audio.Root };
            Module.OnSelectedObjListChangeEvent.Invoke(Module.CurrentSelectedObjList);
            Frames(1);
            Assert.False(Panel("MediaPlayerCtrlPanel_UI").gameObject.activeSelf);
            Assert.True(audio.AudioController.gameObject.activeSelf);
            Module.OnSelectedObjListChangeEvent.Invoke(new List<GameObject>());
            Frames(1);
            Assert.False(audio.AudioController.gameObject.activeSelf);
            Module.GetCurrentSelectedObjListAction = null;
        }

        [Fact]
        public void UnloadRemovesTheModulesObjectsAndErrorsGoToTheLogFolder()
        {
            var logs = Path.Combine(_dir, "logs");
            Module.SetMediaModuleLogDirPath(logs);
            // missing.wav is never written, so the module writes the failed load into the one file
            // that appears under logs.
            Audio(Path.Combine(_dir, "missing.wav"));
            var log = File.ReadAllText(Directory.GetFiles(logs).Single());
            Assert.Contains("Invalid Audio filePath", log);

            Module.UnLoad();
            Frames(1);
            Assert.Null(GameObject.Find("UIFollow"));
            Assert.Null(GameObject.Find("CamMedia").GetComponent<Camera>());
            Assert.Null(GameObject.Find("FullScreenCanvas"));
        }
    }
}
