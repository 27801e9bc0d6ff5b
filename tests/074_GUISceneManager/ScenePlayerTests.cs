/*
 * Checks the scene player singleton against scenes built by the shared test base. Playing a scene
 * copies its camera's position and field of view onto the main camera, turns the scene's own
 * camera off, enables its AgentScriptBinder components and calls Play on every discovered
 * playable. Stop puts the main camera back and disables the scripts again. The constructor makes a
 * fresh "Main Camera" with a field of view of 60 and clears CountingPlayable.Calls, and Dispose
 * always stops the player. A scene that finishes loading while the player runs joins as Playing,
 * and one that loads after Stop stays Unknown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActionSystemShell;
using CustomTypeInterface;
using GarreLor;
using GUISceneManager;
using Tests.GUISceneManagerTests;
using UnityEngine;
using Xunit;

namespace Tests.ScenePlayerTests
{
    // A playable type of some plug-in: the scene player finds it among the loaded assemblies.
    public class CountingPlayable : IPlayable
    {
        /// <summary>
        /// Static because the player makes its own instances, which the tests never hold. The
        /// constructor clears it, so each test sees only the calls made during that test.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();
        public void Play() { Calls.Add("Play"); }
        public void Stop() { Calls.Add("Stop"); }
        public void Pause() { Calls.Add("Pause"); }
        public void Resume() { Calls.Add("Resume"); }
    }

    public class ScenePlayerTests : SceneTestBase
    {
        /// <summary>
        /// The main camera that the player takes over. Its field of view of 60 and its position are
        /// what Stop must restore.
        /// </summary>
        private readonly GameObject _view;

        // The player also plays the input system's playable (130's PlayAble), which resolves the input layer (129) from
        // the container the base builds out of the loaded assemblies: 129 is loaded before that.
        static ScenePlayerTests()
        {
            Assert.NotNull(typeof(SRInputDeviceLib.SRVLInputManager).Assembly);
        }

        public ScenePlayerTests()
        {
            _view = new GameObject("Main Camera");
            _view.AddComponent<Camera>().fieldOfView = 60;
            _view.tag = "MainCamera";
            CountingPlayable.Calls.Clear();
        }

        public override void Dispose()
        {
            // Runs even after a failed assertion, so a test that stopped midway does not hand the
            // next test a player that is still playing.
            ScenePlayer.Instance.Stop();
            base.Dispose();
        }

        /// <summary>
        /// The scene camera sits at (0,1,-5) with a field of view of 30. Both values differ from
        /// the main camera's origin and 60, so a copied value is easy to tell apart. The actor's
        /// binder is returned so the tests can watch its enabled flag.
        /// </summary>
        private Scene SceneWithCameraAndScript(out GameObject eye, out AgentScriptBinder script)
        {
            var scene = SceneManager.Instance.CreateScene(true, LoadMode.Default, "Stage");
            eye = Node(scene, SceneNodeType.Camera, "Eye", new Vector3(0, 1, -5)).RealObject;
            eye.GetComponent<Camera>().fieldOfView = 30;
            var actor = Node(scene, SceneNodeType.Empty, "Actor", Vector3.zero).RealObject;
            AgentScriptBinder.AddBinder(actor, "actor.lua");
            script = actor.GetComponent<AgentScriptBinder>();
            return scene;
        }

        [Fact]
        public void PlayingDrivesTheMainCameraSwitchesScriptsOnAndPlaysLaterScenes()
        {
            GameObject eye;
            AgentScriptBinder script;
            var scene = SceneWithCameraAndScript(out eye, out script);
            var states = new List<string>();
            // Records "id state" for each change so the order of events can be compared: the first
            // scene's Playing must come before the later scene's.
            ScenePlayer.SceneStateChanged changed = (s, state) => states.Add(s.SceneID + " " + state);
            ScenePlayer.Instance.SceneStateChangedEvent += changed;
            try
            {
                // Binders start disabled outside play. Seeing them enabled after Play is the check
                // that follows.
                Assert.False(script.enabled);
                ScenePlayer.Instance.Play();
                PlayerLoopRunner.RunFrame();

                Assert.Equal(PlayState.Playing, ScenePlayer.Instance.GetScenePlayState(scene));
                Assert.True(script.enabled);
                // The scene camera is off while the main camera now carries its field of view of
                // 30 and its position (0,1,-5).
                Assert.False(eye.GetComponent<Camera>().enabled);
                Assert.Equal(30, _view.GetComponent<Camera>().fieldOfView);
                Near(new Vector3(0, 1, -5), _view.transform.position);
                Assert.Contains("Play", CountingPlayable.Calls);

                // A scene created while playing plays once it has loaded.
                string file = Path.Combine(Folder, "later.ui");
                scene.SaveToLocalFile(file);
                // The scene is created empty while playing and joins only through
                // LoadFromLocalFile. No frame runs between the load and the check.
                var later = SceneManager.Instance.CreateScene(false);
                later.LoadFromLocalFile(file);
                Assert.Equal(PlayState.Playing, ScenePlayer.Instance.GetScenePlayState(later.SceneID));
                Assert.Equal(new[] { scene.SceneID + " Playing", later.SceneID + " Playing" }, states);
            }
            finally
            {
                ScenePlayer.Instance.SceneStateChangedEvent -= changed;
            }
        }

        [Fact]
        public void APackedSceneLoadedAfterTheProgramsStartPlaysAndStops()
        {
            // The container is the one the program's start builds once the player has loaded the parts.
            global::Main.Startup.Run(new string[0]);
            // Resources are initialised with a cache folder under the test folder before the
            // package is saved and loaded.
            ResFactory.Instance.Init("localhost:1/cs", "http://localhost:1/res", Path.Combine(Folder, "cache") + "/", false, "player");
            GameObject eye;
            AgentScriptBinder script;
            var scene = SceneWithCameraAndScript(out eye, out script);
            string zip = Path.Combine(Folder, "package.zip");
            bool? packed = null, unpacked = null;
            // SavePackage reports through a callback, so Frames pumps the loop until it fires. The
            // "== true" part separates a failed save from a timeout.
            Package.SavePackage(zip, ok => packed = ok, p => { });
            Assert.True(Frames(() => packed != null) && packed == true, "not packed");
            // With the original package deleted, the scene found by the same SceneID afterwards
            // can only come from the unpacked zip.
            SceneManager.Instance.DeleteScenePackage(PackageId);
            var loaded = SceneManager.Instance.GetPackageInst(SceneManager.Instance.CreatePackage());
            loaded.LoadPackage(zip, ok => unpacked = ok, p => { });
            Assert.True(Frames(() => unpacked != null) && unpacked == true, "not unpacked");

            ScenePlayer.Instance.Play();
            PlayerLoopRunner.RunFrame();
            var played = loaded.GetScene(scene.SceneID);
            Assert.Equal(PlayState.Playing, ScenePlayer.Instance.GetScenePlayState(played));
            // Passing true also searches inactive objects, so the binder is found even if its
            // object is inactive.
            Assert.True(played.Root.RealObject.GetComponentInChildren<AgentScriptBinder>(true).enabled);
            Near(new Vector3(0, 1, -5), _view.transform.position);
            ScenePlayer.Instance.Stop();
            // A stopped scene reads Unknown, the same as a scene the player never saw.
            Assert.Equal(PlayState.Unknown, ScenePlayer.Instance.GetScenePlayState(played.SceneID));
        }

        [Fact]
        public void PauseResumeAndStopChangeTheStateAndStopRestoresTheView()
        {
            // With no scene to play, Stop still stops what Play started.
            ScenePlayer.Instance.Play();
            // Even with no scene, the playable receives exactly one Play followed by one Stop.
            ScenePlayer.Instance.Stop();
            Assert.Equal(new[] { "Play", "Stop" }, CountingPlayable.Calls);
            CountingPlayable.Calls.Clear();

            GameObject eye;
            AgentScriptBinder script;
            var scene = SceneWithCameraAndScript(out eye, out script);
            string file = Path.Combine(Folder, "later.ui");
            scene.SaveToLocalFile(file);
            // Moved off the origin before Play, so Stop's restore is checked against (9,9,9) and
            // not a default.
            _view.transform.position = new Vector3(9, 9, 9);
            ScenePlayer.Instance.Play();
            PlayerLoopRunner.RunFrame();
            // Created while playing but loaded only after Stop, at the end of the test.
            var later = SceneManager.Instance.CreateScene(false);

            ScenePlayer.Instance.Pause();
            Assert.Equal(PlayState.Paused, ScenePlayer.Instance.GetScenePlayState(scene.SceneID));
            ScenePlayer.Instance.Resume();
            Assert.Equal(PlayState.Playing, ScenePlayer.Instance.GetScenePlayState(scene.SceneID));

            ScenePlayer.Instance.Stop();
            PlayerLoopRunner.RunFrame();
            Assert.Equal(PlayState.Unknown, ScenePlayer.Instance.GetScenePlayState(scene.SceneID));
            Assert.False(script.enabled);
            // Stop brings back the position and field of view the main camera had when Play began.
            Near(new Vector3(9, 9, 9), _view.transform.position);
            Assert.Equal(60, _view.GetComponent<Camera>().fieldOfView);
            Assert.Equal(new[] { "Play", "Pause", "Resume", "Stop" }, CountingPlayable.Calls);

            // A scene created while playing that loads after Stop stays stopped.
            later.LoadFromLocalFile(file);
            Assert.Equal(PlayState.Unknown, ScenePlayer.Instance.GetScenePlayState(later.SceneID));
        }
    }
}
