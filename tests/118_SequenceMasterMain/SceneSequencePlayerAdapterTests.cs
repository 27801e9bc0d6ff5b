/*
 * These tests cover three parts of the sequence code: a host adapter that pauses, resumes and
 * stops the edited scene's sequences, an adapter that binds Lua agent classes to objects and
 * fetches clips and sounds, and the master that saves sequences into scene info and loads them
 * back for play. Frames are run by hand through PlayerLoopRunner. The tests share singleton state
 * in PlayerManager, SequenceControl and AgentSystem, so each test undoes its changes in a finally
 * block or in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GUISceneManager;
using NS_Sequence;
using SequenceMasterMain;
using SequencePlayer;
using UnityEngine;
using Xunit;
using static Tests.NSSequence.SequenceScene;

namespace Tests.SequenceMasterMainTests
{
    public class SceneSequencePlayerAdapterTests
    {
        [Fact]
        public void HostControlsPauseResumeAndStopTheScenesSequences()
        {
            // Every run-frame and pause query below asks about the manager that Init returns, and
            // Cube is set up on it before play starts.
            SequenceMgr mgr = Init();
            Cube(mgr);
            var player = PlayerManager.singleton;
            var host = new SceneSequencePlayerAdapter();
            try
            {
                player.PlaySceneSequence(SequenceControl.singleton.curEditScene);
                // The loop runs at most 50 frames and stops once the manager reaches frame 3, so
                // the pause lands mid-play and the loop still ends if play never starts.
                for (int i = 0; i < 50 && player.GetRunFrame(mgr) < 3; i++) PlayerLoopRunner.RunFrame();
                host.Pause();
                Assert.True(player.GetIsPause(mgr));
                int frame = player.GetRunFrame(mgr);
                // Five more frames while paused must leave the run frame where it was.
                PlayerLoopRunner.RunFrames(5);
                Assert.Equal(frame, player.GetRunFrame(mgr));
                host.Resume();
                Assert.False(player.GetIsPause(mgr));
                host.Stop();
                // After Stop, the manager's run frame reads -1.
                Assert.Equal(-1, player.GetRunFrame(mgr));
            }
            finally
            {
                // StopAll runs even when an assertion fails, so the shared player is not left
                // running into other tests.
                player.StopAll();
            }
        }
    }

    public class MySequenceAdapterTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, with a GUID in the name, and Dispose
        /// deletes it and everything in it.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "adapter-agents-" + Guid.NewGuid().ToString("N"));

        public MySequenceAdapterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheLogicEditorBindsAnAgentClassToAnObjectAndReachesItsLua()
        {
            Init();
            string file = Path.Combine(folder, "lamp.lua");
            // The class defines SeqEvt_On and SeqEvt_Off, and the events expected below are "On"
            // and "Off", with the prefix dropped.
            File.WriteAllText(file, "local Lamp = {} function Lamp:SeqEvt_On(track, p) self.on = p end function Lamp:SeqEvt_Off() end return Lamp");
            AgentSystem.AgentSystem.AddAddtiveAgentClass(new List<string> { file }, true);
            var go = new GameObject("lamp-guid");
            var adapter = new MySequenceAdapter();

            Assert.True(adapter.BindAgentWithObject(go, "lamp-guid", "lamp"));
            // Binding records the object's guid against the class name in the edited scene's
            // reflectDic.
            Assert.Equal("lamp", SequenceControl.singleton.curEditScene.reflectDic["lamp-guid"]);
            var agent = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go);
            Assert.Same(agent, go.GetComponent<AgentSystem.AgentTagComponent>().agent);
            Assert.Equal(new[] { "Off", "On" }, adapter.GetAgentEvents(go).OrderBy(e => e));
            // The call passes nil as track and "bright" as p, so the agent's instance table gets
            // on = "bright".
            adapter.CallLuaFunc(go, "SeqEvt_On", new List<object> { null, "bright" });
            Assert.Equal("bright", agent.insTable["on"]);
            // The string runs with self set to the bound agent's instance table, so lit copies on.
            adapter.DoLuaString(go, "if self then self.lit = self.on end");
            Assert.Equal("bright", agent.insTable["lit"]);
            // A global assignment lands in the shared Lua state, and one run leaves luaRuns at 1.
            adapter.DoLuaString(go, "luaRuns = (luaRuns or 0) + 1");
            Assert.Equal(1, Convert.ToInt32(AgentSystem.AgentSystem.singleton._lua["luaRuns"]));
            // A class name that was never added makes binding fail.
            Assert.False(adapter.BindAgentWithObject(go, "lamp-guid", "missing"));

            Assert.True(adapter.RemoveObjectBindAgent(go, "lamp-guid"));
            Assert.Null(AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(go));
        }

        // A clip or sound whose file cannot be fetched still ends its load, with nothing, so its key does not wait.
        [Fact]
        public void AFailedFetchStillFinishesTheLoad()
        {
            OfflineResources();
            var adapter = new MySequenceAdapter();
            int calls = 0;
            // Each fetch uses a new random guid with resources offline, and the callback must
            // already have run with null when the count is checked.
            adapter.GetAnimationResourceByGuid(Guid.NewGuid().ToString(), "Animation", o => { Assert.Null(o); calls++; });
            adapter.GetAudioResourceByGuid(Guid.NewGuid().ToString(), "Audio", o => { Assert.Null(o); calls++; });
            Assert.Equal(2, calls);
        }
    }

    public class SequenceMasterMainTests : IDisposable
    {
        public SequenceMasterMainTests()
        {
            PlayerLoopRunner.ClearScene();
            SceneManager.Instance.ClearAllScenePackages();
            // Naming the track type here loads its assembly before the test body runs.
            typeof(global::SequenceExtension.SequenceTrack_Location).GetHashCode();
        }

        public void Dispose()
        {
            // Dispose stops play, removes hooks left by the agent component tests, and clears
            // packages and scene, undoing the constructor.
            PlayerManager.singleton.StopAll();
            Tests.AgentComponentSequenceTests.AgentComponentSequenceTests.Unhook();
            SceneManager.Instance.ClearAllScenePackages();
            PlayerLoopRunner.ClearScene();
        }

        // Saving all scenes stores in each scene's info its own managers only, whichever scene is being edited.
        [Fact]
        public void SavingAllScenesKeepsEachScenesOwnSequences()
        {
            SceneManager.Instance.CreatePackage();
            var first = SceneManager.Instance.CreateScene(true);
            var second = SceneManager.Instance.CreateScene(false);
            var master = SequenceMasterMain.SequenceMasterMain.singleton;
            master.Init();
            var control = SequenceControl.singleton;
            // Each scene gets its own sequences, keyed by its root guid, and one manager: Intro
            // for the first scene, Outro for the second.
            foreach (var scene in new[] { first, second })
            {
                var sequences = control.CreateSceneSequences();
                sequences.guid = scene.Root.Guid;
                sequences.RefreshOneSequenceMgr(new SequenceMgr { name = scene == first ? "Intro" : "Outro" });
            }
            // The first scene is the one being edited, yet the save must still write Outro into
            // the second scene's info.
            control.curEditScene = control.GetSceneSequencesByGuid(first.Root.Guid);
            master.SaveAllSceneSequence();

            Assert.Contains("File=\"Intro\"", first.Root.GetInfo("seq"));
            Assert.DoesNotContain("File=\"Outro\"", first.Root.GetInfo("seq"));
            Assert.Contains("File=\"Outro\"", second.Root.GetInfo("seq"));
            Assert.DoesNotContain("File=\"Intro\"", second.Root.GetInfo("seq"));
        }

        // Job 2 with 119's job 3: a scene's sequence saved with the scene, loaded for play and played finds its object by
        // the node's guid, also on a node with children (a Panel holding a Crate).
        [Fact]
        public void ASequenceOnANodeWithAChildMovesThatNode()
        {
            SceneManager.Instance.CreatePackage();
            var scene = SceneManager.Instance.CreateScene(true);
            var panel = scene.CreateSceneNode("", SceneNodeType.Empty);
            var crate = scene.CreateSceneNode("", SceneNodeType.Empty);
            // The crate is made a child of the panel, so the panel is a node with children.
            scene.SetHierarchy(panel.RealObject, crate.RealObject, true);
            var master = SequenceMasterMain.SequenceMasterMain.singleton;
            master.Init();
            var sequences = SequenceControl.singleton.curEditScene;
            var mgr = new SequenceMgr { name = "Slide", maxFrame = 10 };
            sequences.RefreshOneSequenceMgr(mgr);
            sequences.curMgr = mgr;
            var seq = mgr.CreateNewSequence();
            // Both the sequence name and its guid are the panel's node guid, which is how play
            // later finds the object.
            seq.name = seq.guid = panel.Guid;
            mgr.Load();
            var loc = Track(seq, "SequenceTrack_Location");
            Key(loc, 0, Vector3.zero);
            // The keys move x from 0 at frame 0 to 5 at frame 5, within the 10-frame manager.
            Key(loc, 5, new Vector3(5, 0, 0));
            master.SaveSequenceData(scene);

            var played = master.LoadSceneSequenceForPlay(scene.Root);
            PlayerManager.singleton.PlaySceneSequence(played);
            var slide = played.GetSequenceMgrByName("Slide");
            // The loop runs up to 100 frames, until the run frame drops below zero, meaning play
            // has ended.
            for (int i = 0; i < 100 && PlayerManager.singleton.GetRunFrame(slide) >= 0; i++) PlayerLoopRunner.RunFrame();
            Assert.Same(panel.RealObject, slide.GetSequence(panel.Guid).gObj);
            // The panel ends at the last key's position.
            Near(new Vector3(5, 0, 0), panel.RealObject.transform.position);
        }
    }
}
