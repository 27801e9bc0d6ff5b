using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using MessageCommunication;
using PlayerShellCommon.Data;
using PlayerShellPlugin;
using Tests.GarreLorTests;
using Tests.MessageCommunicationTests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.PlayerShellTests
{
    /// <summary>
    /// 101's player shell (`--load PlayerShellPlugin`) in the host's scene (the main canvas, camera, light and event
    /// system of the player-shell program), started on the media the host passes in, and remote-controlled by the
    /// host's WM_COPYDATA JSON through the window hook (stubs/UnityWnd: the host's window and the player's under it, as
    /// the player stand-in opens it with -parentHWND; what the player sends the host comes to the host's window).
    /// Panorama nodes are 097's (FactoryConfig.xml names it).
    /// </summary>
    [Collection("NativeStandIns")]
    public class PlayerShellTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "player-shell-tests-" + Guid.NewGuid().ToString("N"));
        readonly string _config = Path.Combine(Application.streamingAssetsPath, "GUISceneManager/FactoryConfig.xml");
        readonly string _originalConfig;
        readonly Windows _windows;
        readonly IntPtr _host, _player;

        public PlayerShellTests()
        {
            PlayerLoopRunner.ClearScene();
            // The program's start builds the container (the playables' Stop resolves the input system from it).
            Autofac.DependencyInjection.Build(null);
            Directory.CreateDirectory(_folder);
            _originalConfig = File.ReadAllText(_config);
            File.WriteAllText(_config, "<FactoryConfig><Assemblies><AssemblyInfo><Type>ROOT_3DGEOMETRY_HDP_PANORAMA</Type><ModuleName>PanoramaFactory</ModuleName>"
                + "<RuntimePath>097_OBMENEX.dll</RuntimePath></AssemblyInfo></Assemblies></FactoryConfig>");
            ResetFactories();
            _windows = new Windows();
            _host = _windows.Create("101PPT", "host");
            UniReciever.Instance.SetMainWindowHandle(IntPtr.Zero);
            _player = _windows.Create("UnityWndClass", Application.productName, _host);
            // The player-shell program's scene.
            var canvas = new GameObject("MainCanvas") { tag = "MainCanvas" };
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("BaseLight").AddComponent<Light>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        public void Dispose()
        {
            _windows.Dispose();
            File.WriteAllText(_config, _originalConfig);
            ResetFactories();
            PlayerLoopRunner.ClearScene();
            Directory.Delete(_folder, true);
        }

        /// <summary>073 reads FactoryConfig.xml once a process: it reads it again after the test's config is in (and out).</summary>
        static void ResetFactories()
        {
            typeof(GUISceneManager.SceneManager).Assembly.GetType("GUISceneManager.CustomTypeLoader")
                .GetField("factories", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        string ModelBundle()
        {
            string path = Path.Combine(_folder, "teapot.assetbundle");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("Teapot.prefab").Open()))
                w.Write("GameObject: Teapot\n  Component: UnityEngine.MeshRenderer\n");
            return path;
        }

        MediaInfo Media(MEDIA_TYPE type, string format, string path)
        {
            return new MediaInfo { mediatype = type, format = format, path = path, title = "T", ndcloud = _folder, ext = new MediaExtInfo { module_lib_dir = "" } };
        }

        static string Video { get { return Path.Combine(Path.GetDirectoryName(typeof(PlayerShellTests).Assembly.Location), "097_OBMENEX", "Data", "song.mp4"); } }

        PlayerShellPlugin.Launcher Start(MediaInfo media)
        {
            GlobalValues.CurrentMediaInfo = media;
            GlobalValues.CurrentWindowInfo = new WindowInfo();
            var launcher = new PlayerShellPlugin.Launcher();
            launcher.Initialize(null);
            return launcher;
        }

        void Send(string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            var cds = new COPYDATASTRUCT { dwData = (IntPtr)40300, cbData = bytes.Length, lpData = Marshal.AllocHGlobal(bytes.Length) };
            Marshal.Copy(bytes, 0, cds.lpData, bytes.Length);
            UniCore.SendMessage(_player, 0x004A, (int)_host, ref cds);
            Marshal.FreeHGlobal(cds.lpData);
        }

        /// <summary>The codes of what the player has sent the host so far.</summary>
        List<int> HostCodes()
        {
            // Each is "dwData JSON".
            return _windows.Wait(0).Select(m => JsonUtility.FromJson<CopyDataTransit>(m.Substring(m.IndexOf(' ') + 1))).Select(t => (int)t.code).ToList();
        }

        static GameObject Node(string name)
        {
            var root = GameObject.Find("GUIRoot");
            var t = root == null ? null : root.transform.Find(name);
            return t == null ? null : t.gameObject;
        }

        static MonoBehaviour PanoramaVideo()
        {
            var player = Node("PanoramaPlayer");
            return player == null ? null : player.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == "VideoPlayer");
        }

        static string State(MonoBehaviour video) { return video.GetType().GetProperty("PlayerState").GetValue(video, null).ToString(); }

        // Jobs 1 and 4: the model bundle the host passes in plays in the model scene, under the first sky of the scene's
        // light control (light1.assetbundle's sky1 material), and the host hears the player is ready.
        [Fact]
        public void AModelBundleHandedInPlays()
        {
            RenderSettings.skybox = null;
            Start(Media(MEDIA_TYPE._3DP, "MODEL", ModelBundle()));
            Assert.True(ResFactoryTests.Frames(() => Node("Teapot") != null, 20));
            Assert.NotNull(Node("ModelScene"));
            Assert.True(ResFactoryTests.Frames(() => RenderSettings.skybox != null, 5));
            Assert.Equal("sky1", RenderSettings.skybox.name);
            Assert.True(Node("ModelScene").transform.Find("Env/skys/sky1").gameObject.activeSelf, "the chosen sky object is not shown");
            Assert.True(ResFactoryTests.Frames(() => HostCodes().Contains((int)CopyDataCode.PlayerOk), 5));
        }

        // Job 2: the host's commands: Change to a 360° video (the panorama node built by 097), Pause and Play through the
        // panorama's controls (each told back to the host), ChangeValue seeks, Close ends the play (the host is told).
        [Fact]
        public void TheHostsCommandsChangePausePlayAndClose()
        {
            Start(Media(MEDIA_TYPE._3DP, "MODEL", ModelBundle()));
            Assert.True(ResFactoryTests.Frames(() => Node("Teapot") != null, 20));
            var pano = new MediaInfo { mediatype = MEDIA_TYPE.VIDEO, medialayouttype = MEDIA_LAYOUT_TYPE.NORMAL, path = Video, title = "V", ndcloud = _folder, ext = new MediaExtInfo { module_lib_dir = "" } };
            Send("{\"code\":2,\"mediainfo\":" + Quote(JsonUtility.ToJson(pano)) + ",\"windowinfo\":" + Quote("{\"playerWindowState\":1}") + "}");
            Assert.True(ResFactoryTests.Frames(() => PanoramaVideo() != null && State(PanoramaVideo()) == "Play", 20));
            Assert.Null(Node("Teapot"));

            Send("{\"code\":42,\"data\":\"true\"}");
            Assert.True(ResFactoryTests.Frames(() => State(PanoramaVideo()) == "Pause", 5));
            Send("{\"code\":41,\"data\":\"true\"}");
            Assert.True(ResFactoryTests.Frames(() => State(PanoramaVideo()) == "Play", 5));
            // The play has finished loading (the loading panel is hidden): only then does the player take Close as the
            // end of the play; before, Close ends the player's process.
            Assert.True(ResFactoryTests.Frames(() => GameObject.Find("UIRoot/loadingpanel") == null, 5), "the panorama's load has not finished");
            Send("{\"code\":1}");
            Assert.True(ResFactoryTests.Frames(() => Node("PanoramaPlayer") == null, 5));
            Assert.True(ResFactoryTests.Frames(() => HostCodes().Contains((int)CopyDataCode.Close), 5));
            var codes = HostCodes();
            Assert.True(codes.IndexOf((int)CopyDataCode.Pause) < codes.IndexOf((int)CopyDataCode.Play));
        }

        // Jobs 2 and 4: the host's assistant turns the model (Operation, its aiinfo a JSON string: the target turned by
        // 0,90,0), and a later command (Change) still runs.
        [Fact]
        public void AnOperationTurnsTheModelAndLaterCommandsRun()
        {
            Start(Media(MEDIA_TYPE._3DP, "MODEL", ModelBundle()));
            Assert.True(ResFactoryTests.Frames(() => Node("Teapot") != null, 20));
            float start = Node("Teapot").transform.eulerAngles.y;
            Send("{\"code\":10,\"aiinfo\":" + Quote(JsonUtility.ToJson(new AiInfo { operatetype = OperaType.VoiceRotationTaget, data = "0,90,0" })) + "}");
            Assert.True(ResFactoryTests.Frames(() => Mathf.Abs(Mathf.DeltaAngle(start + 90, Node("Teapot").transform.eulerAngles.y)) < 0.01f, 5), "the model has not turned");

            var video = new MediaInfo { mediatype = MEDIA_TYPE.VIDEO, medialayouttype = MEDIA_LAYOUT_TYPE.NORMAL, path = Video, title = "V", ndcloud = _folder, ext = new MediaExtInfo { module_lib_dir = "" } };
            Send("{\"code\":2,\"mediainfo\":" + Quote(JsonUtility.ToJson(video)) + ",\"windowinfo\":" + Quote("{\"playerWindowState\":1}") + "}");
            Assert.True(ResFactoryTests.Frames(() => PanoramaVideo() != null && State(PanoramaVideo()) == "Play", 20), "the change after the operation did not run");
        }

        // A video's chapter bar, its chapters loaded in any order: progress goes to the earliest row until one is chosen.
        [Fact]
        public void TheChapterBarsCurrentRowIsTheEarliestWhateverTheLoadOrder()
        {
            string dir = Path.Combine(Application.dataPath, "Resources/Obtaro/Prefabs");
            Directory.CreateDirectory(dir);
            // The rows the bar finds by name; a graphic brings its RectTransform.
            File.WriteAllText(dir + "/MarkPanel.prefab", @"GameObject: MarkPanel
  Component: UnityEngine.RectTransform
  GameObject: VideoBackground
    Component: UnityEngine.RectTransform
    GameObject: VideoSmallWindow
      Component: UnityEngine.UI.RawImage
  GameObject: Mask
    GameObject: MarkContainer
      Component: UnityEngine.RectTransform
  GameObject: Background
    Component: UnityEngine.RectTransform
    GameObject: VideoName
      Component: UnityEngine.UI.Text
    GameObject: Button
      Component: UnityEngine.UI.Button
");
            File.WriteAllText(dir + "/MarkContent.prefab", @"GameObject: MarkContent
  Component: UnityEngine.RectTransform
  GameObject: PlayBtn
    Component: UnityEngine.UI.Button
  GameObject: PlayProgress
    Component: UnityEngine.UI.Image
    GameObject: Fill
      Component: UnityEngine.UI.Image
    GameObject: Text
      Component: UnityEngine.UI.Text
  GameObject: ConnectBar
    Component: UnityEngine.UI.Image
");
            var bar = new MarkPlayBar();
            bar.LoadMarkPanel(new GameObject("Marks", typeof(RectTransform)).GetComponent<RectTransform>());
            bar.LoadMarkContent(20000, "Second");
            bar.LoadMarkContent(10000, "First");
            Assert.Equal(10000, bar.CurrentMarkContent.playTimeNode);
        }

        // Job 3: a video list (its path a folder) plays the folder's first video through 097's panorama node, with the
        // panorama's controls joined to it (the host's Pause reaches it).
        [Fact]
        public void AVideoListPlaysItsFirstVideo()
        {
            string list = Path.Combine(_folder, "list");
            Directory.CreateDirectory(list);
            File.Copy(Video, Path.Combine(list, "b.mp4"));
            File.Copy(Video, Path.Combine(list, "a.mp4"));
            File.WriteAllText(Path.Combine(list, "notes.txt"), "");
            File.WriteAllText(Path.Combine(list, "a.mp4.tc"), "{"); // a tag file that cannot be read is skipped
            Start(new MediaInfo { mediatype = MEDIA_TYPE.VIDEO_LIST, medialayouttype = MEDIA_LAYOUT_TYPE.NORMAL, path = list, title = "L", ndcloud = _folder, ext = new MediaExtInfo { module_lib_dir = "" } });
            Assert.True(ResFactoryTests.Frames(() => PanoramaVideo() != null && State(PanoramaVideo()) == "Play", 20));
            var center = Node("PanoramaPlayer").GetComponents<MonoBehaviour>().Single(c => c.GetType().Name == "MediaCenter");
            var info = center.GetType().GetProperty("Info").GetValue(center, null);
            Assert.Equal(Path.Combine(list, "a.mp4"), (string)info.GetType().GetField("path").GetValue(info));
            Send("{\"code\":42,\"data\":\"true\"}");
            Assert.True(ResFactoryTests.Frames(() => State(PanoramaVideo()) == "Pause", 5));
        }

        // The media-type routing: bundles of the model formats go to the model scene, the panorama formats to the
        // panorama scene, and an unknown format is refused: nothing is loaded and the loading panel is hidden.
        [Theory]
        [InlineData("EFFECT", "ModelScene")]
        [InlineData("MOVIE_360", "SceneRoot")]
        [InlineData("NO_SUCH_FORMAT", null)]
        public void FormatsAreRoutedByType(string format, string scene)
        {
            string path = format == "MOVIE_360" ? Video : ModelBundle();
            Start(Media(MEDIA_TYPE._3DP, format, path));
            if (scene != null)
            {
                Assert.True(ResFactoryTests.Frames(() => Node(scene) != null, 20), format);
                Assert.Null(Node(scene == "SceneRoot" ? "ModelScene" : "SceneRoot"));
            }
            else
            {
                // (The tip's copy of the hidden item finds no text in the engine stand-in, which finds components
                // of active objects only, so the tip itself is not looked at.)
                ResFactoryTests.Frames(() => false, 0.2);
                Assert.Null(GameObject.Find("GUIRoot"));
                Assert.Null(GameObject.Find("UIRoot/loadingpanel"));
            }
        }

        static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
    }
}
