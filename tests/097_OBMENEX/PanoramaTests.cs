using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GUISceneManager;
using OBMENEX;
using PanoramaFactory;
using Tests.GarreLorTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.PanoramaTests
{
    /// <summary>
    /// 097's panorama player: media descriptions loaded by PanoramaFactory, videos decoded by libVLC (Debian's libvlc5)
    /// onto the projection, pictures by DevIL (Debian's libdevil1c2), KTV captions, the projection shapes, and a scene's
    /// panorama node built through the factory. Data: Data/song.mp4 (2 s, 64x32, 10 frames a second), Data/pano.png (64x32).
    /// </summary>
    public class PanoramaTests : IDisposable
    {
        static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(PanoramaTests).Assembly.Location), "097_OBMENEX", "Data");
        readonly string _folder = Path.Combine(Path.GetTempPath(), "panorama-tests-" + Guid.NewGuid().ToString("N"));

        public PanoramaTests()
        {
            PlayerLoopRunner.ClearScene();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            Directory.Delete(_folder, true);
        }

        static string Param(int type, int layout, string path, string key = "")
        {
            return "{\"media_type\": " + type + ",\"media_layout_type\": " + layout + ",\"path\": \"" + path + "\",\"name\": \"x\",\"vlclib\": \"\",\"key\": \"" + key + "\"}";
        }

        static GameObject Load(string buildParam, out bool success)
        {
            bool? ok = null;
            GameObject built = null;
            new PanoramaFactory.PanoramaFactory().Load(buildParam, (s, go) => { ok = s; built = go; }, p => { });
            Assert.True(ResFactoryTests.Frames(() => ok != null), "no answer for " + buildParam);
            success = ok.Value;
            return built;
        }

        /// <summary>What the player reports through its info pipe, as 101's panorama controls receive it.</summary>
        class Pipe : IPanoramaInfoPipe
        {
            public readonly List<int> States = new List<int>();
            public float Percent;
            public long MediaLength;
            public int State { set { if (States.Count == 0 || States[States.Count - 1] != value) States.Add(value); } }
            public float Precent { set { Percent = value; } }
            public int Volume { set { } }
            public int Track { set { } }
            public bool SoundSwitch { set { } }
            public long Length { set { MediaLength = value; } }
            public string mediaName { set { } }
            public int mediaType { set { } }
        }

        // Jobs 1 to 3: a 360° video (with its AES key, kept by the stand-in) becomes a PanoramaPlayer whose sphere shows
        // the frames libVLC decodes; the pipe pauses and plays it, and the states and length come back until the end.
        [Fact]
        public void AVideoPanoramaPlaysDecodedFramesOnTheSphereAndTakesThePipesCommands()
        {
            var player = Load(Param(20, 1, Path.Combine(Data, "song.mp4"), "0123456789abcdef"), out bool ok);
            Assert.True(ok);
            Assert.Equal("PanoramaPlayer", player.name);
            var center = player.GetComponent<MediaCenter>();
            var pipe = new Pipe();
            center.ConnectPipe(pipe);
            var sphere = player.transform.Find("Projectee_360_Left");
            Assert.True(sphere.gameObject.activeSelf);
            Assert.True(ResFactoryTests.Frames(() => center.Texture != null && center.Texture.GetRawTextureData().Any(b => b > 16), 5));
            Assert.Equal(64, center.Texture.width);
            Assert.Equal(32, center.Texture.height);
            Assert.Same(center.Texture, sphere.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);

            center.State = MediaCenter.PIPE_PAUSE;
            Assert.True(ResFactoryTests.Frames(() => center.Video.PlayerState == VideoPlayer.VLCSTATE.Pause, 5));
            long pausedAt = center.Video.Time;
            ResFactoryTests.Frames(() => false, 0.3);
            Assert.Equal(pausedAt, center.Video.Time);
            center.State = MediaCenter.PIPE_PLAY;
            Assert.True(ResFactoryTests.Frames(() => center.Video.PlayerState == VideoPlayer.VLCSTATE.Stop, 10));
            // (The end comes as stopped: libVLC's Stopped follows its EndReached, and the player keeps only the latest
            // state, so the end state reaches the pipe only when a frame falls between the two.)
            Assert.Equal(new[] { MediaCenter.PIPE_PAUSE, MediaCenter.PIPE_PLAY }, pipe.States.Take(2));
            Assert.Equal(MediaCenter.PIPE_STOP, pipe.States.Last());
            Assert.InRange(pipe.MediaLength, 1900, 2100);
        }

        // Load errors: a build parameter that describes no media, or a picture that is missing, fails the load.
        [Fact]
        public void ALoadWithoutUsableMediaFails()
        {
            Load("PanoramaFactory Test Param", out bool ok1);
            Load(Param(10, 1, Path.Combine(_folder, "missing.png")), out bool ok2);
            Assert.False(ok1 || ok2);
        }

        // Job 3 on a plane and job 5: a flat picture is decoded by DevIL and shown on the UI root's plane.
        [Fact]
        public void AFlatPictureIsDecodedAndShownOnThePlane()
        {
            var player = Load(Param(10, 19, Path.Combine(Data, "pano.png")), out bool ok);
            Assert.True(ok);
            var plane = player.transform.Find("PlayerUIRoot(Clone)/UIProjectee").GetComponent<RawImage>();
            Assert.True(plane.gameObject.activeSelf);
            var texture = (Texture2D)plane.texture;
            Assert.Equal(64, texture.width);
            Assert.Equal(32, texture.height);
            // The test picture's columns: black, magenta, green, white from left to right.
            Assert.Equal(new Color32(0, 0, 0, 255), (Color32)texture.GetPixel(2, 16));
            Assert.Equal(new Color32(255, 0, 255, 255), (Color32)texture.GetPixel(20, 16));
            Assert.Equal(new Color32(0, 255, 0, 255), (Color32)texture.GetPixel(40, 16));
            Assert.Equal(new Color32(255, 255, 255, 255), (Color32)texture.GetPixel(61, 16));
        }

        // Job 5: the resolution check refuses data DevIL cannot read (code 1) and takes a picture it can.
        [Fact]
        public void TheResolutionCheckRejectsUnreadableData()
        {
            int code = 0;
            Assert.False(ImageLoader.Instance.CheckImageResolution(new byte[] { 1, 2, 3, 4 }, c => code = c));
            Assert.Equal(1, code);
            Assert.True(ImageLoader.Instance.CheckImageResolution(File.ReadAllBytes(Path.Combine(Data, "pano.png"))));
        }

        // Job 4: a KTV song plays with the lyrics of its .lrc file: the first two lines on the caption, the first
        // line's highlight growing with the song over the width of its text.
        [Fact]
        public void AKtvSongShowsItsLyricsAsCaptions()
        {
            string song = Path.Combine(_folder, "song.mp4");
            File.Copy(Path.Combine(Data, "song.mp4"), song);
            File.WriteAllText(Path.ChangeExtension(song, ".lrc"), "[00:00:000,00:00:800]La[00:00:800,00:01:500]la\n[00:01:500,00:01:900]Hey\n");
            var player = Load(Param(90, 19, song), out bool ok);
            Assert.True(ok);
            var caption = player.GetComponentInChildren<CaptionRunner>();
            var line1 = caption.transform.Find("Line1").GetComponent<Text>();
            Assert.Equal("Lala", line1.text);
            Assert.Equal("Hey", caption.transform.Find("Line2").GetComponent<Text>().text);
            var over1 = caption.transform.Find("Line1/Over").GetComponent<Image>();
            Assert.True(ResFactoryTests.Frames(() => over1.fillAmount > 0.3f, 5));
            // The highlight spans its line's text, so the fill maps onto the words.
            Assert.True(line1.preferredWidth > 0);
            Assert.Equal(line1.preferredWidth, over1.rectTransform.sizeDelta.x);

            // On the sphere (layout 1) the song plays too, without the plane's captions.
            Load(Param(90, 1, song), out bool onSphere);
            Assert.True(onSphere);
        }

        // Job 3: the projection manager shows one shape at a time; a dual (top/bottom) sphere has an object per eye,
        // each on its eye's half of the picture.
        [Fact]
        public void TheProjectionShowsOneShapeAndDualShapesPerEye()
        {
            var manager = new LProjecteeManager();
            var tex = new Texture2D(8, 8) { name = "pano" };
            manager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.SPHERE_360_DUAL, tex);
            var left = GameObject.Find("Projectee_360_Left");
            var right = GameObject.Find("Projectee_360_Right");
            Assert.True(left.activeSelf && right.activeSelf);
            Assert.True(left.GetComponent<MeshFilter>().mesh.uv.All(uv => uv.y >= 0.5f));
            Assert.True(right.GetComponent<MeshFilter>().mesh.uv.All(uv => uv.y <= 0.5f));
            Assert.Equal("pano", manager.GetTextureName());

            manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.CUBE, tex);
            Assert.False(left.activeSelf || right.activeSelf);
            Assert.True(GameObject.Find("Projectee_Cube_Left").activeSelf);
        }

        // The scene: a panorama node (ROOT_3DGEOMETRY_HDP_PANORAMA, as 101 makes it) whose type FactoryConfig.xml gives to
        // 097 is built by its factory. 073 loads the plug-in from its bytes, so this runs in an application domain of
        // its own, as 156's scene test does.
        [Fact]
        public void AScenePanoramaNodeLoadsThroughThePlugin()
        {
            string config = Path.Combine(Application.streamingAssetsPath, "GUISceneManager/FactoryConfig.xml");
            string original = File.ReadAllText(config);
            File.WriteAllText(config, "<FactoryConfig><Assemblies><AssemblyInfo><Type>ROOT_3DGEOMETRY_HDP_PANORAMA</Type><ModuleName>PanoramaFactory</ModuleName>"
                + "<RuntimePath>097_OBMENEX.dll</RuntimePath></AssemblyInfo></Assemblies></FactoryConfig>");
            var domain = AppDomain.CreateDomain("panorama-scene", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("param", Param(20, 1, Path.Combine(Data, "song.mp4")));
                domain.DoCallBack(LoadScene);
                Assert.Equal("True PanoramaPlayer Play", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.WriteAllText(config, original);
            }
        }

        // Both of 097's VLC loggers log in one process, each to its own file.
        [Fact]
        public void BothVlcLoggersLogInOneProcess()
        {
            VLCLogger.Log("first");
            VLCLogger1.Log("second");
            VLCLogger.OnApplicationQuit();
            VLCLogger1.OnApplicationQuit();
            string log = new FileInfo(Environment.GetCommandLineArgs()[0]).Directory.FullName + "/VLCLog/";
            Assert.Contains("first", File.ReadAllText(log + "logger.txt"));
            Assert.Contains("second", File.ReadAllText(log + "logger1.txt"));
        }

        private static void LoadScene()
        {
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            bool? ok = null;
            var node = scene.CreateSceneNode((string)AppDomain.CurrentDomain.GetData("param"), SceneNodeType.ROOT_3DGEOMETRY_HDP_PANORAMA, (n, s) => ok = s);
            ResFactoryTests.Frames(() => ok != null);
            var video = node.RealObject.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == "VideoPlayer");
            AppDomain.CurrentDomain.SetData("result", ok + " " + node.RealObject.name + " " + (video == null ? "-" : video.GetType().GetProperty("PlayerState").GetValue(video, null)));
            scene.DeleteSceneNode(node.Guid);
            PlayerLoopRunner.RunFrame();
        }
    }
}
